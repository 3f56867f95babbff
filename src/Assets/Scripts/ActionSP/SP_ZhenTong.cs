/*
 * Fades a full-screen image effect in and out. FadeIn builds a material from the shader and ramps
 * its _TintColor alpha from 0 to 1 over m_FadeTime. FadeOut ramps the alpha from its current value
 * to 0, then destroys the material and this component. OnRenderImage blits every frame through the
 * material.
 */
using System.Collections;
using UnityEngine;

namespace ActionSP
{
    public class SP_ZhenTong : MonoBehaviour
    {
        [Tooltip("淡入淡出时间")]
        public float m_FadeTime = 0.5f;

        private Material m_mat;

        public void FadeIn(Shader shader)
        {
            if (m_mat) { Destroy(m_mat); }
            m_mat = new Material(shader);
            // A running fade is stopped first, so two coroutines never write the alpha at once.
            StopAllCoroutines();
            StartCoroutine(Fading(0, 1, false));
        }

        public void FadeOut()
        {
            StopAllCoroutines();
            StartCoroutine(Fading(m_mat.GetColor("_TintColor").a, 0, true));
        }

        private IEnumerator Fading(float from, float to, bool destroy)
        {
            float timer = 0;
            Color color = m_mat.GetColor("_TintColor");
            while (timer < m_FadeTime)
            {
                color.a = Mathf.Lerp(from, to, timer / m_FadeTime);
                m_mat.SetColor("_TintColor", color);
                timer += Time.deltaTime;
                yield return null;
            }
            color.a = to;
            m_mat.SetColor("_TintColor", color);

            if (destroy) { Destroy(m_mat); Destroy(this); }
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, m_mat);
        }
    }
}
