/*
 * Asks Team.Get.QueryTeamAttr for the attribute that attrType selects and stores the integer
 * result, finishing at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New"), Tooltip("获取队伍属性.")]
	public class RPG_GetTeamAttr : FsmStateAction
	{
		[Tooltip("属性类型")]
		public Team.TeamAttrType attrType;

		[RequiredField, Tooltip("存储值")]
		public FsmInt intValue = new(){UseVariable = true};

		public override void OnEnter()
		{
			intValue.Value = Team.Get.QueryTeamAttr(attrType);
			Finish();
		}
	}
}
