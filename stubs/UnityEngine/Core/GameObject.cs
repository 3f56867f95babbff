// Stand-in for UnityEngine.GameObject (Unity engine): a node of the scene hierarchy holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroy;
		internal bool _asset;      // part of a loaded prefab: not in the scene, no lifecycle
		internal Transform _transform;

		/// <summary>
		/// Any string is accepted as a tag here. Unity throws when a tag that is not defined in its
		/// tag list is set.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is stored here. Unity only accepts layers 0 to 31 and reports an error
		/// otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, null) { }
		public GameObject(string name, params Type[] components) : this(name, false, components) { }
		internal GameObject(string name, bool asset, Type[] components, bool rect = false) {
			this.name = name;
			_asset = asset;
			_transform = rect ? new RectTransform() : new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if(!asset) Engine.Register(this);
			if(components != null) foreach(var t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy {
			get { return !_destroyed && !_asset && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
		}
		public bool isStatic;
		/// <summary>
		/// This always gives the active scene. In Unity it is the scene the object belongs to,
		/// which differs for DontDestroyOnLoad objects and when several scenes are loaded.
		/// </summary>
		public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }

		public void SetActive(bool value) {
			if(_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			Engine.ActivationChanged(this, was);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if(type == typeof(Transform) || type == typeof(RectTransform)) return _transform;
			var c = Engine.Create(type, this);
			foreach(RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach(var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if(rt != null && !GetComponent(rt)) AddComponent(rt);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed); }
		public Component GetComponent(string type) { return _components.FirstOrDefault(c => c.GetType().Name == type && !c._destroyed); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return _components.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) {
			return Walk(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			return Walk(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		/// <summary>
		/// The includeInactive flag is ignored here.
		/// </summary>
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T)); }
		/// <summary>
		/// Inactive objects on the way up are searched as well. In Unity, the overload without a
		/// flag skips inactive GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type) {
			for(var t = _transform; t != null; t = t._parent) {
				var c = t.gameObject.GetComponent(type);
				if(c != null) return c;
			}
			return null;
		}
		/// <summary>
		/// includeInactive is ignored, and inactive parents always contribute. Unity leaves them
		/// out when the flag is false.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false) {
			var list = new List<T>();
			for(var t = _transform; t != null; t = t._parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		// this object and its descendants, depth first; inactive branches only when asked
		internal IEnumerable<GameObject> Walk(bool includeInactive) {
			if(!includeInactive && !_activeSelf) yield break;
			yield return this;
			foreach(var ch in _transform._children.ToArray())
				foreach(var g in ch.gameObject.Walk(includeInactive)) yield return g;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if(!Engine.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool any = false;
			for(var t = _transform; t != null; t = t._parent) any |= Engine.Message(t.gameObject, methodName, value);
			if(!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver on " + name);
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool any = false;
			foreach(var g in Walk(false).ToArray()) any |= Engine.Message(g, methodName, parameter);
			if(!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public static GameObject Find(string name) {
			if(name.Contains("/")) {
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach(var r in Engine.Roots())
					if(r.name == parts[0] && r.activeInHierarchy) {
						var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
						if(t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Objects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Objects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		/// <summary>
		/// Only a named object with a Transform is made here. Unity also adds a MeshFilter, a
		/// MeshRenderer and a collider fitting the shape.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
