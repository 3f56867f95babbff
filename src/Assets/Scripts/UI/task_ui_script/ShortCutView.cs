/*
 * Lets the player bind an item to one of four shortcut slots. Show fades in a white overlay and
 * starts WaitKey. WaitKey polls the four item inputs each frame, stores the item in the matching
 * slot of the team's drug shortcuts, and then plays the panel's Hide animation before fading out.
 * Update redraws the four slot icons from the stored shortcuts every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class ShortCutView : UIBehaviour
{
	private ItemData _item;
	private Animator _panelAni;
	private UIF_Fade _fade;

	private bool _isActive;

	/// <summary>
	/// One icon per slot, matching the four keys WaitKey checks.
	/// </summary>
	private Image[] _Icons = new Image[4];

	public void Init(Transform tr)
	{
		_panelAni = tr.Find("Mask").GetComponent<Animator>();
		_Icons[0] = tr.Find("Mask/ShortCut1/Icon").GetComponent<Image>();
		_Icons[1] = tr.Find("Mask/ShortCut2/Icon").GetComponent<Image>();
		_Icons[2] = tr.Find("Mask/ShortCut3/Icon").GetComponent<Image>();
		_Icons[3] = tr.Find("Mask/ShortCut4/Icon").GetComponent<Image>();
		_fade = gameObject.AddComponent<UIF_Fade>();
	}

	public bool IsPanelActive()
	{
		return _isActive;
	}

	public void Show(ItemData item)
	{
		_item = item;
		this.gameObject.SetActive(true);
		_fade.FadeIn(Const.WhiteHya, 0.24f);
		StopAllCoroutines();
		StartCoroutine(WaitKey());
	}

	/// <summary>
	/// An immediate hide deactivates the object at once; otherwise any running wait is stopped and
	/// the animated fade-out runs.
	/// </summary>
	public void Hide(bool bImm)
	{
		if (bImm)
		{
			_isActive = false;
			this.gameObject.SetActive(false);
		}
		else
		{
			StopAllCoroutines();
			StartCoroutine(FadeOut());
		}
	}

	/// <summary>
	/// 首先动画1.panel渐出。2.屏幕白光渐隐。
	/// </summary>
	IEnumerator FadeOut()
	{
		_isActive = false;
		_panelAni.Play("Hide", -1, 0f);
		// Waits one frame so the Animator has entered the Hide state before its normalized time is
		// read.
		yield return null;
		yield return new WaitWhile(() => { return _panelAni.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f; });

		_fade.FadeOut(Color.white, 0.24f);
	}

	IEnumerator WaitKey()
	{
		_isActive = true;
		while (true)
		{
			yield return null;
			// Slots 1 and 3 are checked with direction 1, and slots 2 and 4 with -1; if more than
			// one input fires in the same frame, the first in this order wins.
			if (JoyHelper.GetAxisDown(JoyHelper.Key.物品1, 1))
			{
				Singleton<Team>.Get.drug.SetShortCut(0, _item);
				break;
			}
			if (JoyHelper.GetAxisDown(JoyHelper.Key.物品2, -1))
			{
				Singleton<Team>.Get.drug.SetShortCut(1, _item);
				break;
			}
			if (JoyHelper.GetAxisDown(JoyHelper.Key.物品3, 1))
			{
				Singleton<Team>.Get.drug.SetShortCut(2, _item);
				break;
			}
			if (JoyHelper.GetAxisDown(JoyHelper.Key.物品4, -1))
			{
				Singleton<Team>.Get.drug.SetShortCut(3, _item);
				break;
			}
		}
		StartCoroutine(FadeOut());
	}

	void Update()
	{
		for (int i = 0; i < _Icons.Length; ++i)
		{
			var item = Singleton<Team>.Get.drug.GetShortCut(i);
			_Icons[i].gameObject.SetActive(null != item);
			_Icons[i].sprite = null != item ? item.Icon : null;
		}
	}

	/// <summary>
	/// The panel is activated before the component is added and initialised; an existing component
	/// is returned without calling Init.
	/// </summary>
	public static ShortCutView Get(Transform go)
	{
		ShortCutView ret = go.GetComponent<ShortCutView>();
		if (!ret)
		{
			go.gameObject.SetActive(true);
			ret = go.gameObject.AddComponent<ShortCutView>();
			ret.Init(go);
		}
		return ret;
	}
}
