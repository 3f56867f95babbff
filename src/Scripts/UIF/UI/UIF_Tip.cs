/*
 * Shows a centered tip that fades in and, when given a positive duration, fades out and destroys
 * itself. RollText reveals its content over rollOut seconds; ShowText sets the text at once.
 * Timing uses real time, so a changed Time.timeScale doesn't affect it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIF_Tip : MonoBehaviour {
	UIF_Fade _fade;
	Text _text;
	TextEffectBase _tef;
	Transform _frameTr;
	Image _bgImage;

	void Awake() {
		Transform trans = transform;

		_frameTr = trans.Find("BGImage");
		_bgImage = GetComponent<Image>();

		// The fade component is added here and is not expected on the prefab.
		_fade = gameObject.AddComponent<UIF_Fade>();
		_text = trans.Find("Text").GetComponent<Text>();
		_tef = _text.GetComponent<TextEffectBase>();
        _tef.realTime = true;
	}

    public void RollText(TextAnchor alignType, string content, float rollOut, float duration, bool bframe, bool bBlackBG, bool clsNullChar, float fadeDur) {
        _bgImage.enabled = bBlackBG;
        _frameTr.gameObject.SetActive(bframe);

        _fade.FadeIn(Const.WhiteHya, fadeDur, null);

		_text.alignment = alignType;
        _tef.clsNullChar = clsNullChar;
        _tef.Show(content, 0f, rollOut);

        // With a duration of zero or less, the tip stays until something else removes it. A repeat
        // call restarts the hide timer.
        if(duration > 0f) {
            StopAllCoroutines();
            StartCoroutine(WaitHide(duration));
        }
    }

    public void ShowText(TextAnchor alignType, string content, float duration, bool bframe, bool bBlackBG, float fadeDur) {
        _bgImage.enabled = bBlackBG;
        _frameTr.gameObject.SetActive(bframe);

        _fade.FadeIn(Const.WhiteHya, fadeDur, null);

		_text.alignment = alignType;
        _text.text = content;

        if(duration > 0f) {
            StopAllCoroutines();
            StartCoroutine(WaitHide(duration));
        }
    }
    
    IEnumerator WaitHide(float delay) {
        yield return new WaitForSecondsRealtime(delay);

        // Fades out over 0.6 s, then destroys the whole tip object.
        _fade.FadeOut(Color.white, 0.6f, () => { Destroy(gameObject); });
    }
}
