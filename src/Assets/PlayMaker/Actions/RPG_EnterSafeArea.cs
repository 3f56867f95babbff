/*
 * Sets the team's insafearea flag to true and finishes immediately.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("进入安全区。")]
	public class RPG_EnterSafeArea : FsmStateAction
	{
		public override void OnEnter()
		{
			Singleton<Team>.Get.insafearea = true;
			Finish();
		}
	}
}
