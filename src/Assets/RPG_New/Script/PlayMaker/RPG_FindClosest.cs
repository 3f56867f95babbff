/*
 * Searches scene objects for the one nearest a chosen origin object that passes optional tag,
 * owner, active, living-Actor and name filters. It writes that object and its distance to FSM
 * variables. OnEnter runs the search once and ends the action unless everyFrame is set, in which
 * case OnUpdate repeats it every frame while the state stays active.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 寻找最近符合指定条件的对象
    /// </summary>
    [ActionCategory("2RPG_AI")]
    [Tooltip("寻找最近符合指定条件的对象")]
    public class RPG_FindClosest : FsmStateAction
    {
        [RequiredField]
        [Tooltip("发起对象.")]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        [UIHint(UIHint.Tag)]
        [Tooltip("Only consider objects with this Tag. NOTE: It's generally a lot quicker to find objects with a Tag!")]
        public FsmString withTag;
        [Tooltip("If checked, ignores the object that owns this FSM.")]
        public FsmBool ignoreOwner;
        [Tooltip("Only consider objects visible to the camera.")]
        public FsmBool mustBeVisible;
        [Tooltip("Only consider objects visible to the camera.")]
        public FsmBool mustAlive;
        [Tooltip("限定的目标对象名字")]
        public FsmString targetName;
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the closest object.")]
        public FsmGameObject storeObject;
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the distance to the closest object.")]
        public FsmFloat storeDistance;
        [Tooltip("Repeat every frame")]
        public bool everyFrame;

        public override void Reset()
        {
            gameObject = null;
            // An empty tag or "Untagged" makes the search scan every GameObject found by
            // FindObjectsOfType instead of doing a tag lookup.
            withTag = "Untagged";
            ignoreOwner = true;
            mustBeVisible = false;
            mustAlive = false;
            targetName = string.Empty;
            storeObject = null;
            storeDistance = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            DoFindClosest();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoFindClosest();
        }
        void DoFindClosest()
        {
            // The origin is the FSM owner or the object given in gameObject, and all distances are
            // measured from it.
            GameObject self = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;

            GameObject[] gos;
            if (string.IsNullOrEmpty(withTag.Value) || withTag.Value == "Untagged")
            {
                gos = Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
            }
            else
            {
                gos = GameObject.FindGameObjectsWithTag(withTag.Value);
            }

            GameObject closestGameObject = null;

            var distance = float.PositiveInfinity;

            foreach (GameObject go in gos)
            {
                // This compares against the FSM owner, not against the chosen origin object.
                if (ignoreOwner.Value && (go == Owner))
                    continue;

                // Filters on activeInHierarchy, so inactive objects are skipped; no camera check
                // is made.
                if (mustBeVisible.Value && !go.activeInHierarchy)
                    continue;

                // Requires an Actor component whose IsDead returns false.
                if (mustAlive.Value && (!go.GetComponent<Actor>() || go.GetComponent<Actor>().IsDead()))
                    continue;

                // An empty targetName turns the name filter off.
                if (targetName.Value.Length > 0 && go.name != targetName.Value)
                    continue;

                // Squared distances keep the same order without a square root per object. For
                // example, 3 and 5 units give 9 and 25, 9 wins, and the stored distance becomes 3.
                float d = (self.transform.position - go.transform.position).sqrMagnitude;
                if (d < distance)
                {
                    distance = d;
                    closestGameObject = go;
                }
            }

            // If nothing passes the filters, storeObject becomes null and the stored distance is
            // the square root of infinity.
            storeObject.Value = closestGameObject;
            if (!storeDistance.IsNone)
                storeDistance.Value = Mathf.Sqrt(distance);
        }
    }
}
