/*
 * Each LateUpdate, casts down onto terrain from one unit ahead and two above, then faces the hit
 * point with the ground normal as up; misses keep the rotation.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_FixedUpward : MonoBehaviour
    {
        private Transform _tr;
        void Awake()
        {
            _tr = transform;
        }

        void LateUpdate()
        {
            RaycastHit hitInfo;
            Vector3 vec = _tr.rotation * Vector3.forward + Vector3.up * 2;
            if(Physics.Raycast(_tr.position + vec, Vector3.down, out hitInfo, 4, LayerDef.mTerrain))
            {
                _tr.LookAt(hitInfo.point, hitInfo.normal);
            }
        }
    }
}
