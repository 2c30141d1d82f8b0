/*
 * Moves a rigidbody player from axis input at a stance-dependent speed, and eases the capsule
 * height and camera height between stances. Update computes the velocity and stance, and
 * FixedUpdate applies the velocity with MovePosition. Jump is called from outside and works only
 * when standing or sprinting and a short downward ray finds ground.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour {
	public float speed = 5f;
	public float speedy = 0.7f;
	public float slowSideways = 0.8f;

	bool isGrounded;
	public LayerMask grounded;
	
	CapsuleCollider myCapsule;
	
	public float currentSpeed;
	public float currentStraffe;
	
	public CapsuleCollider capsule;
	
	public GameObject MainCam;
	float firstCam;
	float newCap;
	float oldCap = 2;
	public float jump = 20f;
	
	float newCam;
	float oldCam;
	
	public int currentState;
	int oldState;
	
	Rigidbody rb;
	
	Vector3 velocitys;
	
	float camHeight;
	float capHeight;
	float time;
	
	void Start () {
		Cursor.lockState = CursorLockMode.Locked;
		rb = GetComponent<Rigidbody>();
		firstCam = MainCam.transform.localPosition.y;
		oldCam = firstCam;
	}
	
	void Update () {
		
		// Held keys choose the stance, and the first match wins: Shift gives 1, Control gives 2, Z
		// gives 3, and no key gives 0.
		if(Input.GetKey(KeyCode.LeftShift)) {
                       currentState = 1;  
              
       }else if(Input.GetKey(KeyCode.LeftControl)){
                   currentState = 2;
               
       }else if(Input.GetKey(KeyCode.Z)){
                   currentState = 3;
               
       }else{
                   currentState = 0;
               
       }
		float forwardInput = Input.GetAxis("Vertical");
		float sideInput = Input.GetAxis ("Horizontal");
		// speed still holds the value from the previous frame's SetCurrentState, because that call
		// runs later. For example, full forward input in state 0 gives 5 × 0.7 = 3.5 units/s, and
		// full sideways input gives 5 × 0.8 × 0.7 = 2.8 units/s.
		Vector3 pVelocity = transform.forward * forwardInput * speed * speedy;
		Vector3 sVelocity = transform.right * sideInput * speed* slowSideways * speedy;
		// These values leave out speedy and are read by LocalAnimation and HeadBobs.
		currentSpeed = forwardInput * speed;
		currentStraffe = sideInput * speed * slowSideways;
		
		velocitys = sVelocity + pVelocity;
		if (Input.GetKeyDown ("escape")) {
			Cursor.lockState = CursorLockMode.None;
		}
		SetCurrentState();
		Lerps();
		

		


	}
	void FixedUpdate(){
		Moved();
	}

	
	void Moved(){
		rb.MovePosition (rb.position + velocitys * Time.fixedDeltaTime);
	}
	
	void SetCurrentState(){
		if (currentState == 1) { 
			speed = 8;
			newCap =2;
			newCam = firstCam;
			
		}else if(currentState == 2){
			
			speed = 2.5f;
			newCap =1.5f;
			newCam = firstCam - 0.4f;
			
		}else if(currentState == 3){
			speed = 1f;
			newCap =1;
			newCam = firstCam - 0.8f;
			
		}else if(currentState == 0){
			speed = 5f;
			newCap =2;
			newCam = firstCam;
		}
	}
	void Lerps(){
		
		// On a stance change, the current heights become the lerp start and time resets to 0. time
		// grows by 2 per second, so the blend takes 0.5 s, and afterwards Lerp clamps at the
		// target.
		if(oldState != currentState)
		{
			oldCap = capHeight;
			oldCam = camHeight; 
			oldState = currentState; 
			time = 0; 
		} 
		camHeight = Mathf.Lerp(oldCam, newCam, time); 
		capHeight = Mathf.Lerp(oldCap, newCap, time); 
		time += 2f * Time.deltaTime;
		capsule.height = capHeight;
		MainCam.transform.localPosition = new Vector3(0f, camHeight, 0f);
	}
	
	public void Jump(){
		if(currentState == 1 || currentState == 0){ 
			GroundCheck();
			if(isGrounded){
				// Sets the velocity to straight up at jump speed, replacing any current x and z
				// velocity.
				rb.velocity = new Vector3(0f,jump,0f);
			}
		}
	}
	
	void GroundCheck(){
		RaycastHit hit;

		// Ground means any collider, on any layer, within 1.5 units straight below the transform
		// position.
		float disToGround = 1.5f;
		Vector3 direction = new Vector3(0f, -1);
		
		if(Physics.Raycast (transform.position, direction, out hit, disToGround)){
			isGrounded = true;
		}else{
			isGrounded = false;
		}
	}
	
	
}
