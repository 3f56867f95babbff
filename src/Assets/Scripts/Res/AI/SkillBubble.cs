/*
 * Moves an object along its local forward axis while it bobs up and down and drifts sideways at
 * random. The Rise coroutine first slows an upward speed to zero. It then starts the RandFly
 * coroutine and swings forever between random upward and downward targets. Both coroutines write
 * the shared speed fields, and Update adds them into one translation each frame.
 */
using UnityEngine;
using System.Collections;

public class SkillBubble : MonoBehaviour 
{
    Vector3 _fd = Vector3.forward;

    Vector3 _speed = Vector3.one;
    Vector3 _xSpeed = Vector3.zero;

    Transform _myTr;
    void Start()
    {
        _myTr = transform;

        StartCoroutine(Rise());
    }
    void Update()
    {
        _myTr.Translate((_speed + _xSpeed) * Time.deltaTime);
    }

    IEnumerator Rise()
    {
        float ySpd = 4f;
        // Upward speed falls from 4 by 0.2 about every 0.017 s, so the opening rise takes roughly
        // 20 steps.
        while(ySpd > 0)
        {
            _speed = _fd + Vector3.up * ySpd;
            yield return new WaitForSeconds(0.017f);
            ySpd -= 0.2f;
        }

        StartCoroutine(RandFly());

        while(true)
        {
            float fRange = Random.Range(0.3f, 1f);
            while (ySpd < fRange)
            {
                _speed = _fd + Vector3.up * ySpd;
                yield return null;
                ySpd += 0.02f;
            }
            yield return new WaitForSeconds(Random.Range(0.3f, 0.6f));

            fRange = Random.Range(-0.6f, -0.3f);
            while (ySpd > fRange)
            {
                _speed = _fd + Vector3.up * ySpd;
                yield return null;
                ySpd -= 0.02f;
            }
            yield return new WaitForSeconds(Random.Range(0.3f, 0.6f));
        }
    }
    IEnumerator RandFly()
    {
        float xSpd = 0;
        while(true)
        {
            // Sideways speed is an unbounded random walk that changes by up to 0.1 each frame.
            xSpd += Random.Range(-0.1f, 0.1f);
            _xSpeed = Vector3.left * xSpd;
            yield return null;
        }
    }
}
