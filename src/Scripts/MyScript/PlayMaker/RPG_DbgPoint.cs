/*
 * PlayMaker action that reports an id to a remote statistics endpoint once per device. The id is
 * stored in PlayerPrefs under its own text, so a later entry with the same id skips the request.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("打点")]
    public class RPG_DbgPoint : FsmStateAction
    {
        [Tooltip("任务ID")]
        [RequiredField]
        public FsmInt id;

        public override void OnEnter()
        {
            if (!(PlayerPrefs.HasKey(id.Value.ToString())))
            {
                PlayerPrefs.SetInt(id.Value.ToString(), id.Value);
                string url = string.Format("http://www.dranerio.com/stat_progess2?value={0}", id.Value);
                // The request is not waited on, and the action finishes right away.
                WWW w = new WWW(url);
            }
            Finish();
        }
    }
}
