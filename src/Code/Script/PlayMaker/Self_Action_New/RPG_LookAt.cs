/*
 * Turns the owner toward a target object, either once on entry or by attaching an SP_LookAt
 * component that is given the target and options. The action always finishes on entry. The
 * attached component outlives it and is removed by StopSP on exit unless keepOnExit is true, or
 * when the duration callback runs. A missing owner or target logs a warning and turns nothing.
 */
using UnityEngine;
using ActionSP;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategoryAttribute("0RPG_New")]
	[Tooltip("Rotates a Game Object so its forward vector points at a Target. The Target can be specified as a GameObject or a world Position. If you specify both, then Position specifies a local offset from the target object's Position.")]
	public class RPG_LookAt : FsmStateAction
    {
		[RequiredField]
		[Tooltip("The GameObject to rotate.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The GameObject to Look At.")]
		public FsmGameObject targetObject;

        [Tooltip("只旋转Y轴.")]
        public FsmBool onlyRotateY;

		[Tooltip("Repeat every frame.")]
		public FsmBool everyFrame;

        [Tooltip("持续时间.")]
        public FsmFloat duration;

        [Tooltip("退出时是否保留.")]
        public FsmBool keepOnExit;

        [Tooltip("目标死亡时停止.")]
        public FsmBool stopOnTargetDeath;

		public RPG_LookAt()
		{
            // Only onlyRotateY gets a literal default; the other options start as unbound
            // variables and read their default value until set.
            onlyRotateY = true;

            this.everyFrame = new FsmBool { UseVariable = true };
            this.duration = new FsmFloat { UseVariable = true };
            this.keepOnExit = new FsmBool { UseVariable = true };
            this.stopOnTargetDeath = new FsmBool { UseVariable = true };
        }

		public override void OnEnter()
		{
            GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            GameObject targetObj = this.targetObject.Value;

            if (go == null || targetObj == null)
            {
                Debug.LogWarning("err: look=" + go + "target=" + targetObj);
                base.Finish();
                return;
            }

            if (!this.everyFrame.Value)
            {
                // A one-shot look first removes any SP_LookAt left attached by an earlier entry
                // that kept it on exit.
                StopSP();

                Vector3 targetPos = targetObj.transform.position;
                // Setting the target height to the owner's own y keeps the turn about the Y axis:
                // an owner at y=0 looking at (3,5,4) aims at (3,0,4).
                if (this.onlyRotateY.Value)
                    targetPos.y = go.transform.position.y;

                go.transform.LookAt(targetPos);
            }
            else
            {
                var lookSP = go.GetComponent<SP_LookAt>();
                if (!lookSP) lookSP = go.AddComponent<SP_LookAt>();
                lookSP.Init(targetObj.transform, onlyRotateY.Value, stopOnTargetDeath.Value);

                // A zero, negative or unset duration leaves removal to OnExit alone.
                if (!duration.IsNone && duration.Value > 0)
                {
                    Singleton<CoroutineMgr>.Get.Invoke(()=> {
                        StopSP();
                    }, duration.Value);
                }
            }

			base.Finish();
		}


        public override void OnExit()
        {
            if (!this.keepOnExit.Value)
            {
                StopSP();
            }
        }


        private void StopSP()
        {
            GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (go)
            {
                SP_LookAt lookSP = go.GetComponent<SP_LookAt>();
                if (lookSP)
                {
                    GameObject.Destroy(lookSP);
                }
            }
        }
    }
}
