/*
 * Turns smoothed raw mouse motion into a pitch on this object and a yaw on its parent. Sensitivity
 * is reread from PlayerPrefs each frame and halved while aiming.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour {

	public Vector2 mouseLook;
	Vector2 smoothV;
	public float sensitivity = 5f;
	public float smoothing = 2f;
	
	GameObject character;

	Recoil recoil;
	Aim aim;

	float startSensitivty;
	// Use this for initialization
	void Start () {
		character = transform.parent.gameObject;
		sensitivity = PlayerPrefs.GetFloat("Sensitivity");
		aim = FindObjectOfType<Aim>();
		startSensitivty = sensitivity;
	}
	
	// Update is called once per frame
	void Update () {
		sensitivity = PlayerPrefs.GetFloat("Sensitivity");			
		startSensitivty = sensitivity;
		if(aim.isAiming){
			sensitivity = startSensitivty * 0.5f;
		}else{
			sensitivity = startSensitivty;
		}
		Vector2 mouseVec = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
		// Input is scaled by sensitivity times smoothing, then lerped by 1/smoothing. With
		// smoothing 2, each frame moves smoothV halfway toward the new scaled input.
		mouseVec = Vector2.Scale (mouseVec,new Vector2(sensitivity * smoothing, sensitivity * smoothing));
		smoothV.x = Mathf.Lerp (smoothV.x, mouseVec.x, 1f / smoothing);
		smoothV.y = Mathf.Lerp (smoothV.y, mouseVec.y, 1f/ smoothing);
		mouseLook += smoothV;
		// Pitch accumulates in mouseLook.y and is clamped to between -70 and 80 degrees, while yaw
		// is unbounded. Recoil also writes mouseLook directly.
		if(mouseLook.y < -70f){
			mouseLook.y = -70f;
		}if(mouseLook.y > 80f){
			mouseLook.y = 80f;
		}
		transform.localRotation = Quaternion.AngleAxis(-mouseLook.y, Vector3.right);
		character.transform.localRotation = Quaternion.AngleAxis(mouseLook.x, character.transform.up);
	}
}
