/*
 * Lets the player take over a cannon and later leave it. PlayerControl hands control to the
 * cannon, F gives it back, and the movement axes turn the barrel and the wheels. Shoot fires and
 * then drives a reload bar. ToggleCursor holds the shared state: currentCannon, alivePlayer and
 * Bar.
 */
using UnityEngine;

public class CannonControl : MonoBehaviour {

	[SerializeField]
	GameObject wheels;
	[SerializeField]
	GameObject cannon;

	[SerializeField]
	GameObject cam;

	ToggleCursor toggle;

	Cannon can;
	bool isReloading;

	public bool isControlled;


	float lerp;
	float time;
	// Use this for initialization
	void Start () {
		toggle = FindObjectOfType<ToggleCursor>();
		can = GetComponentInParent<Cannon>();
	}

	public void PlayerControl(){
		isControlled = true;
		cam.SetActive(true);
		toggle.DisablePlayer();
		toggle.currentCannon = this;
	}

	public void LeaveCannon(){
		toggle.currentCannon = null;
		isControlled = false;
		cam.SetActive(false);
		toggle.EnablePLayer();
	}
	

	void Update () {
		// Leaving is refused while the live player is tagged Dead. Otherwise it runs the same
		// steps as LeaveCannon.
		if(isControlled && Input.GetKeyDown(KeyCode.F) && !toggle.alivePlayer.CompareTag("Dead")){
			print (toggle.playerDead);
			toggle.currentCannon = null;
			isControlled = false;
			cam.SetActive(false);
			toggle.EnablePLayer();
		}
		if(isControlled && !toggle.alivePlayer.CompareTag("Dead")){
			toggle.DisablePlayerInput();
			float x = Input.GetAxis("Horizontal");
			float y = Input.GetAxis("Vertical");
			cannon.transform.Rotate(0f,y,0f);
			wheels.transform.Rotate(0f,x,0f);
		}
		// Firing resets time to 0 and sets isReloading, which blocks further shots until time
		// reaches 1.
		if(Input.GetButtonDown("Shoot") && isControlled && !isReloading && !toggle.alivePlayer.CompareTag("Dead")){
			can.Shoot();
			time = 0;
			isReloading = true;
		}
		if(isReloading){
			toggle.EnableReloadBar();
			// Lerp is evaluated before time grows by a tenth of deltaTime, so the bar fills from
			// 0.01 to full over about 10 seconds.
			lerp = Mathf.Lerp (0.01f, 1f, time);
			time += Time.deltaTime *0.1f;
			toggle.Bar.transform.localScale = new Vector3(lerp, toggle.Bar.transform.localScale.y, toggle.Bar.transform.localScale.z);
			if(time >= 1f){
				isReloading = false;
				print ("ReloadFinished");
			}
		}else if(time >= 1f){
			toggle.DisableReloadBar();
		}
	}

}
