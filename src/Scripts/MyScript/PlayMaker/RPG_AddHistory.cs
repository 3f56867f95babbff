/*
 * PlayMaker action that records a history entry of the given quest type, id and text on the team's
 * quest object and finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("添加历程")]
    public class RPG_AddHistory : FsmStateAction
    {
        [Tooltip("任务类型")]
        [RequiredField]
        public QuestType type;
        [Tooltip("任务ID")]
        [RequiredField]
        public FsmInt id;
        [Tooltip("任务描述")]
        [UIHint(UIHint.TextArea)]
        public FsmString content;

        public override void OnEnter()
        {
            Singleton<Team>.Get.quest.AddHistory(type, id.Value, content.Value);
            Finish();
        }
    }
}
