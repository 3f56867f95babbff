/*
 * Buff with no behaviour beyond what IBuffData provides.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffNull : IBuffData
    {

    }
}
