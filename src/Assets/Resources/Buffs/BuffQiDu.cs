/*
 * Extends BuffZhongDu. On entry, if jifa is already present, the buffer's add-finish callback
 * kills the actor. Otherwise, if jie is present, the callback removes both jie and this buff. Each
 * callback clears itself after running.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffQiDu : BuffZhongDu
    {
        [Header("奇毒-解x毒、激发y毒")]
        public BuffQiDu jie;
        public BuffQiDu jifa;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            if (a.m_Buffer.ContainBuffer(jifa)) {
                // The callback is assigned, not added, so it replaces any other pending callback.
                a.m_Buffer.funOnAddFinish = Bad;
            } else if (a.m_Buffer.ContainBuffer(jie)) {
                a.m_Buffer.funOnAddFinish = Good;
            }
        }
        void Bad(Actor a)
        {
            a.KillMySelf(true);
            a.m_Buffer.funOnAddFinish = null;
        }
        void Good(Actor a)
        {
            a.m_Buffer.RemoveBuffer(jie.ID);
            a.m_Buffer.RemoveBuffer(ID);
            a.m_Buffer.funOnAddFinish = null;
        }
    }
}
