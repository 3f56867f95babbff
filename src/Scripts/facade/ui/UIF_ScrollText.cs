/*
 * Scrolls a text upward through a masked area, one unit every 1/rate seconds, then destroys itself
 * and calls onFinish.
 */
using UnityEngine;

using System;
using System.Collections;

using UnityEngine.UI;

public class UIF_ScrollText : MonoBehaviour
{
	public UIF_ScrollText(){}

	public void Show( string content, float rate, float hgt, Action onFinish )
	{
		RectMask2D mk = GetComponentInChildren<RectMask2D>();
		Text tx = GetComponentInChildren<Text>();
		
		// With hgt 100 and a mask height of 200, the text starts at y = -150 and moves up one unit
		// per step until it would reach 150.
		float posY = -(hgt + mk.rectTransform.rect.height)/2;
		
		tx.text = content;
		StartCoroutine(ScrollText(tx, posY, rate, onFinish));
	}

	IEnumerator ScrollText( Text obj, float offY, float rate, Action onFinish )
	{
		float targetY = -offY;
		while ( offY < targetY )
		{
			Vector2 v = obj.rectTransform.anchoredPosition;
			v.y = offY;
			++offY;
			
			obj.rectTransform.anchoredPosition = v;
			yield return new WaitForSeconds(1.0f/rate);
		}
		Destroy(gameObject);
		onFinish();
	}
}
