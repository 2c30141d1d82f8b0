/*
 * Attaches this object to whatever surface a short downward ray finds on rideLayer, so it rides
 * along as a child of that transform, and detaches it once the ray loses contact. FixedUpdate runs
 * the check every physics step. After contact, the Wait coroutine makes the body kinematic and
 * only later sets canLeave, which gates the automatic detach. GetOff performs the same detach on
 * demand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;

public class Ride : MonoBehaviour {

    [SerializeField]
    private LayerMask rideLayer;
    [SerializeField]
    private Transform rayPosition;

    private NavMeshObstacle nav;
    private Rigidbody rig;
    private Quaternion rot;
    private Vector3 pos;
    private CapsuleCollider col;
	private AI ais;
    private bool canLeave = false;

	// Use this for initialization
	void Start () {
        col = FindObjectOfType<CapsuleCollider>();
        nav = GetComponent<NavMeshObstacle>();
        rig = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        rot = transform.rotation;
        pos = transform.position;
        RaycastHit hit;
        if (Physics.Raycast(rayPosition.position, Vector3.down,out hit,1f,rideLayer))
        {
            canLeave = false;
            // This runs on every step with contact, so several Wait coroutines may be pending at
            // once. canLeave is cleared here and set again by whichever of them first finishes its
            // 1.3 s.
            StartCoroutine(Wait());
            ais = GetComponentInParent<AI>();
            if (ais != null)
            {
                ais.playerRider = this.gameObject;
            }
            nav.enabled = false;
            gameObject.transform.SetParent(hit.transform,true);
            transform.rotation = rot;
        }
        else if(canLeave)
        {
			if (ais != null)
			{
				ais = null;
			}
            rig.useGravity = true;
            rig.isKinematic = false;
            nav.enabled = true;
            gameObject.transform.SetParent(null);
        }
    }

    public void GetOff()
    {
        if (ais != null)
        {
            ais = null;
        }
        rig.useGravity = true;
        rig.isKinematic = false;
        nav.enabled = true;
        gameObject.transform.SetParent(null);
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(.3f);
        rig.useGravity = false;
        rig.isKinematic = true;
        yield return new WaitForSeconds(1);
        canLeave = true;
    }
}
