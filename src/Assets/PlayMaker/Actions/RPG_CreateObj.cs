/*
 * Instantiates a prefab as a PlayMaker state action and finishes inside OnEnter, so it never runs
 * per frame. The spawn position and parent are resolved first, by one of two routes. If a spawn
 * point is set, it gives the world position and the object goes under the plain parent. Otherwise
 * the owner, the bind points and resetLocalPosition decide both. After instantiation the rotation
 * and scale may be reset, a timed destroy may be scheduled, and detachAtEnd can move the object
 * out from under its parent.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
	[Tooltip("创建一个游戏对象, 通常使用预制.")]
	[ActionTarget(typeof(GameObject), "gameObject", true)]
	public class RPG_CreateObj : FsmStateAction
	{
        /// <summary>
        /// The GameObject to create
        /// </summary>
        [RequiredField]
        [Tooltip("GameObject to create. Usually a Prefab.")]
        public FsmGameObject gameObject;

        /// <summary>
        /// Optionally store the created object in a variable.
        /// </summary>
        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        /// <summary>
        /// Optionally parent the object
        /// </summary>
        [Tooltip("The new parent for the Game Object.")]
        public FsmGameObject parent = new FsmGameObject() { UseVariable = true };

        [Tooltip("使用创建者作为父对象")]
        public FsmBool mySelfParent = new FsmBool() { UseVariable = true };

        /// <summary>
        /// 出生点
        /// </summary>
        public FsmGameObject spawnPoint = new FsmGameObject() { UseVariable = true };

        /// <summary>
        /// Takes precedence over bpEx, which is read only when this is BindPoint.None.
        /// </summary>
        public BindPoint bindPoint;

        /// <summary>
        /// Holds a BindPoint value that OnEnter casts back, so the bind point can come from an FSM
        /// variable.
        /// </summary>
        public FsmEnum bpEx = new FsmEnum() { UseVariable = true };

        /// <summary>
        /// Position 
        /// </summary>
        public FsmVector3 position = new FsmVector3() { UseVariable = true };

        /// <summary>
        /// Rotation 
        /// </summary>
        public FsmVector3 rotateAngle = new FsmVector3() { UseVariable = true };

        /// <summary>
        /// Set the delay in seconds to destroy the instantiated
        /// </summary>
        public FsmFloat delayDestroy = new FsmFloat() { UseVariable = true };

        /// <summary>
        /// Set the local position to 0,0,0 after parenting.
        /// </summary>
        [Tooltip("Set the local position to 0,0,0 after parenting.")]
        public FsmBool resetLocalPosition = true;

        /// <summary>
        /// Set the local rotation to 0,0,0 after parenting.
        /// </summary>
        [Tooltip("Set the local rotation to 0,0,0 after parenting.")]
        public FsmBool resetLocalRotation = true;

        /// <summary>
        /// Set the local scale to 1,1,1 after parenting
        /// </summary>
        [Tooltip("Set the local scale to 1,1,1 after parenting.")]
        public FsmBool resetLocalScale = false;

        /// <summary>
        /// When true the object is reparented under DbgRoot.myTr as the last step, so it no longer
        /// follows the transform it spawned under.
        /// </summary>
        public FsmBool detachAtEnd = false;

        public override void OnEnter()
		{
            Vector3 spawnPos = Vector3.zero;
            Transform parentTr = parent.Value == null ? null : parent.Value.transform;

            // On the spawn-point route, mySelfParent and both bind points are ignored, and
            // position is an offset from the spawn point's world position.
            if (null != spawnPoint.Value)
            {
                spawnPos = spawnPoint.Value.transform.position + position.Value;
            }
            else
            {
                if (mySelfParent.Value)
                {
                    parentTr = Owner.transform;
                }

                // A bind point replaces the parent only if GetBP returns a transform; otherwise
                // the earlier parent stays.
                if (bindPoint != BindPoint.None)
                {
                    Transform bp = parentTr.GetBP(bindPoint, true);
                    if (bp)
                    {
                        parentTr = bp;
                    }
                }
                else
                {
                    if (!bpEx.IsNone)
                    {
                        Transform bp = parentTr.GetBP((BindPoint)bpEx.Value, true);
                        if (bp)
                        {
                            parentTr = bp;
                        }
                    }
                }

                // With reset on, position is an offset from the parent's world position. For
                // example, a parent at (10,0,5) and a position of (0,1,0) spawn at (10,1,5); with
                // no parent the offset is taken from the origin.
                if (resetLocalPosition.Value)
                {
                    if (parentTr)
                    {
                        spawnPos = parentTr.transform.position;
                    }
                    spawnPos = spawnPos + (position.IsNone ? Vector3.zero : position.Value);
                }
                else
                {
                    // With reset off, position is used as a world coordinate even when there is a
                    // parent.
                    spawnPos = position.IsNone ? Vector3.zero : position.Value;
                }
            }

            GameObject go;
            // This Instantiate overload treats spawnPos as a world position and keeps it when
            // attaching to parentTr.
            if (parentTr)
            {
                go = GameObject.Instantiate(gameObject.Value, spawnPos, Quaternion.identity, parentTr);
            }
            else
            {
                go = GameObject.Instantiate(gameObject.Value, spawnPos, Quaternion.identity);
            }

            storeObject.Value = go;

            Transform tr = go.transform;
            // Aligns the object with its parent (or with the world if it has none), then applies
            // rotateAngle as Euler degrees in local space. With reset off, rotateAngle is ignored
            // and the world rotation stays identity.
            if (resetLocalRotation.Value)
            {
                tr.localRotation = Quaternion.identity;
                tr.Rotate(rotateAngle.Value);
            }

            if (resetLocalScale.Value)
            {
                tr.localScale = Vector3.one;
            }

            // A delay of 0 still destroys the object, at the end of the frame; a negative or unset
            // delay skips destruction.
            if (!delayDestroy.IsNone && delayDestroy.Value >= 0)
            {
                GameObject.Destroy(go, delayDestroy.Value);
            }

            if(detachAtEnd.Value)
            {
                // Objects bound to BP_Pos get SP_BindPos before they leave the parent; SetParent
                // keeps the world pose, so the object stays where it spawned.
                if(bindPoint == BindPoint.BP_Pos || (BindPoint)bpEx.Value == BindPoint.BP_Pos)
                {
                    tr.gameObject.AddComponent<ActionSP.SP_BindPos>();
                }
                tr.SetParent(DbgRoot.myTr);
            }

            Finish();
		}
	}
}
