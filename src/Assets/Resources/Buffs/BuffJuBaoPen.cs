/*
 * Each frame, while manual control is on and the actor is alive, pulls grounded map items within
 * radius toward the actor and picks up any item closer than 0.3 units into the team bag.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJuBaoPen : IBuffData
    {
        [Header("聚宝盆-自动拾取掉落物")]
        [Tooltip("聚宝盆吸引半径")]
        public float radius = 6f;
        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            if (ResMgr.manulCtrl && !a.IsDead()) {
                // Searches the whole scene by tag on every frame.
                GameObject[] gos = GameObject.FindGameObjectsWithTag(TagDef.MapItem);
                for (int i = 0; i < gos.Length; i++) {
                    var go = gos[i];
                    var mi = go.GetComponent<MapItem>();
                    if (mi && mi.isGrounded) {
                        var v = a.myTr.position - mi.transform.position;
                        float mag = v.magnitude;
                        if (mag < radius) {
                            // The velocity points from the item to the actor at speed 10. An item
                            // 4 units away with radius 6 is pulled.
                            mi.SetVelocity(v.normalized * 10);
                            if (mag < 0.3f) {
                                // The item goes into the bag, then its object is destroyed so it
                                // cannot be collected twice.
                                Team.Get.bag.Insert(mi.id, mi.num, Bag.Resean.拾取);
                                Destroy(mi.gameObject);
                            }
                        }
                    }
                }
            }
        }
    }
}
