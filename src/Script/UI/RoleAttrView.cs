/*
 * Builds one Node for each child of a four-slot team panel, following the fixed role order in
 * roleIds. Slots for active roles get their stats, and the rest are left empty. SetData moves a
 * cursor from one node to another. Each node picks an animator state from whether its role is
 * absent, is the player, is the friend, or is on the bench.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoleAttrView : IView {
    private class Node {
        Animator _ani;
        GameObject _cursor;
        Text _attr;
        Role _role;

        public void Init (Transform tr, Role r) {
            _role = r;
            _ani = tr.GetComponent<Animator> ();
            // Node is not a MonoBehaviour, so its coroutines run on the shared CoroutineMgr, and
            // DelayPlay waits one frame before choosing a state.
            Singleton<CoroutineMgr>.Get.StartCoroutine (DelayPlay ());
            _cursor = tr.Find ("Cursor").gameObject;
            _cursor.SetActive (false);
            _attr = tr.Find ("Attr").GetComponent<Text> ();
            if (r) {
                string str = "等级：" + r.level;
                str += "\n生命：" + r.GetColorHp () + FormatComboAttr (r.m_ComboAttr._hp);
                str += "\n武术：" + r.realStr + FormatComboAttr (r.m_ComboAttr._str);
                str += "\n防御：" + r.realDef + FormatComboAttr (r.m_ComboAttr._def);
                str += "\n会心：" + r.m_CurAttr.rateCritical + "%";
                str += "\n会效：" + r.m_CurAttr.factorCritical + "%";
                str += "\n吉运：" + r.m_CurAttr.curLucky;
                str += "\n灵力：" + r.m_CurAttr.maxSpirituality;
                str += "\n经验：" + r.m_CurAttr.fightExp + "/" + r.m_CurAttr.upgradeExp;
                _attr.text = str;
            } else {
                // Slots without a role hide their stat text, and their animator later plays
                // Invalid.
                _attr.gameObject.SetActive (false);
            }
        }

        public void OnSel () {
            _cursor.SetActive (true);
            AniRefrash ();
        }

        public void OnDesel () {
            _cursor.SetActive (false);
            AniRefrash ();
        }

        public void AniRefrash () {
            Singleton<CoroutineMgr>.Get.StartCoroutine (DelayPlay ());
        }

        IEnumerator DelayPlay () {
            yield return null;
            if (null == _role) {
                _ani.Play ("Invalid");
            } else if (Singleton<Team>.Get.player == _role) {
                _ani.Play ("Disable");
            } else if (Singleton<Team>.Get.friend == _role) {
                _ani.Play ("Battle");
            } else {
                _ani.Play ("Bench");
            }
        }

        string FormatComboAttr (float v) {
            // A bonus of 1.5 gives (+1.50) in small text, while a zero or negative bonus adds
            // nothing.
            return v > 0f ? string.Format ("<size=12>(+{0:0.00})</size>", v) : string.Empty;
        }

    }

    Node _cur;
    Dictionary<int, Node> _nodes = new Dictionary<int, Node> ();
    public void Init (Transform tr) {
        List<int> roleIds = new List<int>() { Const.ACTORID_LISHUO, Const.ACTORID_XIAOHUI, Const.ACTORID_LINGWUSI, Const.ACTORID_LINGER };
        List<Role> activeRole = Singleton<Team>.Get.QueryAllActiveRoles ();
        for (int i = 0; i < activeRole.Count; ++i) {
            // The ID's position in roleIds picks the child slot, so each active role's ID must be
            // one of the four listed.
            int idx = roleIds.IndexOf (activeRole[i].data.ID);
            Node n = new Node ();
            Role r = activeRole[i];
            n.Init (tr.GetChild (idx), r);
            // Add throws if two active roles share an ID.
            _nodes.Add (r.data.ID, n);
        }
        // Fills the remaining slots with empty nodes so that all four IDs have a node.
        for (int i = 0; i < roleIds.Count; ++i) {
            int key = roleIds[i];
            if (!_nodes.ContainsKey (key)) {
                Node n = new Node ();
                n.Init (tr.GetChild (i), null);
                _nodes.Add (key, n);
            }
        }
    }

    public void SetData (Role r) {
        // A role without a node is ignored, and the current cursor stays where it is.
        if (_nodes.ContainsKey (r.data.ID)) {
            if (_cur != null) {
                _cur.OnDesel ();
            }
            _cur = _nodes[r.data.ID];
            _cur.OnSel ();
        }
    }

    public void Refrash () {
        foreach (Node n in _nodes.Values) {
            n.AniRefrash ();
        }
    }
}
