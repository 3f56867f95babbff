/*
 * Removes the quest with the given type and integer id from the team's quest set, then finishes in
 * the same frame.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("移除任务")]
	public class RPG_RemoveQuest : FsmStateAction
	{	
		
		[RequiredField]
		[Tooltip("任务类型")]
		public QuestType type;
		
		[RequiredField]
		[Tooltip("任务ID")]
		public FsmInt id;

		public override void OnEnter()
		{			
			Team.Get.quest.RemoveQuest(type,id.Value);
			Finish();
		}
	}
}
