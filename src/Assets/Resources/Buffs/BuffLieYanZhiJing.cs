/*
 * Drops a fire effect where an actor stands each time it has moved more than interval from the
 * last drop point. Each copy is destroyed after duration seconds.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffLieYanZhiJing : IBuffData
    {
        [Header("烈焰之径属性")]
        [Tooltip("火焰特效")]
        public GameObject firePrefab;
        [Tooltip("下蛋间隔距离")]
        public float interval = 1.2f;
        [Tooltip("蛋的存在时间")]
        public float duration = 6f;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            // Seeding the point ten units back makes the first frame spawn at once, since 10
            // exceeds the default interval of 1.2.
            rtd.paramRT = a.myTr.position - Vector3.forward * 10;
        }

        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnPerFrame(a, rtd);
            // Comparing squared lengths avoids a square root; 1.2 gives 1.44.
            float min = interval * interval;
            if ((a.myTr.position - (Vector3)rtd.paramRT).sqrMagnitude > min) {//自动生火球
                var fire = GameObject.Instantiate(firePrefab, a.myTr, false);
                Destroy(fire, duration);
                // Detaching keeps the fire where it was dropped instead of following the actor.
                fire.transform.parent = null;
                rtd.paramRT = a.myTr.position;
            }
        }
    }
}
