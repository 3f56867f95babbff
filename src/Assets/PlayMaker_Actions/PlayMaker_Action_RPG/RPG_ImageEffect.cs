/*
 * Provides an action in the 0RPG_New category that finishes as soon as its state is entered and
 * changes nothing else.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置后期效果.")]
    public class RPG_ImageEffect : FsmStateAction
    {


        public override void OnEnter()
        {
            Finish();
        }
    }
}
