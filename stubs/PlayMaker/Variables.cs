// Stand-in for the PlayMaker (HutongGames.PlayMaker) variables: Fsm* values that are either a constant or a named FSM variable.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Each Fsm* type wraps one value and, through NamedVariable, an optional name. RawValue and
	/// ValueType give untyped access, which FsmVar and the reflection in CallMethod rely on:
	/// FsmObject reports the held object's runtime type, and FsmEnum stores a type name plus an
	/// int, finding the type by full name across loaded assemblies and giving null when none
	/// matches. FsmVariables keeps a list in which adding a variable replaces any with the same
	/// name and marks it as used. GlobalVariables caches its first result, an empty set when the
	/// asset is absent.
	/// </summary>
	[Serializable]
	public abstract class NamedVariable
	{
		[SerializeField] private string name;
		[SerializeField] private bool useVariable;

		protected NamedVariable() { }

		protected NamedVariable(string name)
		{
			this.name = name;
			useVariable = !string.IsNullOrEmpty(name);
		}

		public string Name { get => name; set => name = value; }
		public bool UseVariable { get => useVariable; set => useVariable = value; }
		public bool IsNone => useVariable && string.IsNullOrEmpty(name);

		internal abstract object RawValue { get; set; }
		internal abstract Type ValueType { get; }

		public static bool IsNullOrNone(NamedVariable variable) => variable == null || variable.IsNone;

		public override string ToString()
		{
			object value = RawValue;
			return value == null || (value is UnityEngine.Object o && o == null) ? "None" : value.ToString();
		}
	}

	[Serializable]
	public class FsmFloat : NamedVariable
	{
		[SerializeField] private float value;
		public FsmFloat() { }
		public FsmFloat(string name) : base(name) { }
		public float Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = Convert.ToSingle(value); }
		internal override Type ValueType => typeof(float);
		public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
	}

	[Serializable]
	public class FsmInt : NamedVariable
	{
		[SerializeField] private int value;
		public FsmInt() { }
		public FsmInt(string name) : base(name) { }
		public int Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = Convert.ToInt32(value); }
		internal override Type ValueType => typeof(int);
		public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
	}

	[Serializable]
	public class FsmBool : NamedVariable
	{
		[SerializeField] private bool value;
		public FsmBool() { }
		public FsmBool(string name) : base(name) { }
		public bool Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = Convert.ToBoolean(value); }
		internal override Type ValueType => typeof(bool);
		public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
	}

	[Serializable]
	public class FsmString : NamedVariable
	{
		[SerializeField] private string value = "";
		public FsmString() { }
		public FsmString(string name) : base(name) { }
		public string Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = value?.ToString(); }
		internal override Type ValueType => typeof(string);
		public static implicit operator FsmString(string value) => new FsmString { Value = value };
	}

	[Serializable]
	public class FsmVector3 : NamedVariable
	{
		[SerializeField] private Vector3 value;
		public FsmVector3() { }
		public FsmVector3(string name) : base(name) { }
		public Vector3 Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = (Vector3)value; }
		internal override Type ValueType => typeof(Vector3);
		public static implicit operator FsmVector3(Vector3 value) => new FsmVector3 { Value = value };
	}

	[Serializable]
	public class FsmQuaternion : NamedVariable
	{
		[SerializeField] private Quaternion value = Quaternion.identity;
		public FsmQuaternion() { }
		public FsmQuaternion(string name) : base(name) { }
		public Quaternion Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = (Quaternion)value; }
		internal override Type ValueType => typeof(Quaternion);
		public static implicit operator FsmQuaternion(Quaternion value) => new FsmQuaternion { Value = value };
	}

	[Serializable]
	public class FsmColor : NamedVariable
	{
		[SerializeField] private Color value;
		public FsmColor() { }
		public FsmColor(string name) : base(name) { }
		public FsmColor(Color value) { this.value = value; }
		public Color Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = (Color)value; }
		internal override Type ValueType => typeof(Color);
		public static implicit operator FsmColor(Color value) => new FsmColor(value);
	}

	[Serializable]
	public class FsmGameObject : NamedVariable
	{
		[SerializeField] private GameObject value;
		public FsmGameObject() { }
		public FsmGameObject(string name) : base(name) { }
		public GameObject Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = (GameObject)value; }
		internal override Type ValueType => typeof(GameObject);
		public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject { Value = value };
	}

	[Serializable]
	public class FsmObject : NamedVariable
	{
		[SerializeField] private UnityEngine.Object value;
		public FsmObject() { }
		public FsmObject(string name) : base(name) { }
		public UnityEngine.Object Value { get => value; set => this.value = value; }
		internal override object RawValue { get => value; set => this.value = (UnityEngine.Object)value; }
		internal override Type ValueType => value != null ? value.GetType() : typeof(UnityEngine.Object);
		public static implicit operator FsmObject(UnityEngine.Object value) => new FsmObject { Value = value };
	}

	[Serializable]
	public class FsmMaterial : FsmObject
	{
		public FsmMaterial() { }
		public FsmMaterial(string name) : base(name) { }
		public new Material Value { get => base.Value as Material; set => base.Value = value; }
		internal override Type ValueType => typeof(Material);
		public static implicit operator FsmMaterial(Material value) => new FsmMaterial { Value = value };
	}

	[Serializable]
	public class FsmEnum : NamedVariable
	{
		[SerializeField] private string enumType;
		[SerializeField] private int intValue;
		public FsmEnum() { }
		public FsmEnum(string name) : base(name) { }

		public Enum Value
		{
			get
			{
				Type type = FindType(enumType);
				return type == null ? null : (Enum)Enum.ToObject(type, intValue);
			}
			set
			{
				enumType = value?.GetType().FullName;
				intValue = value == null ? 0 : Convert.ToInt32(value);
			}
		}

		internal override object RawValue { get => Value; set => Value = (Enum)value; }
		internal override Type ValueType => FindType(enumType) ?? typeof(Enum);

		private static Type FindType(string fullName)
		{
			if (string.IsNullOrEmpty(fullName)) return null;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(fullName);
				if (type != null) return type;
			}
			return null;
		}
	}

	[Serializable]
	public class FsmArray : NamedVariable
	{
		[SerializeField] private object[] values = new object[0];
		public FsmArray() { }
		public FsmArray(string name) : base(name) { }
		public int Length => values.Length;
		public object[] Values { get => values; set => values = value ?? new object[0]; }
		public void Resize(int newLength) { Array.Resize(ref values, newLength); }
		public void Set(int index, object value) { values[index] = value; }
		public object Get(int index) => values[index];
		internal override object RawValue { get => values; set => Values = (object[])value; }
		internal override Type ValueType => typeof(object[]);
	}

	[Serializable]
	public class FsmAnimationCurve
	{
		public AnimationCurve curve = new AnimationCurve();
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	[Serializable]
	public class FsmOwnerDefault
	{
		[SerializeField] private OwnerDefaultOption ownerOption;
		[SerializeField] private FsmGameObject gameObject;
		public OwnerDefaultOption OwnerOption { get => ownerOption; set => ownerOption = value; }
		public FsmGameObject GameObject { get => gameObject; set => gameObject = value; }
	}

	[Serializable]
	public class FsmVar
	{
		[SerializeField] private NamedVariable namedVar;
		public Color colorValue;

		public FsmVar() { }
		public FsmVar(NamedVariable variable) { namedVar = variable; }

		public NamedVariable NamedVar { get => namedVar; set => namedVar = value; }
		public bool IsNone => NamedVariable.IsNullOrNone(namedVar);
		public Type RealType => namedVar?.ValueType;

		public object GetValue() => namedVar?.RawValue;
		public void SetValue(object value) { namedVar.RawValue = value; }

		public void UpdateValue()
		{
			if (namedVar is FsmColor color) colorValue = color.Value;
		}

		public override string ToString() => namedVar == null ? "None" : namedVar.ToString();
	}

	[Serializable]
	public class FsmVariables
	{
		[SerializeField] private List<NamedVariable> namedVariables = new List<NamedVariable>();

		internal static FsmVariables _globals;
		/// The global variables, from the PlayMakerGlobals asset in Resources, as PlayMaker loads them.
		public static FsmVariables GlobalVariables {
			get { return _globals ?? (_globals = Resources.Load<PlayMakerGlobals>("PlayMakerGlobals")?.Variables ?? new FsmVariables()); }
		}

		public void Add(NamedVariable variable)
		{
			variable.UseVariable = true;
			namedVariables.RemoveAll(v => v.Name == variable.Name);
			namedVariables.Add(variable);
		}

		public NamedVariable GetVariable(string name) => namedVariables.Find(v => v.Name == name);
		public FsmFloat GetFsmFloat(string name) => GetVariable(name) as FsmFloat;
		public FsmInt GetFsmInt(string name) => GetVariable(name) as FsmInt;
		public FsmBool GetFsmBool(string name) => GetVariable(name) as FsmBool;
		public FsmString GetFsmString(string name) => GetVariable(name) as FsmString;
		public FsmGameObject GetFsmGameObject(string name) => GetVariable(name) as FsmGameObject;
	}

	/// The asset that holds PlayMaker's global variables (Resources/PlayMakerGlobals).
	public class PlayMakerGlobals : ScriptableObject
	{
		[SerializeField] private FsmVariables variables = new FsmVariables();
		public FsmVariables Variables => variables;
	}
}
