using UnityEngine;

/// <summary>
/// 操作提示面板，获得/失去控制时随角色面板一起淡入淡出
/// </summary>
public class UIF_JoyStick : MonoBehaviour
{
	UIF_Fade m_Fade;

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
}
