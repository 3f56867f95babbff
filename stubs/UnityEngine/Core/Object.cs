// Stand-in for UnityEngine.Object (Unity engine): names, instance ids, Unity's null rule, Destroy, Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int _nextId;
		/// <summary>
		/// Ids count up from 1 here for every object, while Unity gives negative instance ids to
		/// objects created at runtime.
		/// </summary>
		internal int _id = ++_nextId;
		internal bool _destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }
		public HideFlags hideFlags;
		public int GetInstanceID() { return _id; }

		static bool Dead(Object o) { return (object)o == null || o._destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) {
			bool an = Dead(a), bn = Dead(b);
			if(an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && Dead(this)); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return _destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if(Dead(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if(!Dead(obj)) Engine.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
		/// asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if(go) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) {
			var list = new List<Object>();
			foreach(var go in Engine.Objects()) {
				if(!go.activeInHierarchy) continue;
				if(type.IsInstanceOfType(go)) list.Add(go);
				foreach(var c in go._components)
					if(type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
			}
			var found = (Object[])Array.CreateInstance(type, list.Count); // typed as asked, as Unity's (`as GameObject[]` works)
			list.CopyTo(found);
			return found;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) {
			return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Instantiate(original, null, true, position, rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) {
			return Cloner.Instantiate(original, parent, true, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Instantiate((Object)original, position, rotation);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			return (T)Instantiate((Object)original, position, rotation, parent);
		}
	}

	/// <summary>
	/// Unlike Unity's HideFlags, this enum names no members for 16 and 32 (DontSaveInBuild and
	/// DontUnloadUnusedAsset), though DontSave and HideAndDontSave keep Unity's combined values.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }
}
