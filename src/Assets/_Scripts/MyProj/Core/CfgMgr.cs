/*
 * Config asset mapping integer ids to Unity objects. Init wraps each serialized Item in a Node,
 * which casts the object once into every supported view. Each Query method returns one of those
 * views, or null when the id is missing or the object is of another kind.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CfgMgr : ScriptableObject {
    public string 注释;

    [HeaderAttribute("数据项列表")]
    public Item[] m_Items;

    Dictionary<int,CfgMgr.Node> _nodes = new Dictionary<int, Node>();

    /// <summary>
    /// Must run before any query. Dictionary.Add throws on a repeated id, so ids must be unique,
    /// and a second Init on the same instance throws.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < m_Items.Length; i++)
        {
            _nodes.Add(m_Items[i].id, new Node(m_Items[i].data));
        }
    }

    public ItemData QueryItem(int id)
    {
        Node cur = null;
        if (_nodes.TryGetValue(id, out cur))
            return cur.idata;

        return null;
    }

    public Buffs.IBuffData QueryBuffer(int id)
    {
        Node cur = null;
        if (_nodes.TryGetValue(id, out cur))
            return cur.bdata;

        return null;
    }

    public GameObject QueryPlayerShow(int id)
    {
        Node cur = null;
        if (_nodes.TryGetValue(id, out cur))
            return cur.go;

        return null;
    }

    public SkillNodeBase QuerySkill(int id)
    {
        Node cur = null;
        if (_nodes.TryGetValue(id, out cur))
            return cur.skill;

        return null;
    }

    public AudioClip QueryTalkClip(int id)
    {
        Node cur = null;
        if (_nodes.TryGetValue(id, out cur))
            return cur.obj as AudioClip;
        return null;
    }

    [System.Serializable]
    public class Item
    {
        public int id;
        public UnityEngine.Object data;
        public Item(int id, UnityEngine.Object data){ this.id = id;this.data = data;}
    }

    public class Node
    {
        public ItemData idata;
        public Buffs.IBuffData bdata;
        public GameObject go;
        public UnityEngine.Object obj;
        public Player player;
        public SkillNodeBase skill;

        public Node(UnityEngine.Object obj)
        {
            this.obj = obj;

            idata = obj as ItemData;
            bdata = obj as Buffs.IBuffData;
            go = obj as GameObject;

            // Unity's overloaded bool check. Components are looked up only for GameObjects, and a
            // missing component leaves its field null.
            if (go)
            {
                player = go.GetComponent<Player>();
                skill = go.GetComponent<SkillNodeBase>();
            }
        }
    }
}
