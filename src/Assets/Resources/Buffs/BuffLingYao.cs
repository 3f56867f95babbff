/*
 * Sets one temporary attribute, str, def or lucky chosen by aType, to factor percent of the
 * actor's current value on entry, and zeroes that same attribute on leave. Any other aType value
 * does nothing.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffLingYao : IBuffData
    {
        [Header("灵药属性")]
        [Tooltip("增加属性")]
        public AttrModifier.Type aType;
        [Tooltip("增加x%")]
        [Range(-100, 1000)]
        public float factor;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            switch (aType) {
                case AttrModifier.Type.武术:
                    // The value is assigned, not added. Str 150 with factor 20 sets temp str to
                    // 30, replacing any earlier value; with factor 15 the 22.5 is truncated to 22.
                    a.m_TempAttr.str = (int)(a.str * factor / 100);
                    break;
                case AttrModifier.Type.防御:
                    a.m_TempAttr.def = (int)(a.def * factor / 100);
                    break;
                case AttrModifier.Type.吉运:
                    a.m_TempAttr.lucky = (int)(a.lucky * factor / 100);
                    break;
            }
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            // Zeroing rather than subtracting also clears temp values written by other sources.
            switch (aType) {
                case AttrModifier.Type.武术:
                    a.m_TempAttr.str = 0;
                    break;
                case AttrModifier.Type.防御:
                    a.m_TempAttr.def = 0;
                    break;
                case AttrModifier.Type.吉运:
                    a.m_TempAttr.lucky = 0;
                    break;
            }
        }
    }
}
