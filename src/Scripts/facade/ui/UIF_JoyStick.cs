/*
 * Fades the joystick panel in or out. Each frame under manual control it turns move input into a
 * camera-relative move for the team's player, and it stops the player once when that input drops
 * to zero.
 */
using UnityEngine;

/// <summary>
/// 摇杆面板，获得/失去控制时随角色面板一起淡入淡出; 控制中把移动输入交给主角
/// </summary>
public class UIF_JoyStick : MonoBehaviour
{
	UIF_Fade m_Fade;
	bool m_Moving;

	private void Awake()
	{
		m_Fade = gameObject.AddComponent<UIF_Fade>();
	}

	public void Show( bool bShow, float fadeDur )
	{
		if ( bShow )
		{
			m_Fade.FadeIn(Const.WhiteHya, fadeDur, null);
		}
		else
		{
			m_Fade.FadeOut(Color.white, fadeDur, null);
		}
	}

	//控制中每帧读取移动输入, 按镜头的水平朝向交给主角; 松开或失去控制时停下
	void Update()
	{
		Player p = Singleton<Team>.Get.player;
		if ( !p ) return;
		Vector3 dir = ResMgr.manulCtrl ? new Vector3(JoyHelper.GetMoveAxis("Horizontal"), 0f, JoyHelper.GetMoveAxis("Vertical")) : Vector3.zero;
		if ( dir != Vector3.zero )
		{
			m_Moving = true;
			// Rotating only by the camera's yaw makes forward input move away from the camera
			// along the ground.
			p.OnMoving(Quaternion.Euler(0f, Singleton<CamBinder>.Get.rotation.eulerAngles.y, 0f) * dir);
		}
		else if ( m_Moving )
		{
			m_Moving = false;
			p.MoveStop();
			if ( p.astate == AState.Run ) p.astate = AState.Idle;	//结束奔跑
		}
	}
}
