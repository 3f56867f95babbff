// Stand-in for PlayMaker's built-in Call Method action (HutongGames.PlayMaker.Actions.CallMethod): calls a method of a
// behaviour by its name with the given parameters, through reflection.
using System;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("ScriptControl")]
	public class CallMethod : FsmStateAction
	{
		// the component whose method is called, the method's name, and its arguments in order (their types pick the overload)
		public FsmObject behaviour;
		public FsmString methodName;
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
				LogError("No method " + methodName.Value + " with these parameters");
				return;
			}
			method.Invoke(behaviour.Value, values);
		}
	}
}
