/*
 * Each frame turns the object to face AimTarget, and does nothing when no target is set.
 */
using UnityEngine;

public class PointAtAimTarget : MonoBehaviour {

	[Tooltip("This object represents the aim target.  We always point toeards this")]
	public Transform AimTarget;

    private void Update()
    {
		if (AimTarget == null)
			return;

		Vector3 v = AimTarget.position - transform.position;
        // Skips the turn within 0.1 units, where the look direction is nearly zero.
        if (v.sqrMagnitude > 0.01f)
    		transform.rotation = Quaternion.LookRotation(v);
    }


}
