/*
 * Shows a face under this object with a given material, can hide it after a delay, and turns its
 * first child every frame to match the rotation held by CamBinder.
 */
using UnityEngine;

public class ActorFace : MonoBehaviour
{
    private Transform faceChild;

    void Awake()
    {
        faceChild = this.transform.GetChild(0);
    }

    public void Scale(float s)
    {
        faceChild.transform.localScale = new Vector3(s, s, s);
    }


    public void Init(Material mat, float dur = 2f)
    {
        this.gameObject.SetActive(true);
        var renderer = this.GetComponentInChildren<Renderer>();
        if (renderer)
        {
            renderer.material = mat;
        }
        // Cancels a pending auto-hide so a repeated Init restarts the timer; a dur of zero or less
        // keeps the face shown until Hide is called.
        StopAllCoroutines();
        if(dur > 0f)
        {
            StartCoroutine(AutoHide(dur));
        }
    }

    System.Collections.IEnumerator AutoHide(float dur)
    {
        yield return new WaitForSeconds(dur);
        Hide();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        var fwd = Singleton<CamBinder>.Get.rotation * Vector3.forward;
        var up = Singleton<CamBinder>.Get.rotation * Vector3.up;
        faceChild.LookAt(faceChild.position + fwd, up);
    }

}
