/*
 * Handles player health and death. Start sets the team tag and layer from PlayerPrefs, and each
 * PlayerHit removes one of two health points. The first fatal hit counts a death, disables mouse
 * look, movement and input, and plays the death animation. After 3 s it calls ToggleCursor.Die and
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class PlayerTakeDamage : MonoBehaviour {

	public Animator deathanim;

	float health = 2f;
	
	string tags;
	int layers;
	ToggleCursor toggle;

	public Material red;
	public Material blue;
	MouseLook mouse;
	InputScript input;
	PlayerMove move;
	LocalAnimation local;
	AiCommanding comanding;
	ToggleCursor pauseMenu;

	bool died;

	
	// Use this for initialization
	void Start () {
		toggle = FindObjectOfType<ToggleCursor>();
		mouse = FindObjectOfType<MouseLook>();
		input = FindObjectOfType<InputScript>();
		move = FindObjectOfType<PlayerMove>();
		local = FindObjectOfType<LocalAnimation>();
		pauseMenu = FindObjectOfType<ToggleCursor>();
		comanding = FindObjectOfType<AiCommanding>();
		if(PlayerPrefs.GetInt ("team") == 1) 
		{
			tags = "Team1";
			layers = 12;
		}
		else
		{
			tags = "Team2";
			layers = 13;
		}
		gameObject.tag = tags;
		gameObject.layer = layers;
		pauseMenu.playerDead = false;
	}
	public void PlayerHit(){
		print ("player hit");
		health = health -1f;
		// died makes the death steps run only once even if more hits arrive, while OverLays runs
		// on every hit.
		if(health <=0 && !died){
			died  = true;
			PlayerPrefs.SetInt("Deaths" 
				                   ,PlayerPrefs.GetInt("Deaths") + 1);

			mouse.enabled = false;
			move.enabled = false;
			input.enabled = false;
			local.NewWeapon();
			deathanim.SetTrigger ("PlayerDie");
			// The Dead tag is what CannonControl checks before accepting cannon input.
			transform.tag = "Dead";
			gameObject.layer = 1;
			StartCoroutine(EndGame());
			if(input != null){
				input.Switched(); 
			}
		}
		toggle.OverLays();
	}
	IEnumerator EndGame(){
		yield return new WaitForSeconds(3f);
		pauseMenu.Die();
		gameObject.SetActive (false);

	}
}
