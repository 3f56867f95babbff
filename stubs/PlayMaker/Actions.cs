// Stand-in for the PlayMaker (HutongGames.PlayMaker.Actions) helper bases: ComponentAction<T>, BaseLogAction, ActionHelpers.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Caches a target's T component, fetching it again (with a warning if absent) when the target
	/// changes or nothing is cached; helpers check owner physics and write FSM log lines.
	/// </summary>
	public abstract class ComponentAction<T> : FsmStateAction where T : Component
	{
		protected GameObject cachedGameObject;
		protected T cachedComponent;

		protected Renderer renderer => cachedComponent as Renderer;

		protected bool UpdateCache(GameObject go)
		{
			if (go == null) return false;
			if (cachedComponent == null || cachedGameObject != go)
			{
				cachedComponent = go.GetComponent<T>();
				cachedGameObject = go;
				if (cachedComponent == null) LogWarning("Missing component: " + typeof(T).FullName + " on: " + go.name);
			}
			return cachedComponent != null;
		}
	}

	public abstract class BaseLogAction : FsmStateAction
	{
		public bool sendToUnityLog;

		public override void Reset() { sendToUnityLog = false; }
	}

	public static class ActionHelpers
	{
		public static string CheckOwnerPhysicsSetup(GameObject gameObject)
		{
			if (gameObject != null && gameObject.GetComponent<Collider>() == null && gameObject.GetComponent<Rigidbody>() == null)
				return "Owner requires a RigidBody or Collider component!\n";
			return string.Empty;
		}

		// The FSM's own log (PlayMaker's Log window) always gets the line; the Unity console only when asked.
		public static void DebugLog(Fsm fsm, LogLevel logLevel, string text, bool sendToUnityLog = false)
		{
			string line = logLevel + ": " + fsm.Name + " : " + fsm.ActiveStateName + " : " + text;
			fsm.MyLog.Add(line);
			if (!sendToUnityLog) return;
			if (logLevel == LogLevel.Error) Debug.LogError(line);
			else if (logLevel == LogLevel.Warning) Debug.LogWarning(line);
			else Debug.Log(line);
		}
	}
}
