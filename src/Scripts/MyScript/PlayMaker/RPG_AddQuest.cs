/*
 * PlayMaker action that hands a quest type, id, directory, title and description to the team's
 * quest object through AddQuest and finishes in the same frame; the id and text inputs are FSM
 * values read on entry.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("添加任务")]
    public class RPG_AddQuest : FsmStateAction
    {
        [Tooltip("任务类型")]
        [RequiredField]
        public QuestType type;
        [Tooltip("任务ID")]
        [RequiredField]
        public FsmInt id;
        [Tooltip("任务目录")]
        [RequiredField]
        public FsmString dir;
        [Tooltip("任务标题")]
        [RequiredField]
        public FsmString title;
        [Tooltip("任务描述")]
        [RequiredField]
        [UIHint(UIHint.TextArea)]
        public FsmString content;

        public override void OnEnter()
        {
            Singleton<Team>.Get.quest.AddQuest(type, id.Value, dir.Value, title.Value, content.Value);
            Finish();
        }
    }
}
