// Stand-in for PlayMakerFSM (PlayMaker): the MonoBehaviour that owns one Fsm, starts it and runs it each frame.
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Inits the Fsm in Awake, starts it at Start or the first SendEvent, and forwards callbacks.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField] private Fsm fsm = new Fsm();

	public Fsm Fsm => fsm;
	public string FsmName { get => fsm.Name; set => fsm.Name = value; }
	public FsmVariables FsmVariables => fsm.Variables;
	public string ActiveStateName => fsm.ActiveStateName;

	public void SendEvent(string eventName)
	{
		if (!fsm.Started) fsm.Start(this);
		fsm.Event(eventName);
	}

	private void Awake() { fsm.Init(this); }
	private void Start() { if (!fsm.Started) fsm.Start(this); }
	private void Update() { fsm.Update(); }
	private void LateUpdate() { fsm.LateUpdate(); }
	private void FixedUpdate() { fsm.FixedUpdate(); }
	public void OnTriggerEnter(Collider other) { fsm.OnTriggerEnter(other); }
	public void OnTriggerStay(Collider other) { fsm.OnTriggerStay(other); }
	public void OnTriggerExit(Collider other) { fsm.OnTriggerExit(other); }
}
