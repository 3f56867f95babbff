/*
 * Hands view control back from a source virtual camera to a FreeLook camera. OnEnter applies any
 * given follow and look-at targets, resets the axes, hides the FreeLook and starts the Cut
 * coroutine through CoroutineMgr, keyed by the FreeLook's GameObject and "Restore". While the
 * FreeLook comes back, Cut keeps the source camera live by raising its priority. It then restores
 * the priority so the brain blends over, waits for the blend to end and removes the temporary
 * parent. Finish runs at the end of Cut, and also at once in OnEnter when finishImm is true.
 */
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("恢复到自由控制虚拟摄像机.")]
	public class RPG_RestoreFreeVCam : FsmStateAction
	{
		[RequiredField]
		[Tooltip("源摄像机.")]
		public Cinemachine.CinemachineVirtualCameraBase sourceVCam;

		[RequiredField]
		[Tooltip("目标摄像机.")]
		public Cinemachine.CinemachineFreeLook destFreeVCam;

		[HasFloatSlider(0f, 1f)]
		public FsmFloat yAxis = new FsmFloat { UseVariable = true };

		[HasFloatSlider(-180f, 180f)]
		public FsmFloat xAxis = new FsmFloat { UseVariable = true };

		public FsmGameObject follow = new FsmGameObject { UseVariable = true };

		public FsmGameObject lookAt = new FsmGameObject { UseVariable = true };

		public FsmBool destroySourceVCam = true;

		public FsmBool finishImm = new FsmBool { UseVariable = true };

		public override void OnEnter()
		{
			if (!follow.IsNone)
				destFreeVCam.Follow = follow.Value ? follow.Value.transform : null;
			if (!lookAt.IsNone)
				destFreeVCam.LookAt = lookAt.Value ? lookAt.Value.transform : null;
			destFreeVCam.m_XAxis.Value = 0f;
			destFreeVCam.m_YAxis.Value = 0.5f;
			destFreeVCam.gameObject.SetActive(false);
			Singleton<CoroutineMgr>.Get.FunStart(destFreeVCam.gameObject, "Restore", Cut());
			if (finishImm.Value)
				Finish();
		}

		private IEnumerator Cut()
		{
			var bakPriority = sourceVCam.Priority;
			// Ten above the FreeLook keeps the source camera on top while the FreeLook is
			// reactivated.
			sourceVCam.Priority = destFreeVCam.Priority + 10;
			GameObject go = null;
			if (destroySourceVCam.Value)
			{
				go = new GameObject("SourceVCamParent");
				if (destFreeVCam.Follow) go.transform.position = destFreeVCam.Follow.position;
				var sp = go.AddComponent<ActionSP.SP_BindPos>();
				sp.m_target = destFreeVCam.Follow;
				// As a child of the temporary object, the source camera tracks the follow target,
				// and Destroy(go) below removes it with that object.
				sourceVCam.transform.SetParent(go.transform, false);
			}
			// Waits one frame so the FreeLook comes back while the source camera still has the
			// higher priority.
			yield return 1;
			destFreeVCam.gameObject.SetActive(true);
			if (!xAxis.IsNone)
				destFreeVCam.m_XAxis.Value = xAxis.IsNone ? 0f : xAxis.Value;
			if (!yAxis.IsNone)
				destFreeVCam.m_YAxis.Value = yAxis.IsNone ? 0.5f : yAxis.Value;
			// Lowering the priority back lets the brain blend from the source camera to the
			// FreeLook.
			sourceVCam.Priority = bakPriority;
			yield return 1;
			destFreeVCam.gameObject.SetActive(false);
			destFreeVCam.gameObject.SetActive(true);
			// Uses the running blend's duration, or the brain's default blend time when no blend
			// is active.
			float dur = (Singleton<CamBinder>.Get.camBrain.ActiveBlend != null) ? Singleton<CamBinder>.Get.camBrain.ActiveBlend.Duration : Singleton<CamBinder>.Get.camBrain.m_DefaultBlend.m_Time;
			yield return new WaitForSeconds(dur);
			Object.Destroy(go);
			Finish();
		}
	}
}
