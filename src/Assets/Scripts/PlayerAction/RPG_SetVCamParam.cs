/*
 * Sets a Cinemachine camera's follow and look-at targets, its FreeLook axes, and the global
 * camera-control flag, then finishes at once. Only fields whose variable is not None are applied.
 * The axis values apply only when the camera is a CinemachineFreeLook.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("设置虚拟摄像机参数.")]
	public class RPG_SetVCamParam : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Cinemachine.CinemachineVirtualCameraBase))]
		[Tooltip("虚拟摄像机.")]
		public Cinemachine.CinemachineVirtualCameraBase vcam;

		public FsmFloat xAxis = new FsmFloat { UseVariable = true };

		public FsmFloat yAxis = new FsmFloat { UseVariable = true };

		public FsmGameObject follow = new FsmGameObject { UseVariable = true };

		public FsmGameObject lookAt = new FsmGameObject { UseVariable = true };

		public FsmBool camCtrl = new FsmBool { UseVariable = true };

		public override void OnEnter()
		{
			if (!follow.IsNone)
				vcam.Follow = follow.Value ? follow.Value.transform : null;
			if (!lookAt.IsNone)
				vcam.LookAt = lookAt.Value ? lookAt.Value.transform : null;
			if (vcam is Cinemachine.CinemachineFreeLook)
			{
				var freeLook = vcam as Cinemachine.CinemachineFreeLook;
				if (!xAxis.IsNone)
					freeLook.m_XAxis.Value = xAxis.Value;
				if (!yAxis.IsNone)
					freeLook.m_YAxis.Value = yAxis.Value;
			}
			if (!camCtrl.IsNone)
			{
				// Writes the same value to both the live flag and its backup, so the backup
				// matches the new setting.
				ResMgr.camCtrl = camCtrl.Value;
				ResMgr.camCtrlBak = camCtrl.Value;
			}
			Finish();
		}
	}
}
