/*
 * Once per checkRate second, tests whether any collider on the detection layers overlaps a box at
 * this object's position and rotation, and stores the result in canPlace.
 */
using UnityEngine;

public class CanPlaceObject : MonoBehaviour {

	public bool canPlace = true;

	public Vector3 size; 

	float checkRate = 1;
	float nextCheck;

	public LayerMask detectionlayers; 

	Collider[] box;

	// Update is called once per frame
	void Update () {
		if(Time.time > nextCheck)
		{
			nextCheck = Time.time + checkRate;
			Checks();
		}
	}

	void Checks()
	{
		// OverlapBox takes size as half-extents, so the tested box spans twice size along each
		// axis.
		box = Physics.OverlapBox(transform.position, size, transform.rotation, detectionlayers);

		if(box.Length > 0)
		{
			canPlace = false;
		}else{
			canPlace = true;
		}
	}
}
