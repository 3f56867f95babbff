/*
 * Wraps a Button so its click, submit, select and pointer-enter events are sent up the hierarchy
 * as OnDragButtonClicked or OnDragButtonSelected, with this component, and so its bound data, as
 * the argument.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CheckButton : UIBehaviour
{
	private Button _bt;

	public object bindData { get; set; }
	public Button button { get { return _bt; } }

	void OnClicked(GameObject go)
	{
		SendMessageUpwards("OnDragButtonClicked", this, SendMessageOptions.DontRequireReceiver);
	}

	public void OnSelect(GameObject go)
	{
		SendMessageUpwards("OnDragButtonSelected", this, SendMessageOptions.DontRequireReceiver);
	}

	public void OnEnter(GameObject go)
	{
		// Pointer enter counts as selection, so hovering sends the same message as selecting.
		OnSelect(go);
	}

	public void OnDeselect(GameObject go)
	{
	}

	void Init(Button btn, object pdata)
	{
		_bt = btn;
		bindData = pdata;
		EventTriggerListener.Get(_bt.gameObject).onClick = OnClicked;
		EventTriggerListener.Get(_bt.gameObject).onSubmit = OnClicked;
		EventTriggerListener.Get(_bt.gameObject).onSelect = OnSelect;
		EventTriggerListener.Get(_bt.gameObject).onDeselect = OnDeselect;
		EventTriggerListener.Get(_bt.gameObject).onEnter = OnEnter;
	}

	public static CheckButton Get(Button go, object pdata = null)
	{
		CheckButton ret = go.GetComponent<CheckButton>();
		if (!ret)
		{
			ret = go.gameObject.AddComponent<CheckButton>();
		}
		// Init runs on every Get, so calling Get again replaces the bound data and reassigns the
		// handlers.
		ret.Init(go, pdata);
		return ret;
	}
}
