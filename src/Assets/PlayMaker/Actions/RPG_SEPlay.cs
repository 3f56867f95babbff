/*
 * Plays a sound effect on the shared ResMgr.soundMgr.sound AudioSource and records which ID is
 * playing in ResMgr.seID. RPG_SEStop clears that record and stops the source. Both actions finish
 * in the same frame, even when there is no source.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[ActionTarget(typeof(AudioClip), "oneShotClip", false)]
	[Tooltip("播放场景音效.")]
	public class RPG_SEPlay : FsmStateAction
	{
		
		[ObjectType(typeof(AudioClip))]
		[Tooltip("音乐片段")]
		public FsmObject oneShotClip;
		
		[Tooltip("音乐ID")]
		public BGMData.ID id = BGMData.ID.无;
        [Tooltip("音量")]
		public FsmFloat volume = 1f;
        
		[Tooltip("是否循环.")]
		public FsmBool loop = false;
        
        public override void OnEnter()
		{
			AudioSource audio = ResMgr.soundMgr.sound;
			if (audio != null)
			{
				AudioClip clip = null;
				// A set ID takes priority over the assigned clip; the clip path resets seID to 无
				// so the record does not keep a stale ID.
				if(id!=BGMData.ID.无)
				{
					clip = ResMgr.bgmData.GetClip(id);
					ResMgr.seID = id;
				}
				else
				{
					clip = oneShotClip.Value as AudioClip;
					ResMgr.seID = BGMData.ID.无;
				}
				
                audio.volume = volume.Value;
                audio.loop = loop.Value;
                audio.clip = clip;
				// Calling Stop before Play restarts playback from the start, even when the same
				// clip is already playing.
				audio.Stop();
                audio.Play();
            }
            Finish();
		}
	}
	
	
	[ActionCategory("0RPG_New")]
	[Tooltip("停止音效音乐.")]
	public class RPG_SEStop : FsmStateAction
	{
		
		public override void OnEnter()
		{
			AudioSource audio = ResMgr.soundMgr.sound;
			if (audio != null)
			{
				ResMgr.seID = BGMData.ID.无;
				audio.Stop();
            }
            Finish();
		}
	}
}
