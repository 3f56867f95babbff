/*
 * Adds a buff to every live Actor with a given tag that is inside a horizontal sector in front of
 * the owner. The sector is the owner's forward direction turned by angleOffset, opened by
 * angleSector and bounded by Radius. The whole check runs once on entry, and then the action
 * finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("八门区域挂buffer.")]
    public class RPG_BaMenAddBuff : FsmStateAction
    {
        [RequiredField]
        [Tooltip("检查发起对象")]
        public FsmOwnerDefault gameObject;

        [ActionSection("检查参数")]
        [UIHint(UIHint.Tag)]
        [Tooltip("Filter by Tag.")]
        public FsmString collideTag;
        [Tooltip("相对于朝向偏移角")]
        public float angleOffset;
        [Tooltip("扇形角度")]
        public float angleSector = 30.0f;
        [Tooltip("半径")]
        public FsmFloat Radius = 3.0f;

        public enum Type
        {
            Inner,
            Outer,
        }

        [ActionSection("Buff参数")]
        [Tooltip("施加者")]
        public FsmGameObject caster = new FsmGameObject() { UseVariable = true };
        [Tooltip("附加Buff")]
        public FsmObject buff = new FsmObject() { UseVariable = true };
        [Tooltip("Buff持续时间")]
        public FsmFloat duration = new FsmFloat() { UseVariable = true };
        [Tooltip("Buff运行时参数")]
        public FsmFloat buffRTParam = new FsmFloat() { UseVariable = true };

        private float _angleCos;
        private Transform myTr;
        private Vector3 _dir;

        public override void OnEnter()
        {
            myTr = Fsm.GetOwnerDefaultTarget(gameObject).transform;
            // The test compares cosines: an angleSector of 30 gives a half-angle of 15°, so a
            // target passes when the dot product is above about 0.966.
            _angleCos = Mathf.Cos(Mathf.Deg2Rad * angleSector / 2);
            Quaternion q = new Quaternion();
            q.eulerAngles = new Vector3(0, angleOffset, 0);
            // Turning forward about the Y axis by angleOffset lets the sector point sideways or
            // backwards from the owner.
            _dir = q * myTr.forward;
            // Squared radius lets the distance test skip a square root: Radius 3 gives 9.
            float Rsqr = Radius.Value * Radius.Value;
            GameObject[] list = BaseFun.FindGameObjectsWithTag(collideTag.Value);

            foreach (GameObject c in list)
            {
                Actor a = c.GetComponent<Actor>();
                if (a && a.isActiveAndEnabled && !a.IsDead())
                {
                    Vector3 dir = c.transform.position - myTr.position;
                    // A height difference under 1 unit is flattened so that small slopes do not
                    // reduce the dot product, while larger height differences stay in the angle
                    // and distance test.
                    if (dir.y > -1 & dir.y < 1)
                    {
                        dir.y = 0;
                    }
                    float f = Vector3.Dot(_dir, dir.normalized);
                    if (f > _angleCos && dir.sqrMagnitude < Rsqr)
                    {
                        Buffs.IBuffData d = buff.Value as Buffs.IBuffData;
                        BufferBase.BuffRTData rt = a.m_Buffer.AddBuffer(d, duration.Value, caster.Value);
                        // The runtime parameter is applied to the record returned by AddBuffer, so
                        // each target's buff instance gets its own value.
                        d.SetRunTimeParam(rt, buffRTParam.Value);
                    }
                }
            }
            Finish();
        }
    }
}
