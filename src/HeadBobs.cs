using UnityEngine;

/// <summary>
/// Moves the camera up and down on a sine wave whose rate follows the player's forward speed.
/// </summary>
public class HeadBobs : MonoBehaviour {

	[SerializeField] 
	float speedcalc = 0.03f;
	[SerializeField]
	float speed = 0.1f;
	[SerializeField]
	float distance = 0.05f;


	Vector3 campostion;

	float bob;
	float waves;
	float runspeed;
	float timer;

	PlayerMove Movement;


	void Start () {
		campostion = transform.localPosition;
		Movement = FindObjectOfType<PlayerMove>();
	}

	
	// Update is called once per frame
	void Update () {
		runspeed = Movement.currentSpeed;
		// At walking speed 5 the phase advances 0.15 per frame; standing still freezes the bob
		// where it is.
		speed = runspeed * speedcalc;
		Bobbing ();
	}

	void Bobbing(){
		waves = Mathf.Sin(timer);
		timer = timer +speed;
		bob = waves * distance;
		// y bobs around the starting local height; x and z stay at the starting local position.
		transform.localPosition = new Vector3(campostion.x, campostion.y + bob, campostion.z);
	}
}
