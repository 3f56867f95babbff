// Stand-in for UnityEngine.Material and Shader (Unity engine): a material keeps its shader and its named properties.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object { }

	public class Material : Object {
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		internal Renderer _owner;   // the renderer whose .material made this copy

		public Shader shader;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			foreach(var kv in source._colors) _colors[kv.Key] = kv.Value;
			foreach(var kv in source._floats) _floats[kv.Key] = kv.Value;
			foreach(var kv in source._textures) _textures[kv.Key] = kv.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return _textures.TryGetValue("_MainTex", out var t) ? t : null; } set { _textures["_MainTex"] = value; } }

		// an unset colour reads as white, an unset float as 0, as Unity's default property values
		public Color GetColor(string name) { return _colors.TryGetValue(name, out var c) ? c : Color.white; }
		public void SetColor(string name, Color value) { _colors[name] = value; }
		public float GetFloat(string name) { return _floats.TryGetValue(name, out var f) ? f : 0f; }
		public void SetFloat(string name, float value) { _floats[name] = value; }
	}
}
