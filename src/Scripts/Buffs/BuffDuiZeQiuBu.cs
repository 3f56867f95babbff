/*
 * Slows the actor from m_Begin toward m_End over m_Duration, then attaches m_EndBuff for
 * m_BuffDuration and waits; paramRT marks that waiting phase.
 */
using UnityEngine;

namespace Buffs 
{
	public class BuffDuiZeQiuBu : IBuffData {
		[Header("兑泽囚步-逐渐减速直至冰冻")]
		public float m_Begin;
		public float m_End;
		public float m_Duration;
		[Tooltip("是否修改动画播放速度")]
		public bool m_bModifyAni = false;
		[Tooltip("衰减到end时所挂buff")]
		public IBuffData m_EndBuff;
		public float m_BuffDuration;
		
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd ){
			base.OnEntry(a,rtd);
			rtd.paramRT = false;
		}
		
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd ){
			base.OnLeave(a, rtd);
			a.m_TempAttr.bfSpeed = 1f;
			a.OnSpeedRestore(m_bModifyAni);
			a.m_Buffer.FixedData();
		}
		
		public override void OnPerFrame(Actor a,BufferBase.BuffRTData rtd ){
			base.OnPerFrame(a,rtd);
			// Once the 冰冻 state is gone, the ramp restarts at m_Begin from the current count.
			if((bool)rtd.paramRT){
				if(!a.m_Buffer.ContainSState(DBuffState.冰冻)){
					rtd.paramRT = false;
					rtd.refcount = rtd.count;
					a.m_TempAttr.bfSpeed = m_Begin;
					a.OnSpeed(m_Begin, m_bModifyAni);
				}
			}else{
				float f = rtd.count - rtd.refcount;
				if(f < m_Duration){
					// Linear ramp, e.g. begin 1, end 0.2, duration 4: at count 2 the speed factor
					// is 0.6.
					a.m_TempAttr.bfSpeed = Mathf.Lerp(m_Begin, m_End, f/m_Duration);
					a.OnSpeed(a.m_TempAttr.bfSpeed, m_bModifyAni);
				}else{
					a.m_TempAttr.bfSpeed = 1;
					a.m_Buffer.AddBuffer(m_EndBuff, m_BuffDuration, null, null);
					rtd.paramRT = true;
				}
			}
		}
	}
}
