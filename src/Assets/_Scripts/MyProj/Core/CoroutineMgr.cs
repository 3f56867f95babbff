/*
 * Runs coroutines on this singleton under names, either scoped to a GameObject or global by string
 * key. Starting a name again stops the earlier run first. It also offers untracked delayed
 * callbacks in scaled or real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineMgr : Singleton<CoroutineMgr>
{
    /// <summary>
    /// Maps each object to its own name-to-coroutine map. An inner map is created on the object's
    /// first start and dropped by FunStopAll.
    /// </summary>
    public Dictionary<GameObject, Dictionary<string, Coroutine>> _nodes = new Dictionary<GameObject, Dictionary<string, Coroutine>>();
    public Dictionary<string, Coroutine> _strNodes = new Dictionary<string, Coroutine>(); 

    /// <summary>
    /// Checks only the global string map. Entries are not removed when a coroutine ends by itself,
    /// so this reports keys started and not yet stopped.
    /// </summary>
    public bool Exist(string key)
    {
        return _strNodes.ContainsKey(key);
    }

    /// <summary>
    /// Example: FunStart(go, "move", A) then FunStart(go, "move", B) stops A and stores B under the
    /// same key.
    /// </summary>
    public void FunStart(GameObject go, string key, IEnumerator fun)
    {
        if (_nodes.ContainsKey(go))
        {
            if (_nodes[go].ContainsKey(key))
            {
                if (_nodes[go][key] != null)
                    StopCoroutine(_nodes[go][key]);

                _nodes[go][key] = StartCoroutine(fun);
            }
            else
            {
                _nodes[go].Add(key, StartCoroutine(fun));
            }
        }
        else
        {
            _nodes.Add(go, new Dictionary<string, Coroutine>() { { key, StartCoroutine(fun) } });
        }
    }

    public void FunStart(string key, IEnumerator fun)
    {
        if (_strNodes.ContainsKey(key))
        {
            StopCoroutine(_strNodes[key]);
            _strNodes[key] = StartCoroutine(fun);
        }
        else
        {
            _strNodes.Add(key, StartCoroutine(fun));
        }
    }

    public void FunStop(GameObject go, string key)
    {
        // Keys are gathered first because removing from a dictionary while enumerating it throws.
        List<string> removeUs = new List<string>();

        if (_nodes.ContainsKey(go))
        {
            foreach (KeyValuePair<string, Coroutine> kvp in _nodes[go])
            {
                if (kvp.Key == key)
                {
                    if (kvp.Value != null)
                        StopCoroutine(kvp.Value);
                    removeUs.Add(kvp.Key);
                }
            }

            removeUs.ForEach(x =>
            {
                _nodes[go].Remove(x);
            });
        }
    }

    public void FunStop(string key)
    {
        if (_strNodes.ContainsKey(key))
        {
            if (_strNodes[key] != null)
            {
                StopCoroutine(_strNodes[key]);
                _strNodes.Remove(key);
            }
        }
    }

    /// <summary>
    /// Stops every named coroutine for this object and removes its entry, so a later FunStart
    /// builds a fresh map.
    /// </summary>
    public void FunStopAll(GameObject go)
    {
        if (_nodes.ContainsKey(go))
        {
            foreach (KeyValuePair<string, Coroutine> kvp in _nodes[go])
            {
                StopCoroutine(kvp.Value);
            }

            _nodes[go].Clear();
            _nodes.Remove(go);
        }
    }

    /// <summary>
    /// The callback runs once after delay seconds of scaled time, so it stalls while Time.timeScale
    /// is 0.
    /// </summary>
    public void Invoke(System.Action fun,float delay)
    {
        StartCoroutine(Delay(fun, delay));
    }

    IEnumerator Delay(System.Action fun,float delay)
    {
        yield return new WaitForSeconds(delay);
        fun();
    }

    public void InvokeRealTime(System.Action fun, float delay)
    {
        StartCoroutine(RealTimeDelay(fun, delay));
    }

    /// <summary>
    /// Waits in unscaled time, so the callback still fires when Time.timeScale is 0.
    /// </summary>
    IEnumerator RealTimeDelay(System.Action fun, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        fun();
    }
}
