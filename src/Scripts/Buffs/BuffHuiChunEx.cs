/*
 * Heals a fixed amount each time more than dot has passed, the amount being precomputed by
 * SetRunTimeParam.
 */
using UnityEngine;

namespace Buffs 
{
	public class BuffHuiChunEx : IBuffData {
		[Header("回春-dot回血指定值的x%")]
		[Tooltip("加血")]
		public AudioClip dotSound;
		public float dot = 0.6f;
		
		[Range(0,100)]
		public float resumeFactor = 30;

		public override void OnPerFrame(Actor a,BufferBase.BuffRTData rtd ){
			base.OnPerFrame (a, rtd);
			if(rtd.count - rtd.refcount > dot )
			{
				a.ads.PlayOneShot(dotSound);
				a.ResumeHp((int)rtd.paramRT, true);
				rtd.refcount=rtd.count ;
			}
		}
		public override void SetRunTimeParam(BufferBase.BuffRTData rtp, object value){
			// Splits resumeFactor percent of value over duration/dot ticks, e.g. 1000 at 30% over
			// 6 with dot 0.6 gives 30 per tick.
			float fHealValue = (float)value * resumeFactor / 100;
			float fHealTick = rtp.duration / dot;
			rtp.paramRT = (int)(fHealValue / fHealTick);
		}
	}
}
