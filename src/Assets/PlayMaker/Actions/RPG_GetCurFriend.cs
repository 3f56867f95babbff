/*
 * Writes the team's current friend GameObject into storeObject, or null when Team.Get.friend is
 * unset, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("2RPG_AI")]
	[Tooltip("获取当前出战的队友.")]
	public class RPG_GetCurFriend : FsmStateAction
	{
		[UIHint(UIHint.Variable), Tooltip("获取到的目标对象")]
		public FsmGameObject storeObject;


		public override void OnEnter()
		{
			storeObject.Value = Team.Get.friend ? Team.Get.friend.gameObject : null;
			Finish();
		}
	}
}
