/*
 * Tints a Slider's fill image by value bands and makes it blink just above a band's lower edge.
 * Each frame, Update walks m_Items in order, takes the first node whose lowBound the value
 * reaches, uses its color, and records that node's index as level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ColorBar : MonoBehaviour
{
    [Serializable]
    public class Node
    {
        [Range(0f, 1f)]
        [Tooltip("下边界")]
        public float lowBound;

        [Tooltip("闪烁范围")]
        [Range(0f, 0.05f)]
        public float blinkRange;

        [Tooltip("颜色")]
        public Color color = Color.white;
    }

    [SerializeField]
    [Tooltip("变色进度条")]
    private Node[] m_Items;

    private Slider _slider;
    private Image _image;

    private bool _blinking;

    private int _level;

    public float value
    {
        get { return _slider.value; }
        set { _slider.value = value; }
    }

    public int level
    {
        get { return _level; }
    }

    void Awake()
    {
        this._slider = this.GetComponent<Slider>();
        this._image = this._slider.fillRect.gameObject.GetComponent<Image>();
        this._level = 0;
    }

    /// <summary>
    /// Returns the next node's lowBound, or 1 for the last node; with bounds 0.6, 0.3 and 0,
    /// GetBound(0) gives 0.3.
    /// </summary>
    public float GetBound(int idx)
    {
        if (idx + 1 < m_Items.Length)
        {
            return m_Items[idx + 1].lowBound;
        }
        return 1f;
    }

    void Update()
    {
        float v = this._slider.value;
        this._level = 0;
        foreach (Node n in m_Items)
        {
            if (v >= n.lowBound)
            {
                this._image.color = n.color;
                // Blinks while the value lies in [lowBound, lowBound + blinkRange); with 0.3 and
                // 0.05 that is 0.30 up to just under 0.35. Leaving that range stops the coroutine
                // and makes the image visible again.
                if (n.blinkRange > 0f && v < n.lowBound + n.blinkRange)
                {
                    if (!this._blinking)
                    {
                        StartCoroutine(Blink());
                    }
                }
                else if (this._blinking)
                {
                    StopAllCoroutines();
                    this._image.enabled = true;
                    this._blinking = false;
                }
                break;
            }
            // level counts the skipped nodes; if no node matches, it ends at m_Items.Length and
            // the color stays unchanged.
            ++this._level;
        }
    }

    IEnumerator Blink()
    {
        this._blinking = true;
        bool bShow = true;

        while(true)
        {
            this._image.enabled = bShow;
            bShow = !bShow;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
