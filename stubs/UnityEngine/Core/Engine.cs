// Stand-in for the Unity player loop (Unity engine): the frame loop that the example and the tests drive.
// It calls the scripts' Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnGUI/OnDisable/OnDestroy, runs
// coroutines and Invoke timers, advances Time and Input, and carries out Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> _invokes = new List<InvokeTimer>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static Action _endOfFrame;
		public static bool inFrame { get; private set; }

		class InvokeTimer { public MonoBehaviour owner; public string method; public float at, rate; }

		internal static void Register(GameObject go) { _objects.Add(go); }
		internal static IEnumerable<GameObject> Objects() { return _objects.Where(g => !g._destroyed).ToArray(); }
		internal static IEnumerable<GameObject> Roots() { return Objects().Where(g => g._transform._parent == null); }

		/// Runs one frame of dt seconds (scaled by Time.timeScale).
		public static void Tick(float dt = 1f / 60f) {
			inFrame = true;
			Time.Advance(dt);
			foreach(var mb in Live()) if(!mb._started && mb._awoken && mb.isActiveAndEnabled) { mb._started = true; Call(mb, "Start", null, out _); }
			// FixedUpdate runs exactly once per Tick, whatever dt is. Unity runs it on its own
			// fixed timestep, which can mean zero or several calls in one frame.
			foreach(var mb in Live()) if(mb.isActiveAndEnabled) Call(mb, "FixedUpdate", null, out _);
			foreach(var mb in Live()) if(mb.isActiveAndEnabled && mb._started) Call(mb, "Update", null, out _);
			RunInvokes();
			RunCoroutines(false);
			foreach(var mb in Live()) if(mb.isActiveAndEnabled && mb._started) Call(mb, "LateUpdate", null, out _);
			// OnGUI is called once per frame here, with no GUI events behind it. Unity can call it
			// several times a frame, once per layout, repaint and input event.
			foreach(var mb in Live()) if(mb.isActiveAndEnabled && mb._started) Call(mb, "OnGUI", null, out _);
			RunCoroutines(true);
			var eof = _endOfFrame; _endOfFrame = null; eof?.Invoke();
			RunDestroyQueue();
			Input.EndFrame();
			inFrame = false;
		}

		public static void Run(int frames, float dt = 1f / 60f) { for(int i = 0; i < frames; i++) Tick(dt); }

		/// Runs frames until cond() is true or maxFrames have run; returns whether cond() became true.
		public static bool RunUntil(Func<bool> cond, int maxFrames = 6000, float dt = 1f / 60f) {
			for(int i = 0; i < maxFrames && !cond(); i++) Tick(dt);
			return cond();
		}

		/// Empties the world as a new run of the program finds it: destroys every object, clears timers, input, time and loaded assets.
		public static void Reset() {
			foreach(var g in _objects.ToArray()) if(!g._destroyed && g._transform._parent == null) DestroyNow(g);
			_objects.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroyQueue.Clear(); _endOfFrame = null;
			Time.Reset(); Input.Reset(); Resources.Reset();
			HutongGames.PlayMaker.FsmVariables._globals = null;
			UnityEngine.SceneManagement.SceneManager.Reset();
		}

		static List<MonoBehaviour> Live() {
			var l = new List<MonoBehaviour>();
			foreach(var g in _objects.ToArray())
				if(!g._destroyed && g.activeInHierarchy)
					foreach(var c in g._components.ToArray()) if(c is MonoBehaviour mb && !mb._destroyed) l.Add(mb);
			return l;
		}

		// ---- components and lifecycle ----
		internal static Component Create(Type type, GameObject go) {
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			return c;
		}

		internal static void Added(Component c) {
			if(c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb) {
			if(mb._destroyed) return;
			if(!mb._awoken) { mb._awoken = true; Call(mb, "Awake", null, out _); }
			if(mb._enabled && !mb._onEnabled && !mb._destroyed && mb.gameObject.activeInHierarchy) { mb._onEnabled = true; Call(mb, "OnEnable", null, out _); }
		}

		static void Sleep(MonoBehaviour mb) {
			if(mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable", null, out _); }
		}

		internal static void ActivationChanged(GameObject go, bool wasActive) {
			bool now = go.activeInHierarchy;
			if(now == wasActive) return;
			foreach(var g in go.Walk(false).ToArray())
				foreach(var c in g._components.ToArray())
					if(c is MonoBehaviour mb) { if(now) Wake(mb); else Sleep(mb); }
			if(!now) StopCoroutines(null, c => c._owner.gameObject == go || c._owner.transform.IsChildOf(go.transform));
		}

		internal static void EnabledChanged(Behaviour b) {
			if(!(b is MonoBehaviour mb) || !b.gameObject.activeInHierarchy) return;
			if(b._enabled) Wake(mb); else Sleep(mb);
		}

		internal static void ScheduleDestroy(Object obj, float t) {
			_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			if(!inFrame && t <= 0) RunDestroyQueue();
		}

		static void RunDestroyQueue() {
			var due = _destroyQueue.Where(p => p.Value <= Time.time).ToList();
			foreach(var p in due) _destroyQueue.Remove(p);
			foreach(var p in due) if(p.Key) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj) {
			if(obj is GameObject go) {
				foreach(var ch in go._transform._children.ToArray()) DestroyNow(ch.gameObject);
				foreach(var c in go._components.ToArray()) if(!(c is Transform)) DestroyComponent(c);
				if(go._transform._parent != null) go._transform._parent._children.Remove(go._transform);
				go._transform._destroyed = true;
				go._destroyed = true;
				_objects.Remove(go);
			} else if(obj is Transform t) {
				Debug.LogError("Destroying the transform component is not permitted: " + t.name);
			} else if(obj is Component c) {
				DestroyComponent(c);
			} else {
				Call(obj, "OnDisable", null, out _);
				Call(obj, "OnDestroy", null, out _);
				obj._destroyed = true;
			}
		}

		static void DestroyComponent(Component c) {
			if(c._destroyed) return;
			if(c is MonoBehaviour mb) {
				Sleep(mb);
				if(mb._awoken) Call(mb, "OnDestroy", null, out _);
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
			}
			c._destroyed = true;
			c.gameObject._components.Remove(c);
		}

		// ---- messages by name, as Unity calls scripts ----
		static MethodInfo[] Methods(Type type, string name) {
			if(_methods.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for(var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach(var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return _methods[(type, name)] = list.ToArray();
		}

		/// Calls the named method on obj (no argument, or the value as its one argument); a coroutine result is started.
		internal static object Call(object obj, string name, object value, out bool found) {
			found = false;
			foreach(var m in Methods(obj.GetType(), name)) {
				var ps = m.GetParameters();
				object[] args;
				if(ps.Length == 0) args = null;
				else if(value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) args = new[] { value };
				else if(value == null) args = new[] { Activator.CreateInstance(ps[0].ParameterType) };
				else continue;
				found = true;
				object r;
				try { r = m.Invoke(obj, args); }
				catch(TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
				// A method named Awake or OnEnable that returns an IEnumerator is started as a
				// coroutine here. Unity does not run Awake or OnEnable as coroutines; of these
				// lifecycle methods it does so only for Start.
				if(r is IEnumerator it && obj is MonoBehaviour mb && (name == "Start" || name == "OnEnable" || name == "Awake" || name.StartsWith("On"))) {
					StartCoroutine(mb, it, name);
				}
				return r;
			}
			return null;
		}

		internal static bool Message(GameObject go, string name, object value) {
			bool any = false;
			foreach(var c in go._components.ToArray())
				if(c is MonoBehaviour && !c._destroyed) { Call(c, name, value, out bool f); any |= f; }
			return any;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method = null) {
			if(routine == null) return null;
			var co = new Coroutine { _owner = owner, _root = routine, _method = method };
			co._stack.Push(routine);
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach(var c in _coroutines.ToArray())
				if((owner == null || ReferenceEquals(c._owner, owner)) && which(c)) { c._done = true; _coroutines.Remove(c); }
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach(var co in _coroutines.ToArray()) {
				if(co._done) continue;
				if(!co._owner || !co._owner.gameObject.activeInHierarchy) { co._done = true; _coroutines.Remove(co); continue; }
				if(Ready(co, endOfFrame)) Step(co);
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame) {
			var w = co._wait;
			if(w is WaitForEndOfFrame) return endOfFrame;
			if(endOfFrame) return false;
			if(co._startFrame == Time.frameCount && !(w is Coroutine)) return false;
			switch(w) {
				case null: return true;
				case WaitForSeconds s: return Time.time >= co._resumeAt;
				case Coroutine inner: return inner._done;
				// A WaitForFixedUpdate falls to this case. So it resumes after Update with the
				// plain yields, not after the next FixedUpdate as in Unity.
				default: return true;
			}
		}

		static void Step(Coroutine co) {
			while(co._stack.Count > 0) {
				var it = co._stack.Peek();
				bool more;
				try { more = it.MoveNext(); }
				catch(Exception e) { Debug.LogException(e); more = false; co._stack.Clear(); }
				if(!more) { if(co._stack.Count > 0) co._stack.Pop(); co._wait = null; continue; }
				var y = it.Current;
				if(y is IEnumerator nested) { co._stack.Push(nested); continue; }
				co._wait = y;
				co._startFrame = Time.frameCount;
				if(y is WaitForSeconds s) co._resumeAt = Time.time + s.m_Seconds;
				return;
			}
			co._done = true;
			_coroutines.Remove(co);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) {
			_invokes.Add(new InvokeTimer { owner = mb, method = method, at = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) {
			_invokes.RemoveAll(i => ReferenceEquals(i.owner, mb) && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method) {
			return _invokes.Any(i => ReferenceEquals(i.owner, mb) && (method == null || i.method == method));
		}
		static void RunInvokes() {
			foreach(var i in _invokes.ToArray()) {
				if(!i.owner) { _invokes.Remove(i); continue; }
				if(Time.time < i.at || !i.owner.gameObject.activeInHierarchy) continue;
				if(i.rate > 0) i.at += i.rate; else _invokes.Remove(i);
				Call(i.owner, i.method, null, out _);
			}
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal string _method;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal float _resumeAt;
		internal int _startFrame;
		internal bool _done;
	}
	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction {
		public float waitTime;
		float _until = -1f;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting {
			get {
				if(_until < 0) _until = Time.realtimeSinceStartup + waitTime;
				return Time.realtimeSinceStartup < _until;
			}
		}
	}
	public sealed class WaitUntil : CustomYieldInstruction {
		readonly Func<bool> _predicate;
		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting { get { return !_predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction {
		readonly Func<bool> _predicate;
		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting { get { return _predicate(); } }
	}
}
