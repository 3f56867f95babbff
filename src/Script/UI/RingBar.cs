/*
 * Fills a radial image with cur over max. It hides itself when max is not positive and shows an
 * optional Effect child when the fill is full.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RingBar : UIBehaviour {
    Image _slider;
    Transform _effect;

    public void SetData (float cur, float max) {
        Show (max > 0f);
        // cur 5 and max 10 give 0.5; any max below 1 is replaced by 1 as the divisor.
        _slider.fillAmount = cur / Mathf.Clamp (max, 1f,max);
        if(_effect)
        {
            _effect.gameObject.SetActive(_slider.fillAmount==1f);
        }
    }

    public void Init (Transform tr) {
        _slider = tr.Find ("Slider").GetComponent<Image> ();
        _effect = tr.Find("Effect");
    }

    public void Show(bool bShow) {
        gameObject.SetActive(bShow);
    }

    public static RingBar Get (Transform tr) {
        RingBar ret = tr.GetComponent<RingBar> ();
        if (!ret) {
            ret = tr.gameObject.AddComponent<RingBar> ();
            ret.Init (tr);
        }
        return ret;
    }
}
