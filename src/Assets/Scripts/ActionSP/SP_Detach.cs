/*
 * Unparents the child at Awake so it moves freely, but destroys it along with this object.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_Detach : MonoBehaviour
    {
        public Transform child;

        void Awake()
        {
            child.SetParent(null);
        }

        void OnDestroy()
        {
            Destroy(child.gameObject);
        }
    }
}
