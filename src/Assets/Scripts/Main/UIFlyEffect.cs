/*
 * Flies an object from an emit point to a target along a curved path, then runs a callback and
 * destroys itself. Init turns and scales the launch direction at random, and Fly bends that
 * direction toward the target over half a second while speed rises.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIFlyEffect : MonoBehaviour
{
	public void Init(Vector3 emitDir, Vector3 emitPos, Vector3 targetPos, Action onFinish)
	{
		transform.position = emitPos;
		var v = Quaternion.AngleAxis(UnityEngine.Random.Range(-45, 45), Vector3.Cross(Vector3.up, emitDir)) * emitDir;
		v *= UnityEngine.Random.Range(0.5f, 1f);
		StartCoroutine(Fly(v, targetPos, onFinish));
	}

	private IEnumerator Fly(Vector3 velocity, Vector3 targetPos, Action onFinish)
	{
		var tr = transform;
		var actualTargetPos = targetPos;
		actualTargetPos.z = tr.position.z;
		const float fFlowDuration = 0.5f;

		var dir = actualTargetPos - tr.position;
		var sec = 0f;
		while (dir.magnitude > 0.02f)
		{
			var v = Vector3.Lerp(velocity, dir.normalized, sec / fFlowDuration);
			var f = Mathf.Lerp(1.5f, 3f, sec / fFlowDuration);
			v = v.normalized * Time.deltaTime * f;
			// Stops early once a step points within about 30 degrees of the target (cos 30° ≈
			// 0.866) and is longer than the remaining distance, so the object snaps to the target
			// instead of overshooting.
			if (Vector3.Dot(v.normalized, dir.normalized) > 0.866f && v.sqrMagnitude > dir.sqrMagnitude)
			{
				break;
			}
			tr.position += v;
			yield return null;
			sec += Time.deltaTime;
			dir = actualTargetPos - tr.position;
		}
		transform.position = actualTargetPos;
		onFinish?.Invoke();
		Destroy(gameObject);
	}

}
