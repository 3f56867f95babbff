// Stand-in for PlayMaker's built-in Call Method action (HutongGames.PlayMaker.Actions.CallMethod): calls a method of a
// behaviour by its name with the given parameters, through reflection.
using System;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("ScriptControl")]
	[Tooltip("Call a method in a behaviour.")]
	public class CallMethod : FsmStateAction
	{
		[ObjectType(typeof(MonoBehaviour))]
		[Tooltip("The behaviour that has the method.")]
		public FsmObject behaviour;

		[Tooltip("Name of the method to call on the component")]
		public FsmString methodName;

		[Tooltip("Method parameters. NOTE: these must match the method's signature!")]
		public FsmVar[] parameters;

		public override void OnEnter()
		{
			DoMethodCall();
			Finish();
		}

		private void DoMethodCall()
		{
			if (behaviour.Value == null) return;
			var types = new Type[parameters.Length];
			var values = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				types[i] = parameters[i].RealType;
				values[i] = parameters[i].GetValue();
			}
			MethodInfo method = behaviour.Value.GetType().GetMethod(methodName.Value, types);
			if (method == null)
			{
				LogError("Invalid Method Name or Parameters: " + methodName.Value);
				return;
			}
			method.Invoke(behaviour.Value, values);
		}
	}
}
