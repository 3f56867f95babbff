/*
 * Cross-fades between cameras: FadeTo points a target camera and a helper camera at one render
 * texture, and this component blits that texture over its own camera's image through a copy of the
 * given material. The Fading coroutine raises the material's _TintColor alpha to 1 over the
 * duration, runs the callback, optionally waits, then restores the target camera and the kept
 * objects' layers and destroys the helper camera, texture, material and this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ActionSP
{
    public class SP_CamFade : MonoBehaviour
    {
        /// <summary>
        /// Screen-sized target shared by toCam and the keep camera, created in FadeTo.
        /// </summary>
        public RenderTexture m_rtt;
        Material m_mat;
        /// <summary>
        /// Original layers of the kept objects, recorded so they can be restored after the fade.
        /// </summary>
        Dictionary<GameObject, int> m_go2layer = new Dictionary<GameObject, int>();
        private Camera m_keepCam;

        private RenderTexture _rt;
        private float _fov, _ncp, _fcp;
        public void FadeTo(Camera fromCam, Camera toCam, Material mat, GameObject[] keepobjs, float duration, float delaydestroy, Action funFinish)
        {
            m_mat = new Material(mat);
            // Sized to the screen when FadeTo runs; a later resize is not followed.
            m_rtt = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.BGRA32);

            // Kept objects move to the keep layer so the helper camera, whose mask is that layer,
            // draws them.
            foreach(var o in keepobjs) {
                BaseFun.BakLayer(o.transform, m_go2layer);
                BaseFun.SetLayer(o.transform, LayerDef.iCAMFADEKEEP, true);
            }

            GameObject keepwp = new GameObject();
            keepwp.transform.SetParent(fromCam.transform);
            keepwp.transform.localPosition = Vector3.zero;
            keepwp.transform.localRotation = Quaternion.identity;
            m_keepCam = keepwp.gameObject.AddComponent<Camera>();
            // Clear flags Nothing makes it add to the texture's existing contents instead of
            // erasing them.
            m_keepCam.clearFlags = CameraClearFlags.Nothing;
            m_keepCam.cullingMask = LayerDef.mCamFadeKeep;
            m_keepCam.fieldOfView = fromCam.fieldOfView;
            m_keepCam.nearClipPlane = fromCam.nearClipPlane;
            m_keepCam.farClipPlane = fromCam.farClipPlane;
            m_keepCam.depth = LayerDef.CamDepth_Fade_Keep;
            m_keepCam.targetTexture = m_rtt;
            
            // toCam's own settings are saved here and restored at the end of Fading.
            _rt = toCam.targetTexture;
            _fov = toCam.fieldOfView;
            _ncp = toCam.nearClipPlane;
            _fcp = toCam.farClipPlane;
            toCam.targetTexture = m_rtt;
            // toCam takes fromCam's projection so both images in m_rtt line up.
            toCam.fieldOfView = fromCam.fieldOfView;
            toCam.nearClipPlane = fromCam.nearClipPlane;
            toCam.farClipPlane = fromCam.farClipPlane;

            StartCoroutine(Fading(duration, delaydestroy, funFinish, toCam));
        }

        private IEnumerator Fading(float duration, float delaydestroy, Action fun, Camera toCam)
        {
            float timer = 0;
            Color fromColor = m_mat.GetColor("_TintColor");
            Color toColor = fromColor;
            toColor.a = 1;
            // With duration 2, at timer 1 the alpha is halfway between its start and 1; a duration
            // of 0 skips the loop.
            while (timer < duration)
            {
                m_mat.SetColor("_TintColor", Color.Lerp(fromColor, toColor, timer / duration));
                timer += Time.deltaTime;
                yield return null;
            }
            // Sets the final color exactly, since the last loop step stops short of it.
            m_mat.SetColor("_TintColor", toColor);

            if (fun != null) { fun(); }
            if (delaydestroy > 0)
            {
                yield return new WaitForSeconds(delaydestroy);
            }
            toCam.targetTexture = _rt;
            toCam.fieldOfView = _fov;
            toCam.nearClipPlane = _ncp;
            toCam.farClipPlane = _fcp; 

            foreach (var kv in m_go2layer)
            {
                if (kv.Key) { kv.Key.layer = kv.Value; }
            }
            Destroy(m_keepCam.gameObject);
            Destroy(m_rtt);
            Destroy(m_mat);
            // Removes only this component; its GameObject stays.
            Destroy(this);
        }

        /// <summary>
        /// Replaces this camera's image with m_rtt drawn through the tinted material; source is not
        /// used.
        /// </summary>
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(m_rtt, destination, m_mat);
        }
    }
}
