// Stand-in for the PlayMaker (HutongGames.PlayMaker) inspector attributes and enums: they keep the values given.
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// The attributes only store their constructor arguments; ActionCategory and UIHint hold just a
	/// few of the many members that PlayMaker's enums have, so other names will not compile against
	/// this stub.
	/// </summary>
	public enum ActionCategory { Audio, Material, RenderSettings }

	public enum UIHint { Description, Tag, TextArea, Variable }

	public enum LogLevel { Info, Warning, Error }

	public enum TriggerType
	{
		OnTriggerEnter, OnTriggerStay, OnTriggerExit
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public string Category { get; }
		public ActionCategoryAttribute(string category) { Category = category; }
		public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
	}

	public sealed class ActionSectionAttribute : Attribute
	{
		public string Section { get; }
		public ActionSectionAttribute(string section) { Section = section; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class ActionTargetAttribute : Attribute
	{
		public Type ObjectType { get; }
		public string FieldName { get; }
		public bool AllowPrefabs { get; }
		public ActionTargetAttribute(Type objectType, string fieldName = "", bool allowPrefabs = false)
		{
			ObjectType = objectType;
			FieldName = fieldName;
			AllowPrefabs = allowPrefabs;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public Type Type0 { get; }
		public Type Type1 { get; }
		public Type Type2 { get; }
		public CheckForComponentAttribute(Type type0, Type type1 = null, Type type2 = null)
		{
			Type0 = type0;
			Type1 = type1;
			Type2 = type2;
		}
	}

	public sealed class HasFloatSliderAttribute : Attribute
	{
		public float MinValue { get; }
		public float MaxValue { get; }
		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}
	}

	public sealed class ObjectTypeAttribute : Attribute
	{
		public Type ObjectType { get; }
		public ObjectTypeAttribute(Type objectType) { ObjectType = objectType; }
	}

	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	public sealed class TitleAttribute : Attribute
	{
		public string Text { get; }
		public TitleAttribute(string text) { Text = text; }
	}

	public sealed class TooltipAttribute : Attribute
	{
		public string Text { get; }
		public TooltipAttribute(string text) { Text = text; }
	}

	public sealed class UIHintAttribute : Attribute
	{
		public UIHint Hint { get; }
		public UIHintAttribute(UIHint hint) { Hint = hint; }
	}
}
