// Stand-in for CameraPathBezier (Camera Path asset): a path through its child transforms (in order), with the view mode its animator follows.
#pragma warning disable CS8981 // viewmodes is the asset's own name
using UnityEngine;

public class CameraPathBezier : MonoBehaviour
{
	public enum viewmodes { usercontrolled, target, mouselook, followpath, reverseFollowpath }

	public viewmodes mode = viewmodes.usercontrolled;
	public Transform target;
	public Transform m_Up;

	// the segment [i, i+1] of the control points holding the point at fraction percent of the path's length, and the fraction inside it
	int Locate(float percent, out float local)
	{
		int n = transform.childCount;
		local = 0f;
		if (n < 2)
			return 0;
		float total = 0f;
		for (int i = 1; i < n; i++)
			total += Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
		float want = Mathf.Clamp01(percent) * total;
		for (int i = 1; i < n; i++)
		{
			float len = Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
			if (want <= len || i == n - 1)
			{
				local = len > 0f ? Mathf.Clamp01(want / len) : 1f;
				return i - 1;
			}
			want -= len;
		}
		return n - 2;
	}

	internal Vector3 GetPathPosition(float percent)
	{
		int n = transform.childCount;
		if (n == 0)
			return transform.position;
		if (n == 1)
			return transform.GetChild(0).position;
		int i = Locate(percent, out float t);
		return Vector3.Lerp(transform.GetChild(i).position, transform.GetChild(i + 1).position, t);
	}

	internal Vector3 GetPathDirection(float percent)
	{
		int n = transform.childCount;
		if (n < 2)
			return transform.forward;
		int i = Locate(percent, out float t);
		return (transform.GetChild(i + 1).position - transform.GetChild(i).position).normalized;
	}

	internal Quaternion GetPathRotation(float percent)
	{
		int n = transform.childCount;
		if (n == 0)
			return transform.rotation;
		if (n == 1)
			return transform.GetChild(0).rotation;
		int i = Locate(percent, out float t);
		return Quaternion.Lerp(transform.GetChild(i).rotation, transform.GetChild(i + 1).rotation, t);
	}
}
