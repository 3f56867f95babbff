/*
 * Shows a role's half-body image and biography text; Init activates the panel and finds both
 * children, and SetData fills them from the role's data.
 */
using UnityEngine;
using UnityEngine.UI;

public class BiographyView : IView
{
	private Image _half;
	private Text _biography;

	public void Init(Transform tr)
	{
		tr.gameObject.SetActive(true);
		_half = tr.Find("HalfBody").GetComponent<Image>();
		_biography = tr.Find("Biography").GetComponent<Text>();
	}

	public void SetData(Role p)
	{
		_half.sprite = p.data.advert;
		_biography.text = p.data.biography;
	}
}
