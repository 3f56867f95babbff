/*
 * Inspector holder for a map sprite and its origin and top-right anchor transforms.
 */
using UnityEngine;

public class MapCfg : MonoBehaviour {


    [Header("坐标定位")]
    public Transform m_Origin;
    public Transform m_TopRight;

    [Header("地图图片")]
    public Sprite m_Sprite;
}
