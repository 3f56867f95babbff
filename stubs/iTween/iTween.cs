// Stand-in for iTween (Pixelplacement's tween library): a component that moves or shakes its GameObject over time and then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// same order as iTween's own list, so stored numbers keep their meaning
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		/// <summary>
		/// The list ends at linear, without iTween's spring, bounce, back, elastic and punch types,
		/// so Enum.Parse in MoveTo throws on those names.
		/// </summary>
		linear
	}

	enum Kind { Move, Shake }

	Kind _kind;
	Vector3 _from;
	Vector3 _to;
	float _time;
	float _elapsed;
	EaseType _ease;
	bool _isLocal;
	bool _ignoreTimeScale;

	// keys read: position (Vector3), time (float, default 1), easetype (EaseType or its name), islocal, ignoretimescale
	public static void MoveTo(GameObject target, Hashtable args)
	{
		// Keys beyond those listed, such as delay, speed or the oncomplete callbacks that iTween
		// supports, are ignored here.
		bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		var tw = Launch(target, Kind.Move, isLocal, args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"],
			args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f);
		tw._to = (Vector3)args["position"];
		if (args.ContainsKey("easetype"))
			tw._ease = args["easetype"] is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		var tw = Launch(target, Kind.Shake, false, false, time);
		tw._to = amount;
	}

	static iTween Launch(GameObject target, Kind kind, bool isLocal, bool ignoreTimeScale, float time)
	{
		foreach (var old in target.GetComponents<iTween>())
			if (old._kind == kind)
				DestroyImmediate(old);
		var tw = target.AddComponent<iTween>();
		tw._kind = kind;
		tw._isLocal = isLocal;
		tw._ignoreTimeScale = ignoreTimeScale;
		tw._time = time;
		tw._ease = EaseType.easeOutExpo;
		tw._from = isLocal ? target.transform.localPosition : target.transform.position;
		return tw;
	}

	void Update()
	{
		_elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float p = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		Vector3 pos;
		if (_kind == Kind.Move)
		{
			float e = p >= 1f ? 1f : Ease(_ease, p);
			pos = _from + (_to - _from) * e;
		}
		else if (p < 1f)
		{
			float left = 1f - p;
			pos = _from + new Vector3(UnityEngine.Random.Range(-_to.x, _to.x) * left, UnityEngine.Random.Range(-_to.y, _to.y) * left, UnityEngine.Random.Range(-_to.z, _to.z) * left);
		}
		else
			pos = _from;
		if (_isLocal)
			transform.localPosition = pos;
		else
			transform.position = pos;
		if (p >= 1f)
			Destroy(this);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return In(t, 2);
			case EaseType.easeOutQuad: return Out(t, 2);
			case EaseType.easeInOutQuad: return InOut(t, 2);
			case EaseType.easeInCubic: return In(t, 3);
			case EaseType.easeOutCubic: return Out(t, 3);
			case EaseType.easeInOutCubic: return InOut(t, 3);
			case EaseType.easeInQuart: return In(t, 4);
			case EaseType.easeOutQuart: return Out(t, 4);
			case EaseType.easeInOutQuart: return InOut(t, 4);
			case EaseType.easeInQuint: return In(t, 5);
			case EaseType.easeOutQuint: return Out(t, 5);
			case EaseType.easeInOutQuint: return InOut(t, 5);
			case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
			case EaseType.easeInExpo: return (float)Math.Pow(2, 10 * (t - 1));
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo: return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
			case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1 - t * t);
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case EaseType.easeInOutCirc: return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f : ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f) / 2f;
			default: return t;
		}
	}

	static float In(float t, int n) { return (float)Math.Pow(t, n); }
	static float Out(float t, int n) { return 1f - (float)Math.Pow(1 - t, n); }
	static float InOut(float t, int n) { return t < 0.5f ? (float)Math.Pow(2 * t, n) / 2f : 1f - (float)Math.Pow(2 - 2 * t, n) / 2f; }
}
