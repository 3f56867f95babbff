// Part of the stand-in for UnityEngine.Object.Instantiate (Unity engine): deep-copies a GameObject tree and its
// components' fields, remapping references inside the copied tree to the copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	static class Cloner {
		static readonly HashSet<Type> _coreTypes = new HashSet<Type> {
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(RectTransform)
		};
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>
		/// Every instance field below the engine base types is gathered, private and NonSerialized
		/// ones too, so clones keep state that Unity's Instantiate would reset, since Unity copies
		/// only serialized fields.
		/// </summary>
		internal static FieldInfo[] Fields(Type type) {
			if(_fields.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for(var t = type; t != null && !_coreTypes.Contains(t); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return _fields[type] = list.ToArray();
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot) {
			if(!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if(original is GameObject || original is Component) {
				var srcGo = original as GameObject ?? ((Component)original).gameObject;
				var go = CopyTree(srcGo, map);
				go.name = srcGo.name + "(Clone)";
				foreach(var p in map.ToArray()) if(p.Key is Component c) CopyFields(c, p.Value, map);
				foreach(var p in map.ToArray()) if(p.Key is GameObject g && !p.Value.Equals(go)) ((GameObject)p.Value).name = g.name;
				if(parent != null) go._transform.SetParentSilently(parent, worldSpace);
				if(pos.HasValue) go._transform.position = pos.Value;
				if(rot.HasValue) go._transform.rotation = rot.Value;
				if(go.activeInHierarchy) Engine.ActivationChanged(go, false);
				return original is GameObject ? go : (Object)map[original];
			}
			var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			map[original] = copy;
			CopyFields(original, copy, map);
			foreach(var f in typeof(Object).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) f.SetValue(copy, f.GetValue(original));
			copy._id = new Object()._id;
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			var go = new GameObject(src.name, false, null, src._transform is RectTransform);
			go._activeSelf = src._activeSelf; go.tag = src.tag; go.layer = src.layer;
			map[src] = go;
			map[src._transform] = go._transform;
			go._transform.CopyFrom(src._transform);
			foreach(var c in src._components) {
				if(c is Transform || c._destroyed) continue;
				var nc = Engine.Create(c.GetType(), go);
				if(c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
				map[c] = nc;
			}
			foreach(var ch in src._transform._children) {
				var cg = CopyTree(ch.gameObject, map);
				cg._transform._parent = go._transform;
				go._transform._children.Add(cg._transform);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			foreach(var f in Fields(src.GetType())) {
				if(f.IsInitOnly && f.FieldType.IsValueType) { f.SetValue(dst, f.GetValue(src)); continue; }
				f.SetValue(dst, Clone(f.GetValue(src), map));
			}
		}

		/// <summary>
		/// Through map, a plain object or array that several fields share stays shared in the copy,
		/// and cycles survive; Unity's serializer writes such objects inline, so each field would
		/// get its own copy.
		/// </summary>
		static object Clone(object v, Dictionary<object, object> map) {
			if(v == null) return null;
			var t = v.GetType();
			if(t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type || v is MemberInfo) return v;
			if(v is Object o) return map.TryGetValue(o, out var m) ? m : v;
			if(v is Delegate) return null;
			if(t.IsValueType) {
				if(Fields(t).All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum)) return v;
				var box = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, box, map);
				return box;
			}
			if(map.TryGetValue(v, out var done)) return done;
			if(v is Array a) {
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for(int i = 0; i < a.Length; i++) na.SetValue(Clone(a.GetValue(i), map), i);
				return na;
			}
			var copy = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			for(var bt = t; bt != null; bt = bt.BaseType)
				foreach(var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, Clone(f.GetValue(v), map));
			return copy;
		}
	}
}
