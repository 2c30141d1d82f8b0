/*
 * Reads the player's input each frame and routes it. Shoot, aim, melee and reload go to the
 * current Weapon, found by a scene search. Keys 4 to 8 send AiCommanding orders, stance buttons
 * write PlayerMove.currentState, and Jump calls PlayerMove.Jump. Weapon switching is serialized
 * through isSwitching and isPrimary, with a timed coroutine that swaps weapons and re-points
 * ToggleCursor.wep.
 */
using UnityEngine;
using System.Collections;

public class InputScript : MonoBehaviour {

	PlayerMove player;
	Aim aim;
	Recoil recoil;
	Weapons weapons;
	Weapon shoots;
	LocalAnimation localAnim;

	AiCommanding comanding;

	public bool isSwitching;
	bool isSlow;


	public Animator switchAnim;

	ToggleCursor toggle;

	bool isPrimary = true;

	void Start () {
		player = FindObjectOfType<PlayerMove>();
		aim = FindObjectOfType<Aim>();
		recoil = FindObjectOfType<Recoil>();
		weapons = FindObjectOfType<Weapons>();
		shoots = FindObjectOfType<Weapon>();
		localAnim = FindObjectOfType<LocalAnimation>();
		comanding= FindObjectOfType<AiCommanding>();
		toggle = FindObjectOfType<ToggleCursor>();
		toggle.wep = shoots;
	}

	public void GetWep(){
		weapons = FindObjectOfType<Weapons>();
		shoots = FindObjectOfType<Weapon>();
		toggle.wep = shoots;
	}
	

	void Update () {
		// currentState 1 is the sprint state, and shooting and melee are refused while it holds.
		if(Input.GetButtonDown("Shoot") && player.currentState != 1){
			// The Weapon is searched for again on each press because a switch replaces the active
			// weapon.
			shoots = FindObjectOfType<Weapon>();
			shoots.Shoot();
		}
		if(Input.GetButtonDown("Aim")){
			shoots = FindObjectOfType<Weapon>();
			if(!shoots.isReload){
				aim.IsAiming();
			}
		}
		if(Input.GetKeyDown (KeyCode.Alpha4)){
			comanding.CommandTroops();
		}
		if(Input.GetKeyDown (KeyCode.Alpha5)){
			comanding.GuardMode();
		}
		if(Input.GetKeyDown (KeyCode.Alpha6)){
			comanding.LooseFollow();
		}
		if(Input.GetKeyDown (KeyCode.Alpha7)){
			comanding.AIWander();
		}
		if(Input.GetKeyDown (KeyCode.Alpha8)){
			comanding.GoToPoint();
		}
		if(Input.GetKeyDown(KeyCode.X) && player.currentState != 1 && !isSwitching){
			shoots = FindObjectOfType<Weapon>();
			shoots.MeleeAttack();
		}
		if(Input.GetButtonDown("Weapon1")){
			shoots = FindObjectOfType<Weapon>();
			// Switching to the primary needs all of these: a weapon, no reload, no switch in
			// progress, no sprint, canMelee true, and the secondary currently out. Weapon2 mirrors
			// this with isPrimary required true.
			if(shoots != null && !shoots.isReload && !isSwitching && player.currentState != 1 && shoots.canMelee && !isPrimary) {
				isPrimary = true;
				shoots.Switchs();
				shoots.OnActive();
				isSwitching = true;
				StartCoroutine (SwitchToPrimary());
				switchAnim.SetTrigger("switch");
			}
			
		}else if(Input.GetButtonDown("Weapon2")){
			shoots = FindObjectOfType<Weapon>();
			if(shoots != null && !shoots.isReload && !isSwitching && player.currentState != 1 && shoots.canMelee && isPrimary) {
				isPrimary = false;
				shoots.Switchs();
				isSwitching = true;
				StartCoroutine (SwitchToSecondary());
				switchAnim.SetTrigger("switch");
			}
			
		}
		if(Input.GetButtonDown("Reload")){
			shoots = FindObjectOfType<Weapon>();
			shoots.Reload();
			if(aim.isAiming && shoots.isReload){
				aim.IsAiming();
			}
		}
		// A stance is written only on the frame its button goes down, and 0 is written on every
		// other frame. PlayerMove's own Update also writes currentState from held keys.
		if(Input.GetButtonDown("Sprint")) {
			player.currentState = 1;

		}else if(Input.GetButtonDown("Crouch")){
			player.currentState = 2;
			
		}else if(Input.GetButtonDown("Prone")){
			player.currentState = 3;
			
		}else{
			player.currentState = 0;
			
		}
		
		if(Input.GetButtonDown("Jump")){
			player.Jump();
		}
		



	}
	/// <summary>
	/// Calls Switchs on the last cached weapon. PlayerTakeDamage calls this on death.
	/// </summary>
	public void Switched(){
		shoots.Switchs();
	}
	/// <summary>
	/// Waits 0.5 s, then has Weapons.Weapon1 swap the weapon and refreshes the cached Weapon and
	/// ToggleCursor.wep. isSwitching stays true for another 0.4 s, so a switch blocks further
	/// switching for 0.9 s in total.
	/// </summary>
	IEnumerator SwitchToPrimary(){
		yield return new WaitForSeconds(0.5f);
		print ("called3");
		weapons.Weapon1();
		shoots = FindObjectOfType<Weapon>();
		toggle.wep = shoots;
		yield return new WaitForSeconds (0.4f);
		isSwitching = false;
	}
	/// <summary>
	/// Same timing as SwitchToPrimary, but brings in the second weapon.
	/// </summary>
	IEnumerator SwitchToSecondary(){
		yield return new WaitForSeconds(0.5f);
		print ("called3");
		weapons.Weapon2();
		shoots = FindObjectOfType<Weapon>();
		toggle.wep = shoots;
		yield return new WaitForSeconds (0.4f);
		isSwitching = false;
	}
}
