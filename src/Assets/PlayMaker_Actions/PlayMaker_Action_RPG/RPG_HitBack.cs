/*
 * Pushes tagged objects away from the owner over several frames. OnEnter starts a coroutine on the
 * shared CoroutineMgr and finishes the state at once, so the push keeps running after the FSM
 * moves on. The coroutine picks tagged objects that are inside the radius and within the angle of
 * the owner's forward. It gives each one a starting velocity whose direction depends on hbType.
 * Each frame it slows the horizontal components by acc until they reach zero and moves the
 * targets.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using System.Collections.Generic;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("击退.")]
    public class RPG_HitBack : FsmStateAction
    {
        [RequiredField]
        [Tooltip("发起对象")]
        public FsmOwnerDefault gameObject;
        public HitBackType hbType;
        [ActionSection("检查参数")]
        [UIHint(UIHint.Tag)][Tooltip("Filter by Tag.")]
        public FsmString collideTag;
        [Tooltip("击退距离")]
        public FsmFloat distance = 1;
        [Tooltip("击退加速度")]
        public FsmFloat acc = 9.8f;
        public FsmBool realtime = false;
        [Tooltip("检测距离")]
        public FsmFloat radius = 1;
        [Tooltip("面前范围[0~180°]")]
        public float angle = 180;
        public override void OnEnter()
        {
            CoroutineMgr.Get.StartCoroutine(HitBack());
            Finish();
        }

        IEnumerator HitBack()
        {
            Transform myTr = Fsm.GetOwnerDefaultTarget(gameObject).transform;
            // The angle is measured from forward to one side, so it is a half-angle: 90 gives cos
            // 0 and keeps only the front half, while 180 gives cos -1 and keeps everything except
            // targets straight behind.
            float angleCos = Mathf.Cos(Mathf.Deg2Rad * angle);
            float sqrR = radius.Value * radius.Value;
            float speed = BaseFun.GetInitialVelocityByDistance(distance.Value, acc.Value);
            GameObject[] objs = BaseFun.FindGameObjectsWithTag(collideTag.Value);
            List<Node> ls = new List<Node>();
            foreach (var item in objs)
            {
                Vector3 dis = item.transform.position - myTr.position;
                // Targets within one unit of the owner's height are flattened, so small height
                // differences do not affect the cone and radius tests; larger offsets still count.
                if (dis.y > -1 & dis.y < 1)
                {
                    dis.y = 0;
                }
                float dirCos = Vector3.Dot(myTr.forward, dis.normalized);
                if (dirCos > angleCos && dis.sqrMagnitude < sqrR)
                {
                    // If hbType matches none of the branches below, the push goes along world
                    // forward.
                    Vector3 dir = Vector3.forward;
                    if (hbType == HitBackType.冲击方向)
                    {
                        dir = myTr.TransformDirection(Vector3.forward);
                    }
                    else if (hbType == HitBackType.目标向量)
                    {
                        dir = item.transform.position - myTr.position;
                        dir.y = 0;
                        dir.Normalize();
                    }
                    else if (hbType == HitBackType.反目标向量)
                    {
                        dir = myTr.position - item.transform.position;
                        dir.y = 0;
                        dir.Normalize();
                    }
                    else if (hbType == HitBackType.冲击切向)
                    {
                        dir = item.transform.position - myTr.position;
                        // With Unity's axes, cross(forward, offset).y is positive when the target
                        // is on the owner's right, so it is pushed right, and otherwise left.
                        if (Vector3.Cross(myTr.forward,dir).y >= 0)
                        {
                            dir = myTr.TransformDirection(Vector3.right);
                        }
                        else
                        {
                            dir = myTr.TransformDirection(Vector3.left);
                        }
                    }
                    // Node is a class, so the ForEach lambda below can change accSpeed and the
                    // change carries over to the next frame.
                    ls.Add(new Node() { tr = item.transform, accSpeed = dir * speed });

                }
            }
            // This is the time for the starting speed to slow to zero at the rate acc, so the loop
            // ends once the push has stopped.
            float duration = speed / acc.Value;
            float counter = 0;
            while (counter < duration)
            {
                // In realtime mode, unscaled time keeps the push moving even when timeScale is
                // zero.
                float dt = realtime.Value ? Time.unscaledDeltaTime : Time.deltaTime;
                counter += dt;
                ls.ForEach(n =>
                {
                    float absx = Mathf.Abs(n.accSpeed.x);
                    float tempx = absx - acc.Value * dt;
                    // Each component loses acc*dt of its magnitude but keeps its sign, and it
                    // stops at zero instead of reversing. A component that is already zero stays
                    // zero.
                    n.accSpeed.x = Mathf.Max(tempx,0) * (n.accSpeed.x>0?1:-1);
                    float absz = Mathf.Abs(n.accSpeed.z);
                    float tempz = absz - acc.Value * dt;
                    n.accSpeed.z = Mathf.Max(tempz, 0) * (n.accSpeed.z > 0 ? 1 : -1);
                    n.tr.Translate(n.accSpeed * dt);
                });
                yield return null;
            }
        }

        public class Node
        {
            public Transform tr;
            public Vector3 accSpeed;
        }
    }
}
