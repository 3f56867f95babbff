/*
 * Applies a fixed change to one team attribute through the Team singleton, then finishes. The
 * change is set in the inspector as a plain int, not as an FSM variable.
 */
using static Team;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("修改队伍属性.")]
    public class RPG_ModifyTeamAttr : FsmStateAction
    {
        [Tooltip("修改的属性类型")]
        public TeamAttrType attrType;

        [Tooltip("修改的值")]
        public int attrValue;

        public RPG_ModifyTeamAttr()
        {

        }

        public override void OnEnter()
        {
            Singleton<Team>.Get.ModifyTeamAttr(attrType, attrValue);
            base.Finish();
        }
    }
}
