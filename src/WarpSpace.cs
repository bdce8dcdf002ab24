/*
 * Wraps objects around this trigger volume: when one leaves, it is moved to the opposite side,
 * working in this object's local space on x and y only, with z left as it was.
 */
using UnityEngine;

public class WarpSpace : MonoBehaviour
{
	private Vector3 minBounds;
	private Vector3 maxBounds;

	void Start ()
	{
		var collider = GetComponent<Collider> ();

		// The bounds are captured once here, so later moves or resizes of the volume are not
		// picked up.
		minBounds = transform.worldToLocalMatrix.MultiplyPoint (collider.bounds.min);
		maxBounds = transform.worldToLocalMatrix.MultiplyPoint (collider.bounds.max);
	}

	void OnTriggerExit(Collider other)
	{
		var otherMin = transform.worldToLocalMatrix.MultiplyPoint (other.bounds.min);
		var otherMax = transform.worldToLocalMatrix.MultiplyPoint (other.bounds.max);

		var otherCenter = transform.worldToLocalMatrix.MultiplyPoint (other.bounds.center);
		var otherPosition = transform.worldToLocalMatrix.MultiplyPoint (other.transform.position);

		if (otherCenter.x >= maxBounds.x) {
			// Past the max side, the position goes to the min side less the object's extent above
			// its centre, so its far edge lines up with that boundary.
			otherPosition.x = minBounds.x - transform.worldToLocalMatrix.MultiplyVector (other.bounds.max - other.bounds.center).x;
		} else if (otherCenter.x <= minBounds.x) {
			otherPosition.x = maxBounds.x + transform.worldToLocalMatrix.MultiplyVector (other.bounds.center - other.bounds.min).x;
		}

		if (otherCenter.y >= maxBounds.y) {
			otherPosition.y = minBounds.y - transform.worldToLocalMatrix.MultiplyVector (other.bounds.max - other.bounds.center).y;
		} else if (otherCenter.y <= minBounds.y) {
			otherPosition.y = maxBounds.y + transform.worldToLocalMatrix.MultiplyVector (other.bounds.center - other.bounds.min).y;
		}

		other.transform.position = transform.localToWorldMatrix.MultiplyPoint (otherPosition);
	}

}
