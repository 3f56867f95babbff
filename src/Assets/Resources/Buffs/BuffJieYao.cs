/*
 * Holds only configuration, a poison type and a rate, with no logic of its own.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJieYao : IBuffData
    {
        [Header("解药-抗毒提升x%")]
        public Du duType = Du.赤毒;
        [Range(0, 100f)]
        public float rate = 30;

        public enum Du
        {
            赤瘴尸腐 = 0,
            /// <summary>
            /// The members after 赤毒 continue from 15: 瘴毒 is 16, 尸毒 17, 腐毒 18.
            /// </summary>
            赤毒 = 15,
            瘴毒,
            尸毒,
            腐毒
        }
    }
}
