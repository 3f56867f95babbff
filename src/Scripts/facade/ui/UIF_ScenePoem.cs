/*
 * Shows a titled poem whose content a TextEffectBase plays with 0.9 and duration*2/3 timings. The
 * panel fades in over 0.6 seconds, waits for duration, then fades out over two seconds and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIF_ScenePoem : MonoBehaviour
{
	public UIF_ScenePoem(){}

	public void Show( string name, string content, float duration )
	{
		Text name_text = transform.Find("Name").GetComponentInChildren<Text>();
		name_text.text = name;
        float dur = 0.6f;
		
		var content_text = transform.Find("Content").GetComponent<TextEffectBase>();
		content_text.Show(content, dur*1.5f, (duration*2f/3f) );

		gameObject.AddComponent<UIF_Fade>().FadeIn(Const.WhiteHya, 0.6f, () =>
		{ StartCoroutine(FadeOut(duration)); } );
	}
	
	IEnumerator FadeOut( float duration )
	{
		yield return new WaitForSeconds(duration);
		
		gameObject.AddComponent<UIF_Fade>().FadeOut(Color.white, 2, () => { Destroy(gameObject); } );
	}
}
