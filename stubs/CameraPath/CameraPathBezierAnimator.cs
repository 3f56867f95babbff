// Stand-in for CameraPathBezierAnimator (Camera Path asset): moves animationTarget along the path on the same GameObject in pathTime seconds, then raises AnimationFinished.
using UnityEngine;

/// <summary>
/// Update advances the percentage by deltaTime/pathTime after Play, and Apply places the target on
/// the sibling CameraPathBezier and turns it per mode. AnimationFinished fires once at the end.
/// </summary>
public class CameraPathBezierAnimator : MonoBehaviour
{
	public delegate void AnimationFinishedEventHandler();
	public event AnimationFinishedEventHandler AnimationFinished;

	public Transform animationTarget;
	public float pathTime = 10f;
	public bool isCamera = true;

	float _percent;
	bool _playing;

	public void Play() { _playing = true; }

	public void Seek(float value)
	{
		_percent = Mathf.Clamp01(value);
		Apply();
	}

	void Update()
	{
		if (!_playing)
			return;
		_percent = pathTime > 0f ? Mathf.Clamp01(_percent + Time.deltaTime / pathTime) : 1f;
		Apply();
		if (_percent >= 1f)
		{
			_playing = false;
			if (AnimationFinished != null)
				AnimationFinished();
		}
	}

	void Apply()
	{
		var path = GetComponent<CameraPathBezier>();
		if (animationTarget == null || path == null)
			return;
		Vector3 pos = path.GetPathPosition(_percent);
		animationTarget.position = pos;
		Vector3 up = path.m_Up != null ? path.m_Up.up : Vector3.up;
		switch (path.mode)
		{
			case CameraPathBezier.viewmodes.usercontrolled:
				animationTarget.rotation = path.GetPathRotation(_percent);
				break;
			case CameraPathBezier.viewmodes.target:
				if (path.target != null && (path.target.position - pos).sqrMagnitude > 0f)
					animationTarget.rotation = Quaternion.LookRotation(path.target.position - pos, up);
				break;
			case CameraPathBezier.viewmodes.followpath:
				animationTarget.rotation = Quaternion.LookRotation(path.GetPathDirection(_percent), up);
				break;
			case CameraPathBezier.viewmodes.reverseFollowpath:
				animationTarget.rotation = Quaternion.LookRotation(-path.GetPathDirection(_percent), up);
				break;
		}
	}
}
