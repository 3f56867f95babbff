// Stand-in for the PlayMaker (HutongGames.PlayMaker) FSM runtime: states with ordered actions, transitions by event name,
// global transitions, variables, FINISHED when every action of the active state has finished.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	[Serializable]
	public class FsmEvent
	{
		private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

		[SerializeField] private string name;

		public FsmEvent() { }
		public FsmEvent(string name) { this.name = name; }

		public string Name => name;

		public static FsmEvent Finished { get; } = GetFsmEvent("FINISHED");

		public static bool IsNullOrEmpty(FsmEvent fsmEvent) => fsmEvent == null || string.IsNullOrEmpty(fsmEvent.name);

		public static FsmEvent GetFsmEvent(string name)
		{
			if (!events.TryGetValue(name, out FsmEvent fsmEvent))
			{
				fsmEvent = new FsmEvent(name);
				events[name] = fsmEvent;
			}
			return fsmEvent;
		}

		public override string ToString() => name;
	}

	[Serializable]
	public class FsmTransition
	{
		public string eventName;
		public string toState;
	}

	[Serializable]
	public class FsmState
	{
		[SerializeField] private string name;
		[SerializeField] private List<FsmStateAction> actions = new List<FsmStateAction>();
		[SerializeField] private List<FsmTransition> transitions = new List<FsmTransition>();

		public FsmState() { }
		public FsmState(string name) { this.name = name; }

		public string Name => name;
		public List<FsmStateAction> Actions => actions;

		public FsmState AddTransition(string eventName, string toState)
		{
			transitions.Add(new FsmTransition { eventName = eventName, toState = toState });
			return this;
		}

		internal string GetTransition(string eventName) => Fsm.FindTarget(transitions, eventName);
	}

	[Serializable]
	public class Fsm
	{
		/// <summary>
		/// The limit is fixed here, while in PlayMaker an FSM can override its max loop count, with
		/// 1000 as the default.
		/// </summary>
		private const int MaxLoopCount = 1000;

		[SerializeField] private string name = "FSM";
		[SerializeField] private string startState;
		[SerializeField] private List<FsmState> states = new List<FsmState>();
		[SerializeField] private List<FsmTransition> globalTransitions = new List<FsmTransition>();
		[SerializeField] private FsmVariables variables = new FsmVariables();

		[NonSerialized] private MonoBehaviour owner;
		[NonSerialized] private FsmState activeState;
		[NonSerialized] private FsmState nextState;
		[NonSerialized] private bool started;
		[NonSerialized] private bool busy;
		[NonSerialized] private bool finishedSent;

		[NonSerialized] private List<string> myLog;

		public string Name { get => name; set => name = value; }
		public string StartState { get => startState; set => startState = value; }
		public MonoBehaviour Owner => owner;
		public GameObject GameObject => owner != null ? owner.gameObject : null;
		public FsmVariables Variables => variables;
		public FsmState ActiveState => activeState;
		public string ActiveStateName => activeState != null ? activeState.Name : "";
		internal bool Started => started;
		public List<string> MyLog => myLog ??= new List<string>();
		public bool HandleTriggerEnter { get; set; }
		public bool HandleTriggerStay { get; set; }
		public bool HandleTriggerExit { get; set; }

		public FsmState AddState(string stateName, params FsmStateAction[] stateActions)
		{
			var state = new FsmState(stateName);
			state.Actions.AddRange(stateActions);
			states.Add(state);
			return state;
		}

		public void AddGlobalTransition(string eventName, string toState)
		{
			globalTransitions.Add(new FsmTransition { eventName = eventName, toState = toState });
		}

		public FsmState GetState(string stateName) => states.Find(s => s.Name == stateName);

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null) return null;
			return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject?.Value;
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null) Event(fsmEvent.Name);
		}

		public void Event(string eventName)
		{
			if (string.IsNullOrEmpty(eventName)) return;
			if (!started) Start(owner);
			string target = (activeState != null ? activeState.GetTransition(eventName) : null) ?? FindTarget(globalTransitions, eventName);
			if (target == null) return;
			FsmState state = GetState(target);
			if (state == null)
			{
				Debug.LogError(name + ": event " + eventName + " goes to a missing state " + target);
				return;
			}
			nextState = state;
			if (!busy) SwitchStates();
		}

		internal static string FindTarget(List<FsmTransition> transitions, string eventName)
		{
			foreach (var t in transitions)
				if (t.eventName == eventName) return t.toState;
			return null;
		}

		// Called on Awake and before starting: forgets any copied run state, binds the actions to this FSM and its variables.
		internal void Init(MonoBehaviour fsmOwner)
		{
			owner = fsmOwner;
			activeState = null;
			nextState = null;
			started = false;
			busy = false;
			finishedSent = false;
			var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
			foreach (var state in states)
				foreach (var action in state.Actions)
				{
					action.Init(this, state);
					BindFields(action, seen);
				}
			foreach (var state in states)
				foreach (var action in state.Actions)
					action.OnPreprocess();
		}

		internal void Start(MonoBehaviour fsmOwner)
		{
			Init(fsmOwner);
			started = true;
			FsmState first = GetState(startState) ?? (states.Count > 0 ? states[0] : null);
			if (first == null) return;
			nextState = first;
			SwitchStates();
		}

		private void SwitchStates()
		{
			busy = true;
			try
			{
				for (int loops = 0; nextState != null; loops++)
				{
					if (loops >= MaxLoopCount)
					{
						Debug.LogError(name + ": loop count exceeded maximum: " + MaxLoopCount);
						nextState = null;
						break;
					}
					FsmState state = nextState;
					nextState = null;
					if (activeState != null)
						foreach (var action in activeState.Actions.ToArray())
							if (action.Entered) action.OnExit();
					activeState = state;
					finishedSent = false;
					foreach (var action in state.Actions) action.Begin();
					foreach (var action in state.Actions.ToArray())
					{
						if (!action.Enabled) continue;
						action.Entered = true;
						action.OnEnter();
						if (nextState != null) break;
					}
					if (nextState == null) CheckFinished();
				}
			}
			finally
			{
				busy = false;
			}
		}

		private void CheckFinished()
		{
			if (finishedSent || activeState == null) return;
			foreach (var action in activeState.Actions)
				if (action.Enabled && !action.Finished) return;
			finishedSent = true;
			Event(FsmEvent.Finished);
		}

		private void RunActive(Action<FsmStateAction> call)
		{
			if (!started || activeState == null) return;
			bool wasBusy = busy;
			busy = true;
			try
			{
				foreach (var action in activeState.Actions.ToArray())
				{
					if (!action.Enabled || action.Finished) continue;
					call(action);
					if (nextState != null) break;
				}
				if (nextState == null) CheckFinished();
			}
			finally
			{
				busy = wasBusy;
			}
			if (!busy) SwitchStates();
		}

		internal void Update() { RunActive(a => a.OnUpdate()); }
		internal void LateUpdate() { RunActive(a => a.OnLateUpdate()); }
		internal void FixedUpdate() { RunActive(a => a.OnFixedUpdate()); }

		internal void OnTriggerEnter(Collider other) { if (HandleTriggerEnter) RunActive(a => a.DoTriggerEnter(other)); }
		internal void OnTriggerStay(Collider other) { if (HandleTriggerStay) RunActive(a => a.DoTriggerStay(other)); }
		internal void OnTriggerExit(Collider other) { if (HandleTriggerExit) RunActive(a => a.DoTriggerExit(other)); }

		// An action's Fsm* field naming a variable is replaced by this FSM's (or the global) variable of that name,
		// so actions share it; an unset Fsm* field gets its own value, as the editor would have serialized it.
		private void BindFields(object target, HashSet<object> seen)
		{
			if (target == null || !seen.Add(target)) return;
			for (Type type = target.GetType(); type != null && type != typeof(object) && type != typeof(FsmStateAction); type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
					bool variableHint = field.GetCustomAttribute<UIHintAttribute>()?.Hint == UIHint.Variable;
					object value = field.GetValue(target);
					object bound = Bind(field.FieldType, value, variableHint, seen);
					if (!ReferenceEquals(bound, value)) field.SetValue(target, bound);
				}
		}

		private object Bind(Type type, object value, bool variableHint, HashSet<object> seen)
		{
			if (typeof(NamedVariable).IsAssignableFrom(type))
			{
				var variable = (NamedVariable)value;
				if (variable == null)
				{
					if (type.IsAbstract) return null;
					variable = (NamedVariable)Activator.CreateInstance(type);
					variable.UseVariable = variableHint;
					return variable;
				}
				if (string.IsNullOrEmpty(variable.Name)) return variable;
				NamedVariable shared = variables.GetVariable(variable.Name) ?? FsmVariables.GlobalVariables.GetVariable(variable.Name);
				return shared != null && type.IsInstanceOfType(shared) ? shared : variable;
			}
			if (type.IsArray)
			{
				// Unity's serializer never leaves a serialized array null
				if (value == null) return Array.CreateInstance(type.GetElementType(), 0);
				if (value is Array array)
				{
					Type elementType = type.GetElementType();
					for (int i = 0; i < array.Length; i++)
					{
						object element = array.GetValue(i);
						object bound = Bind(elementType, element, variableHint, seen);
						if (!ReferenceEquals(bound, element)) array.SetValue(bound, i);
					}
				}
				return value;
			}
			if (type == typeof(FsmOwnerDefault) || type == typeof(FsmVar) || type == typeof(FsmAnimationCurve))
			{
				value ??= Activator.CreateInstance(type);
				BindFields(value, seen);
				return value;
			}
			if (value != null && type.IsClass && !(value is UnityEngine.Object) && !(value is Delegate) && !(value is FsmEvent)
				&& !(value is Fsm) && !(value is FsmState) && type.Namespace?.StartsWith("System") != true)
				BindFields(value, seen);
			return value;
		}
	}
}
