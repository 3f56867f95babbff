/*
 * Poison damage over time. Entry passes dot to rtd.SetCount and tints the actor unless effColor is
 * clear; leave restores the colour. Each frame the buff skips DaZuo and frozen actors. Otherwise,
 * once count has moved more than dot past refcount, it applies one damage tick per data entry in
 * the crossed range, then sets refcount to count.
 */
using System;
using UnityEngine;

namespace Buffs
{
    public class BuffZhongDu : IBuffData
    {
        [Tooltip("DOT系数")]
        public float dot = 0.6f;
        public enum DuType
        {
            不致命,
            致命,
        }
        [Tooltip("是否致命")]
        public DuType deadly;
        [Tooltip("掉血")]
        public AudioClip dotSound;
        public bool loop = false;
        public VNode[] data;

        [Header("中毒-")]
        [Tooltip("叠加颜色")]
        public Color effColor = Color.green;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            rtd.SetCount(dot);

            if (effColor != Color.clear)
            {
                a.m_Buffer.ChangeColor(effColor);
            }

        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            if (effColor != Color.clear)
            {
                a.m_Buffer.RestoreColor();
            }
        }

        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnPerFrame(a, rtd);

            if (a.astate == AState.DaZuo)
            {
                return;
            }

            if(a.m_Buffer.ContainSState(DBuffState.冰冻))
            {
                return;
            }

            if (rtd.count - rtd.refcount > dot)
            {
                int start, end;
                // In loop mode every tick uses data[0] alone.
                if (loop)
                {
                    start = 0;
                    end = 1;
                }
                else
                {
                    // With dot 0.6, refcount 1.2 and count 2.0, start is 2 and end is min(3,
                    // data.Length). If end is not above start, start drops to end-1 so the last
                    // reachable entry repeats.
                    start = (int)(rtd.refcount / dot);
                    end = Mathf.Min((int)(rtd.count / dot), data.Length);
                    if (start >= end)
                    {
                        start = end - 1;
                    }
                }

                for (int i = start; i < end; i++)
                {
                    float damageValue = 0;
                    // Absolute entries deal value directly. The percent types take value percent
                    // of current HP or, otherwise, of max HP, so 5 of 300 max HP deals 15. Every
                    // type is floored at 1.
                    if (data[i].type == VType.绝对值)
                    {
                        damageValue = Math.Max(1, data[i].value);
                    }
                    else if (data[i].type == IBuffData.VType.当前百分比)
                    {
                        damageValue = Math.Max(1, data[i].value * a.curHP / 100);
                    }
                    else
                    {
                        damageValue = Math.Max(1, data[i].value * a.maxHP / 100);
                    }
                    // Non-lethal poison caps a tick at curHP - 1, so an actor at 1 HP takes 0.
                    if (deadly == DuType.不致命 && damageValue >= a.curHP)
                    {
                        damageValue = a.curHP - 1;
                    }

                    // Only the team's player hears the tick sound.
                    if (Singleton<Team>.Get.player == a)
                    {
                        a.ads.PlayOneShot(dotSound);
                    }

                    a.OnTrapDamage(
                        new TrapDamageParam(DDType.肉体伤害, 
                            AState.Empty, 
                            Vector3.zero, 
                            (int)damageValue, 
                            FFType.ByPoison));
                }
                // Recording count here means the next tick needs another full dot of progress.
                rtd.refcount = rtd.count;
            }

        }

    }
}
