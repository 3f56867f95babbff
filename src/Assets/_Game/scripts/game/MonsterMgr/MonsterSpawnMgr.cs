/*
 * Keeps registered monsters inactive until the main camera comes within m_forwardRadius of them,
 * then activates them and turns on their AI, and deactivates living monsters that move out of
 * range again. Distances are compared squared against a radius squared once in Awake, so changing
 * m_forwardRadius later has no effect. inst points at the most recently awakened instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterSpawnMgr : MonoBehaviour {

    private float _sqrRadius;
    private HashSet<Monster> _mons = new HashSet<Monster>();
    public static MonsterSpawnMgr inst = null;

    public float m_forwardRadius = 100f;

    void Awake()
    {
        _sqrRadius = m_forwardRadius * m_forwardRadius;
        inst = this;
    }

    public void AddMonsterSpawn(GameObject go)
    {
        // The Monster is taken from the spawn object's first child, and registering it again is
        // ignored.
        Transform tr = go.transform.GetChild(0);
        if (tr)
        {
            Monster mon = tr.GetComponent<Monster>();
            if (!_mons.Contains(mon))
            {
                _mons.Add(mon);
                mon.gameObject.SetActive(false);
            }
        }
    }
    void Update () {
        // Only runs while ResMgr.manulCtrl is set, and dead monsters are left untouched.
        if (ResMgr.manulCtrl)
        {
            Transform ptr = Camera.main.transform;
            foreach (Monster mon in _mons)
            {
                if (mon && !mon.IsDead())
                {
                    if ((mon.myTr.position - ptr.position).sqrMagnitude < _sqrRadius )
                    {
                        if (!mon.isActiveAndEnabled)
                        {
                            mon.gameObject.SetActive(true);
                            mon.SetAI(true, true);
                        }
                    }
                    else
                    {
                        mon.gameObject.SetActive(false);
                    }
                }
            }
        }
	}
}
