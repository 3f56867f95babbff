/*
 * Wraps a Slider and its optional child Text to show a current and maximum value as a fill
 * fraction and a labelled count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ProgressBar : UIBehaviour {
    Slider _slider;
    Text _content;

    string _preContent = "<color=cyan>经验</color>：";

    public string preContent { set { _preContent = value; } }

    public void SetData (int cur, int max) {
        // Clamp returns a float, so this is not integer division: 30 of 120 gives 0.25, and a max
        // of 0 is divided by 1.
        _slider.value = cur / Mathf.Clamp (max, 1f, max);
        if (_content) {
            _content.text = _preContent + cur + "/" + max;
        }
    }

    public void Init (Slider go) {
        this._slider = go;
        Transform tr = go.transform.Find ("Text");
        if (tr) {
            _content = tr.GetComponent<Text> ();
        }
    }

    public static ProgressBar Get (Slider go) {
        ProgressBar ret = go.GetComponent<ProgressBar> ();
        if (!ret) {
            ret = go.gameObject.AddComponent<ProgressBar> ();
            ret.Init (go);
        }
        return ret;
    }
}
