// Stand-in for NGUI's TweenRotation: turns the object between two sets of Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localEulerAngles = Vector3.Lerp(from, to, factor);
	}
}
