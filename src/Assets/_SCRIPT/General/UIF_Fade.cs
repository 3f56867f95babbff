/*
 * Fades every CanvasRenderer under this object by tinting it with a colour and then moving its
 * alpha toward a target, timed with Time.realtimeSinceStartup so Time.timeScale cannot slow or
 * pause it. Each public method activates the object, stops any fade already running on this
 * component and starts a single coroutine, so a new call replaces the old fade and the old
 * callback never runs. FadeOut ends at alpha 0 and hides the object, FadeOutEx stops at any target
 * alpha and leaves it shown, and FadeIn ends at alpha 1, each calling the optional callback last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIF_Fade : MonoBehaviour
{
    /// <summary>
    /// Halts a fade midway; its callback is not run and the renderers keep whatever alpha they had
    /// reached.
    /// </summary>
    public void Stop()
    {
        StopAllCoroutines();
    }
    public void FadeOutEx(Color c, float toAlpha = 0, float dur = 2f, System.Action onfinish = null)
    {
        // Activation must come first, because a coroutine cannot be started on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(FadeOut(dur, c, onfinish, toAlpha));
    }

    IEnumerator FadeOut(float cost, Color c, System.Action onfinish, float toAlpha)
    {
        CanvasRenderer[] crs = GetComponentsInChildren<CanvasRenderer>();
        foreach (var cr in crs)
        {
            cr.SetColor(c);
        }
        float timeMark = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - timeMark < cost)
        {
            float cur = Time.realtimeSinceStartup - timeMark;
            foreach (var cr in crs)
            {
                // Lerp clamps t to 0..1. With c.a 1, toAlpha 0.2 and cost 2, alpha is 0.8 after
                // 0.5 s. A cost of 0 or less skips the loop, so no division by zero occurs.
                cr.SetAlpha(Mathf.Lerp(c.a, toAlpha, cur / cost));
            }
            yield return null;
        }
        foreach (var cr in crs)
        {
            cr.SetAlpha(toAlpha);
        }
        if (onfinish != null)
        {
            onfinish();
        }
    }
    public void FadeOut(Color c,float dur = 2f, System.Action onfinish = null)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(FadeOut(dur, c, onfinish));
    }

    IEnumerator FadeOut(float cost, Color c, System.Action onfinish)
    {
        CanvasRenderer[] crs = GetComponentsInChildren<CanvasRenderer>();
        foreach (var cr in crs)
        {
            cr.SetColor(c);
        }
        float timeMark = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - timeMark < cost)
        {
            float cur = Time.realtimeSinceStartup - timeMark;
            foreach (var cr in crs)
            {
                cr.SetAlpha(Mathf.Lerp(c.a, 0, cur / cost));
            }
            yield return null;
        }
        foreach (var cr in crs)
        {
            cr.SetAlpha(0);
        }
        // The object is hidden before the callback runs, so the callback already sees it inactive.
        gameObject.SetActive(false);
        if (onfinish != null)
        {
            onfinish();
        }
    }

    public void FadeIn(Color c,float dur = 2f, System.Action onfinish = null)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(FadeIn(dur, c, onfinish));
    }
    IEnumerator FadeIn(float cost, Color c, System.Action onfinish)
    {
        if (cost > 0)
        {
            CanvasRenderer[] crs = GetComponentsInChildren<CanvasRenderer>();
            foreach (var cr in crs)
            {
                cr.SetColor(c);
            }
            float timeMark = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - timeMark < cost)
            {
                float cur = Time.realtimeSinceStartup - timeMark;
                foreach (var cr in crs)
                {
                    cr.SetAlpha(Mathf.Lerp(c.a, 1, cur / cost));
                }
                yield return null;
            }
            foreach (var cr in crs)
            {
                cr.SetAlpha(1);
            }
            if (onfinish != null)
            {
                onfinish();
            }
        }
        else
        {
            // With no positive duration the fade finishes inside the FadeIn call itself, with no
            // frame waited, and the callback runs at once.
            foreach (var cr in GetComponentsInChildren<CanvasRenderer>()) { cr.SetColor(c); cr.SetAlpha(1); }
            if (onfinish != null) onfinish();
        }
    }
}
