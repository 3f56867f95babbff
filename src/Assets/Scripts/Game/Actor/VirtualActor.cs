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

    #region Private methods
    void SetAStateByAnimationEvent(AState state)
    {
        
    }
    #endregion
}
