/*
 * Toggles a player's sitting state: entry installs callbacks for the sit command and for moving,
 * and the runtime flag of this buff's lasting-buffer entry records whether the player is sitting.
 * While sitting and below max HP, each frame restores HP at a twentieth of max HP per second,
 * carrying fractional HP in paramRT.
 */
using UnityEngine;

namespace Buffs 
{
	public class BuffDaZuo : IBuffData {
		[Header("打坐-")]
		public string m_AniName;
		
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			(a as Player).funOnDaZuo = OnDaZuo;
			(a as Player).funOnMoving = OnMoving;
			rtd.paramRT = 0f;
		}
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave(a, rtd);
			(a as Player).funOnDaZuo = null;
			(a as Player).funOnMoving = null;
		}
		public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
		{
			if (rtd.flag == false)
			{
				return;
			}
			Player me = a as Player;
			if (me == null)
			{
				return;
			}
			if (me.curHP < me.maxHP)
			{
				float stepHp = (float)rtd.paramRT;
				stepHp += UnityEngine.Time.deltaTime * me.maxHP / 20;
				me.m_CurAttr.curHp += (int)stepHp;
				// Keeps only the fractional remainder, e.g. 0.75 carried plus 0.5 gained gives
				// 1.25, which adds 1 HP and stores 0.25.
				stepHp -= (int)stepHp;
				rtd.paramRT = stepHp;
				if (me.curHP >= me.maxHP)
				{
					me.OnRelive(true);
				}
			}
		}
		private bool OnDaZuo(Actor a){
			DaZuo (a, !(a as Player).m_LastingBuffer.BuffRunTimeData (ID).flag);
			return true;
		}
		private void OnMoving(Actor a, UnityEngine.Vector3 v){
			if((a as Player).m_LastingBuffer.BuffRunTimeData(ID).flag){
				DaZuo(a, false);
			}
		}
		private void DaZuo(Actor a, bool bFlag){
			if(bFlag){
				a.ani.CrossFade(m_AniName, 0.36f, -1, 0.0f);
				(a as Player).m_LastingBuffer.BuffRunTimeData(ID).flag = true;
			}else{
				a.ani.Play("idle", -1, 0f);
				(a as Player).m_LastingBuffer.BuffRunTimeData(ID).flag = false;
			}
		}
	}
}
