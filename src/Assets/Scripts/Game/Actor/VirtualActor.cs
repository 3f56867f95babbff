/*
 * An Actor with no AI state machine that passes each hit on to its current skill and returns
 * whatever result flag that skill sets.
 */
using UnityEngine;

public class VirtualActor : Actor 
{
    #region Unity
	#endregion
	
    #region Properites
    public override PlayMakerFSM aiFsm
    {
        get { return null; }
    }
    #endregion

    #region 攻击
    public override bool OnHitSomeOne(GameObject other, float dFactor)
    {
        bool bRes = false;
        // With no current skill, the hit does nothing and false is returned.
        if (curSkill)
        {
            curSkill.HitOther(gameObject, other, dFactor, ref bRes);
        }
        return bRes;
    }
    #endregion

    #region Private methods
    void SetAStateByAnimationEvent(AState state)
    {
        
    }
    #endregion
}
