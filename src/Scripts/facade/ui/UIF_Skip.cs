/*
 * Skip button that sits on ResMgr.escStack while it exists and stays drawn on top. Its click sends
 * PLAYER_SKIP once to a linked PlayMaker FSM.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIF_Skip : MonoBehaviour
{
	PlayMakerFSM _fsm;
	bool _skipped = false;
	
	void LinkObject( GameObject go )
	{
		_fsm = go.GetComponent<PlayMakerFSM>();
	}
	
	void Start()
	{
		ResMgr.escStack.Push(gameObject);
		
		Transform tr = transform;
		tr.Find("SkipBtn").GetComponent<Button>().onClick.AddListener(OnEscKey);
	}
	
	void Update()
	{
		//确保在最后显示
		transform.SetAsLastSibling();
	}
	
	void OnEscKey()
	{
		// Without a linked FSM the click does nothing, and _skipped blocks repeat events.
		if ( _fsm && !_skipped )
		{
			_fsm.SendEvent("PLAYER_SKIP");
			_skipped = true;
		}
	}
	
	void OnDestroy()
	{
		ResMgr.escStack.Pop();
	}
}
