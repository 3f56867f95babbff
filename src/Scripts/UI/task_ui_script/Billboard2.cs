/*
 * Each frame, matches this object's rotation to the main camera's, if there is one.
 */
using UnityEngine;

public class Billboard2 : MonoBehaviour
{
    void Update()
    {
        if (Camera.main)
        {
            transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
                Camera.main.transform.rotation * Vector3.up);
        }
    }
}
