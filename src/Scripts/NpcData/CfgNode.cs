/*
 * Serializable entry pairing a buff with a duration and a 0–100 rate.
 */
using System;
using UnityEngine;

namespace Buffs
{
    [Serializable]
    public class CfgNode
    {
        public IBuffData buff;
        public float duration;
        [Range(0, 100)]
        public float rate = 30;
    }
}
