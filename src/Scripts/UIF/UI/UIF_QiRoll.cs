/*
 * Pops up a value display. Roll(10, 5) shows "15", fades in over 0.24 seconds, holds for 0.618
 * seconds, then fades out over 0.618 seconds and deactivates.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIF_QiRoll: MonoBehaviour {
    Text _qiText;
    UIF_Fade _fade;
    bool _isKeeping;

    void Awake() {
        var tr = transform;
        _qiText = tr.Find("Value").GetComponent<Text>();
        _fade = gameObject.AddComponent<UIF_Fade>();
        _isKeeping = false;
    }

    public void Roll(int oriValue, int delta){
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        _qiText.text = (oriValue + delta).ToString();
        // Restarting the coroutine resets the hold timer, so quick repeated rolls keep the display
        // up. _isKeeping skips a second fade-in while it is still showing.
        StopAllCoroutines();
        StartCoroutine(_Fade(oriValue, delta));
    }
    IEnumerator _Fade(int oriValue,int qi) {
        if (!_isKeeping) {
            _isKeeping = true;
            _fade.FadeIn(Const.WhiteHya, .24f, null);
        }
        yield return new WaitForSeconds(.618f);

        _isKeeping = false;
        _fade.FadeOut(Color.white, .618f, () => {
            gameObject.SetActive(false);
        });
    }
}
