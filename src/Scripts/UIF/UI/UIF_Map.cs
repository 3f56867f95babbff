/*
 * Full-screen map panel that shows the scene's map sprite with a marker at the player's position,
 * fading in on show and out on close. The marker position is set once per show by mapping the
 * player's world X and Z onto the image rectangle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_Map : EscCloseBase
{
    Image _map;
    Image _myPos;
    UIF_Fade _fade;
    MapCfg _cfg;

    void Awake()
    {
        _map = transform.Find("MapSprite").GetComponent<Image>();
        _myPos = transform.Find("MyPos").GetComponent<Image>();
        _fade = gameObject.AddComponent<UIF_Fade>();
    }

    protected override void OnShow()
    {
        var mCfg = GameObject.Find("DbgRoot").GetComponentInChildren<MapCfg>();

        // If no MapCfg exists under DbgRoot, the panel stays hidden and base.OnShow is skipped.
        if (mCfg)
        {
            InitByMap(mCfg);
            base.OnShow();
            gameObject.SetActive(true);
            _fade.FadeIn(Const.WhiteHya, 0.24f);
        }
    }

    protected override void OnClose()
    {
        RestoreEnv();
        _fade.FadeOut(Color.white, 0.24f, ()=> { gameObject.SetActive(false); });
    }

    void InitByMap(MapCfg mCfg)
    {
        _map.sprite = mCfg.m_Sprite;
        _cfg = mCfg;
        _myPos.rectTransform.localPosition = World2Map(Team.Get.player.transform.position);
    }

    /// <summary>
    /// Linear map from world X/Z to the image's local X/Y. For example, origin (0,0,0), top-right
    /// (100,0,200) and a centred 400×800 rect (x -200, y -400) put a player at (50,·,100) at offset
    /// (0,0), the image centre.
    /// </summary>
    Vector3 World2Map(Vector3 v)
    {
        Vector3 o = _cfg.m_Origin.position, span = _cfg.m_TopRight.position - o;
        Rect r = _map.rectTransform.rect;   // the corners are the map image's bottom-left and top-right
        return _map.rectTransform.localPosition + new Vector3(r.x + r.width * (v.x - o.x) / span.x, r.y + r.height * (v.z - o.z) / span.z);
    }
}
