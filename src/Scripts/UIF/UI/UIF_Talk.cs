/*
 * Shows a dialogue line that reveals its text over time and calls a callback once the player
 * dismisses it. Show picks the "Head" or "NoHead" layout depending on whether a portrait is given,
 * fills it, and starts WaitFinish. Inside WaitFinish, the first click or interact press finishes
 * the text reveal and the next one ends the wait. If dialogue capture is on, a capture is taken
 * before the callback runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIF_Talk : MonoBehaviour {
	Transform _head;
	Transform _nohead;
	TextEffectBase _te;
	Transform _opTips;
	Transform _headImg;
	Transform _name;

	void Awake() {
        Transform trans = transform;

        _head = trans.Find("Head");
        _nohead = trans.Find("NoHead");
	}

	public void Show(string actname, string content, Sprite imagehead, bool bImgReverse, System.Action onClick, float rollOut, bool showKeyIcon) {
		gameObject.SetActive(true);

		_head.gameObject.SetActive(imagehead != null);
		_nohead.gameObject.SetActive(imagehead == null);

		// The text, tips, portrait and name nodes are looked up again on each call because they
		// belong to whichever layout is active.
		Transform info_node = (imagehead != null) ? _head : _nohead;
        _te = info_node.Find("Info").GetComponent<TextEffectBase>();
		_opTips = info_node.Find("Info/OPTips");
		_headImg = info_node.Find("Head");
		_name = info_node.Find("Name");

		if(_opTips) {
			_opTips.gameObject.SetActive(false);
		}

		transform.SetAsLastSibling();
		_name.GetComponent<Text>().text = actname;

		if(_headImg) {
			_headImg.GetComponent<Image>().sprite = imagehead;
			_headImg.localRotation = Quaternion.AngleAxis((bImgReverse ? 180 : 0), Vector3.up);
		}

		// A negative rollOut asks for a computed duration: the content length with rich color tags
		// removed, divided by Const.TALKWORD_PER_SECOND.
		if(rollOut < 0f) {
			string cc = BaseFun.ClsRichColor(content);
			rollOut = cc.Length / Const.TALKWORD_PER_SECOND;
		}
		_te.Show(content, 0f, rollOut);

		// Cancels the wait from any earlier Show, so a reused panel never fires a previous
		// callback.
		StopAllCoroutines();
		StartCoroutine(WaitFinish(onClick, showKeyIcon));
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	void LateUpdate() {
		RectTransform rt = _te.transform as RectTransform;
		// Re-applied every frame, so the text rect stays 200×32.
		rt.sizeDelta = new Vector2(200f, 32f);
	}

	IEnumerator WaitFinish(System.Action onClick, bool bShowKeyIcon) {
		Coroutine keyIconWait = null;

		while(true) {
			// Yielding before the first check means a press in the frame Show was called isn't
			// read.
			yield return null;

			if(Input.GetMouseButtonDown(0) || Input.GetButtonDown("交互")) {
				if(_te.isPlaying) {
					_te.Finish();
				}else {
					break;
				}
			}

			// The key icon appears 0.36 s after the reveal ends, and only once per wait.
			if(bShowKeyIcon && !_te.isPlaying && keyIconWait == null) {
				keyIconWait = StartCoroutine(WaitKeyIcon());
			}
		}
		
		if(ResMgr.captureEnable) {
			BaseFun.CaptureCamera();
			// Any plain object yielded here waits one frame before the callback runs.
			yield return 2;
		}

		if(keyIconWait != null) {
			StopCoroutine(keyIconWait);
		}

		if(onClick != null) {
			onClick();
		}
	}

	IEnumerator WaitKeyIcon() {
		yield return new WaitForSeconds(0.36f);

		if(_opTips) {
			_opTips.gameObject.SetActive(true);
		}
	}
}
