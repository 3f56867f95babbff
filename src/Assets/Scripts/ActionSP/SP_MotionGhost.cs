/*
 * Leaves fading afterimages of a character. Play stores a template material and the timings. While
 * the duration lasts, Update bakes every child SkinnedMeshRenderer into a static mesh copy once
 * per interval, then fades each copy's alpha to zero over fadeTime. Once the duration is over and
 * no copy is left, the component destroys itself. Each copy owns its GameObject, material and
 * mesh, which are destroyed when it expires or in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ActionSP
{
    public class SP_MotionGhost : MonoBehaviour
    {
        class Ghost
        {
            public GameObject go;
            public Material mat;
            public Mesh mesh;
            public float life;
        }

        private List<Ghost> _ghosts = new List<Ghost>();
        private SkinnedMeshRenderer[] _skins;
        private Material _mat;
        private float _duration, _interval, _fadeTime, _timer;

        public void Play(float duration, float interval, float fadeTime, Shader shader)
        {
            // The Shader overload only wraps the shader in a new Material, which becomes the
            // template that every snapshot copies.
            Play(duration, interval, fadeTime, new Material(shader));
        }

        public void Play(float duration, float interval, float fadeTime, Material mat)
        {
            _skins = GetComponentsInChildren<SkinnedMeshRenderer>();
            _mat = mat;
            _duration = duration;
            _interval = interval;
            _fadeTime = fadeTime;
            // With the timer at zero, the first Update after Play snaps at once.
            _timer = 0;
        }

        void Update()
        {
            // Nothing runs until Play has set a material.
            if (null == _mat) { return; }

            _duration -= Time.deltaTime;
            _timer -= Time.deltaTime;
            if (_duration > 0 && _timer <= 0)
            {
                _timer = _interval;
                foreach (var skin in _skins) { Snap(skin); }
            }

            // The loop runs backwards so that RemoveAt does not skip the next ghost.
            for (int i = _ghosts.Count - 1; i >= 0; i--)
            {
                Ghost g = _ghosts[i];
                g.life -= Time.deltaTime;
                Color c = g.mat.color;
                // The alpha is the template's alpha scaled by the life left: with fadeTime 0.5 and
                // life 0.25, a ghost shows at half the template alpha.
                c.a = _mat.color.a * Mathf.Clamp01(g.life / _fadeTime);
                g.mat.color = c;
                if (g.life <= 0)
                {
                    Destroy(g.go);
                    Destroy(g.mat);
                    Destroy(g.mesh);
                    _ghosts.RemoveAt(i);
                }
            }

            // Only this component is destroyed, not the character's GameObject.
            if (_duration <= 0 && _ghosts.Count == 0) { Destroy(this); }
        }

        private void Snap(SkinnedMeshRenderer skin)
        {
            Mesh mesh = new Mesh();
            skin.BakeMesh(mesh);

            GameObject go = new GameObject("MotionGhost");
            go.transform.position = skin.transform.position;
            go.transform.rotation = skin.transform.rotation;
            go.AddComponent<MeshFilter>().mesh = mesh;
            // Each ghost gets its own material copy, so every ghost fades on its own clock.
            Material mat = new Material(_mat);
            go.AddComponent<MeshRenderer>().material = mat;
            _ghosts.Add(new Ghost { go = go, mat = mat, mesh = mesh, life = _fadeTime });
        }

        void OnDestroy()
        {
            foreach (var g in _ghosts) { Destroy(g.go); Destroy(g.mat); Destroy(g.mesh); }
        }
    }
}
