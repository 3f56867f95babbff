/*
 * Shows a name and an animated text, fades them in over 0.6 seconds, then waits duration seconds.
 * After that it fades out and destroys its own object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIF_PersonPoem: MonoBehaviour {
    const float _fadeDur = .6f;

    public void Show(string name, string content, float delay, float rollOut, float duration) {
        transform.Find("Name").GetComponentInChildren<Text>().text = name;

        var textEffect = transform.Find("Content").GetComponent<TextEffectBase>();
        textEffect.Show(content, delay, rollOut);

        var uiF = gameObject.AddComponent<UIF_Fade>();
        uiF.FadeIn(Const.WhiteHya, _fadeDur, () => {
            StartCoroutine(FadeOut(duration));
        });
    }

    IEnumerator FadeOut(float duration) {
        yield return new WaitForSeconds(duration);

        // The fade-out uses a fresh UIF_Fade component added to the same object.
        var uiF = gameObject.AddComponent<UIF_Fade>();
        uiF.FadeOut(Color.white, _fadeDur, () => {
            Destroy(gameObject);
        });
    }
}
