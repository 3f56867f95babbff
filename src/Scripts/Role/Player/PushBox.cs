/*
 * Slides this object along the player's facing when the player is close and walking into it. It
 * uses the controller radius scaled by the wider horizontal scale, else the collider's bounds
 * half-diagonal, else 0.
 */
using UnityEngine;

public class PushBox : MonoBehaviour
{
    Transform _t;

    void Start()
    {
        _t = transform;
        var cc = GetComponent<CharacterController>();
        var cd = GetComponent<Collider>();
        ccRadius = cc ? cc.radius * Mathf.Max(_t.localScale.x, _t.localScale.z) : cd ? cd.bounds.extents.magnitude : 0f;
    }

    float ccRadius;
    void Update()
    {
        Player player = Singleton<Team>.Get.player;
        if (null != player) {
            Vector3 vec = _t.position - player.myTr.position;
            vec.y = 0f;
            float sqrRadius = ccRadius + player.cc.radius + 0.3f; sqrRadius *= sqrRadius;
            float sqrLen = vec.sqrMagnitude; vec.Normalize();
            // The object is pushed when its centre is within the summed radii plus 0.3 and lies
            // within about 26° of the player's forward. It moves at 2 units per second.
            if (sqrLen < sqrRadius && Vector3.Dot(vec, player.myTr.forward) > 0.9f) {
                _t.Translate(player.myTr.forward * 2f * Time.deltaTime, Space.World);
            }
        }
    }
}
