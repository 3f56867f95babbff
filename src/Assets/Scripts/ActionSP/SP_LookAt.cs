/*
 * Each LateUpdate turns this object to face the target given by Init, optionally only around the
 * vertical axis. The component removes itself once the target is gone or, when asked, dead.
 * Without Init, _target is null and the component removes itself on its first LateUpdate.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_LookAt : MonoBehaviour
    {
        private Transform _myTr;
        private Transform _target;
        private bool _onlyRotateY;
        private bool _stopOnTargetDeath;

        public void Init(Transform target, bool onlyRotateY, bool stopOnTargetDeath)
        {
            _myTr = transform;
            _target = target;
            _onlyRotateY = onlyRotateY;
            _stopOnTargetDeath = stopOnTargetDeath;
        }

        void LateUpdate()
        {
            Actor actor = _target ? _target.GetComponent<Actor>() : null;
            if (!_target || (_stopOnTargetDeath && actor && actor.IsDead()))
            {
                Destroy(this);
                return;
            }

            Vector3 pos = _target.position;
            // Copying our own height onto the target point keeps the look direction level, so only
            // yaw changes.
            if (_onlyRotateY) { pos.y = _myTr.position.y; }
            _myTr.LookAt(pos);
        }
    }
}
