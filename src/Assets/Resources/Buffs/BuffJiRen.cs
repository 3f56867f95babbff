/*
 * Speeds up a player's animator by m_AtkSpeedUp percent and sets its JiRen flag while a per-frame
 * coroutine drains SP. When SP reaches zero the buff removes itself by ID. OnLeave restores speed
 * 1, clears the flag and stops the coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Buffs
{
    public class BuffJiRen : IBuffData
    {
        [Header("极刃-每秒消耗x点剑意，攻击速度提升y%")]
        [Tooltip("每秒扣除SP点")]
        public int m_DecSPPerSecond;
        [Tooltip("攻击速度增加x%")]
        [Range(0f, 100f)]
        public float m_AtkSpeedUp;

        Coroutine _cPerSec;
        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            var p = a as Player;
            p.m_JYTalent.m_bJiRen = true;
            // For example, m_AtkSpeedUp of 25 gives an animator speed of 1.25.
            p.ani.speed = 1 + m_AtkSpeedUp / 100f;
            _cPerSec = CoroutineMgr.Get.StartCoroutine(PerSec(a as Player));
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            var p = a as Player;
            p.m_JYTalent.m_bJiRen = false;
            p.ani.speed = 1;
            CoroutineMgr.Get.StopCoroutine(_cPerSec);
        }
        IEnumerator PerSec(Player p)
        {
            yield return null;
            while (p.m_JYTalent.SP > 0) {
                // Scaling by deltaTime spreads m_DecSPPerSecond evenly over each second.
                p.m_JYTalent.AddSP(-m_DecSPPerSecond * Time.deltaTime);
                yield return null;
            }
            p.m_Buffer.RemoveBuffer(ID);
        }
    }
}
