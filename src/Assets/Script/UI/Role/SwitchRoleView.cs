/*
 * Shows up to four active team roles as head buttons, sorted by role ID, with a cursor parented
 * under the selected head. Get adds the component and runs Init, which attaches a Node to each
 * child named Role1, Role2 and so on, and wires each click to Refrash with that index. Refrash
 * swaps the selection animations, moves the cursor and sends the role to ancestors, doing nothing
 * if that index is already selected. Update steps the selection from the switch button or axis,
 * and RollAttr plays a short fading text over one or more heads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwitchRoleView : UnityEngine.EventSystems.UIBehaviour, IPage {
    /// <summary>
    /// Per-head component that holds the role, plays its Animator states for selected and
    /// unselected, and fades a text popup under the AttrRoll child.
    /// </summary>
    public class Node : UnityEngine.EventSystems.UIBehaviour{
        public Role role {get;private set;}
        private Transform _myTr;
        public Transform myTr{get{return _myTr;}}
        private Transform _attrRollTr;
        private Animator _ani;

        public void Init(Role r, UnityEngine.Events.UnityAction pFun)
        {
            _myTr = this.transform;
            role = r;
            _ani = _myTr.GetComponent<Animator>();
            _attrRollTr = _myTr.Find("AttrRoll");
            if(_attrRollTr)
            {
                // UIF_Fade is added here once; _RollAttr later fetches it from the same object.
                _attrRollTr.gameObject.AddComponent<UIF_Fade>();
                _attrRollTr.gameObject.SetActive(false);
            }
            _myTr.gameObject.SetActive(true);
            _myTr.GetComponent<Button>().onClick.AddListener(pFun);
            _myTr.GetComponentInChildren<Image>().sprite = r.data.smallHead;
        }
        public void Select()
        {
            _ani.Play("Activing");
        }
        public void UnSelect()
        {
            _ani.Play("InActiving");
        }
        public void RollAttr(string s)
        {
            StartCoroutine(_RollAttr(s));
        }
        IEnumerator _RollAttr(string s)
        {
            // The popup is hidden for one frame before its text changes, then fades in over 0.16
            // s, stays 0.618 s in real time and fades out over 1 s.
            _attrRollTr.gameObject.SetActive(false);
            yield return null;
            _attrRollTr.GetComponentInChildren<Text>().text = s;
            _attrRollTr.gameObject.SetActive(true);
            _attrRollTr.GetComponent<UIF_Fade>().FadeIn(Const.WhiteHya, 0.16f);
            yield return new WaitForSecondsRealtime(0.618f);
            _attrRollTr.GetComponent<UIF_Fade>().FadeOut(Color.white, 1f);
        }
    }
    /// <summary>
    /// 滚动条目的最大数目
    /// </summary>
    const int dRoleMax = 4;
    Node[] _node;
    Transform _cursorTr;
    Transform _tr;
    public void Init(Transform tr)
    {
        _tr = tr;
        _cursorTr = _tr.Find("Cusor");
        var activeRoles = Singleton<Team>.Get.QueryAllActiveRoles();
        // Sorting by data.ID puts the lowest ID among the active roles on Role1.
        activeRoles.Sort((a, b) => {
            if (a.data.ID > b.data.ID) return 1;
            if (a.data.ID < b.data.ID) return -1;
            return 0;
        });
        // Hides every child except the cursor and Tip; only the heads that Init fills are
        // re-activated, so unused Role slots stay hidden.
        BaseFun.ActiveAllChild(_tr, false , new string[] { "Cusor" , "Tip"});
        // Four callbacks to match dRoleMax, each bound to a fixed index.
        UnityEngine.Events.UnityAction[] actions = new UnityEngine.Events.UnityAction[]{
            ()=>{Refrash(0);},
            ()=>{Refrash(1);},
            ()=>{Refrash(2);},
            ()=>{Refrash(3);}
        };
        // Clamped to dRoleMax, so roles beyond the fourth get no head.
        int nCount = Mathf.Clamp(activeRoles.Count, 0, dRoleMax);
        _node = new Node[nCount];
        for (int i = 0 ; i < nCount ; ++i)
        {
            Transform buttonTr = _tr.Find("Role" + (i + 1));
            _node[i] = buttonTr.gameObject.AddComponent<Node>();
            _node[i].Init(activeRoles[i], actions[i]);
        }

        // -1 marks nothing selected, so Refrash(0) passes its change check and skips UnSelect.
        _curSel = -1;
        Refrash(0);
    }
    /// <summary>
    /// 刷新显示
    /// </summary>
    private void Refrash(int idx)
    {
        if(_curSel != idx)
        {
            if(_curSel >= 0 && _curSel < _node.Length)
                _node[_curSel].UnSelect();
            _node[idx].Select();
            Align(_cursorTr, _node[idx].myTr);
            // Uses the default message options, so Unity logs an error when no ancestor handles
            // OnSwitchRole.
            _tr.SendMessageUpwards("OnSwitchRole", _node[idx].role);
            _curSel = idx;
        }
    }
    /// <summary>
    /// 组件放在公共父控件上
    /// </summary>
    void Align(Transform c, Transform p)
    {
        // As a child at zero local position, the cursor sits on the head's pivot and moves with
        // it.
        c.SetParent(p);
        c.localPosition = Vector3.zero;
    }

    void IPage.Hide()
    {
    }

    void IPage.Show()
    {
    }

    void Update()
    {
        if (Input.GetButtonDown("UI切换角色"))
        {
            // Steps forward with wrap: with 3 heads and _curSel 2, (2 + 1) % 3 gives 0.
            int idx = (_curSel + 1) % _node.Length;
            Refrash(idx);
        }
        else if(JoyHelper.GetAxisDown("UI切换角色", 1))
        {
            OnPreRole();
        }
        else if(JoyHelper.GetAxisDown("UI切换角色", -1))
        {
            OnNextRole();
        }
    }

    public void OnPreRole()
    {
        int idx = _curSel - 1;
        if (idx < 0) idx = _node.Length - 1;
        Refrash(idx);
    }
    public void OnNextRole()
    {
        int idx = _curSel + 1;
        if (idx > _node.Length - 1) idx = 0;
        Refrash(idx);
    }

    int _curSel;

    public void RollAttr(string s, bool bAll)
    {
        // With bAll, only heads whose role is the team's player or friend roll the text; otherwise
        // only the selected head does.
        if (bAll)
        {
            foreach (var n in _node)
            {
                if(n.role == Singleton<Team>.Get.player
                    || n.role == Singleton<Team>.Get.friend)
                    n.RollAttr(s);
            }
        }
        else
        {
            _node[_curSel].RollAttr(s);
        }

    }
    //! 构造
    public static SwitchRoleView Get(Transform go)
    {
        SwitchRoleView ret = go.GetComponent<SwitchRoleView>();
        if (!ret)
        {
            ret = go.gameObject.AddComponent<SwitchRoleView>();
            ret.Init(go);
        }
        return ret;
    }
}
