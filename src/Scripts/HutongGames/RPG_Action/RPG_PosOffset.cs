/*
 * Adds an offset to a stored Vector3, optionally starting from a reference object's position. It
 * runs once, or on every frame when everyframe is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("修改位置偏移.")]
    public class RPG_PosOffset : FsmStateAction
    {
        [RequiredField]
        [Tooltip("参考对象.")]
        public FsmGameObject gameObject;

        [Tooltip("使用参考对象的位置.")]
        public FsmBool useGOPos = false;

        [UIHint(UIHint.Variable)]
        [Tooltip("变量.")]
        public FsmVector3 storeVector;

        public FsmFloat x = new FsmFloat() { UseVariable=true };

        public FsmFloat y = new FsmFloat() { UseVariable=true };

        public FsmFloat z = new FsmFloat() { UseVariable=true };

        [Tooltip("偏移量.")]
        public FsmVector3 offset;

        [Tooltip("坐标系.")]
        public Space space;

        public bool everyframe;

        public override void OnEnter()
        {
            Do();

            if (!everyframe)
                Finish();
        }

        public override void OnUpdate()
        {
            if (everyframe)
                Do();
        }

        void Do()
        {
            // A null reference object leaves storeVector unchanged.
            if (gameObject.Value)
            {
                // When offset is set to None, the separate x, y and z floats form the offset
                // instead.
                Vector3 offset = this.offset.IsNone ? new Vector3(x.Value, y.Value, z.Value) : this.offset.Value;

                Transform trans = gameObject.Value.transform;
                // Without useGOPos, the offset is added onto storeVector's current value, so with
                // everyframe the result keeps growing frame by frame.
                if (useGOPos.Value)
                    storeVector.Value = trans.position;
                // In Self space the offset is rotated by the object's rotation. For example, a 90°
                // yaw turns (0,0,1) into (1,0,0).
                if (space == Space.Self)
                    storeVector.Value += trans.rotation * offset;
                else
                    storeVector.Value += offset;
            }
        }
    }
}
