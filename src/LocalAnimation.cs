/*
 * Each frame, mirrors PlayerMove's stance and input speeds onto the current weapon's Animator.
 * IsRunning is set while sprinting, and IsWalking while there is any movement input. Playback
 * speed is 1 standing, 0.8 crouched and 0.5 prone, except that the crouched and prone speeds are
 * not applied during a reload. shoots must be set through NewWeapon or the inspector before Update
 * runs.
 */
using UnityEngine;

public class LocalAnimation : MonoBehaviour {

	PlayerMove state;

	public Animator anim;
	public Weapon shoots;
	// Use this for initialization
	void Start () {
		state = FindObjectOfType<PlayerMove>();
	}

	public void NewWeapon(){
		shoots = FindObjectOfType<Weapon>();
	}

	// Update is called once per frame
	void Update () {
		if(state.currentState == 1){
			shoots.reloadAnim.SetBool("IsRunning", true);
			shoots.reloadAnim.SetBool ("IsWalking", false); 
			shoots.reloadAnim.speed = 1f;
		}else{
			shoots.reloadAnim.SetBool ("IsRunning", false);
		}



		// && binds tighter than ||, so this reads as (moving forward or strafing) while in state
		// 0.
		if( state.currentSpeed != 0 && state.currentState == 0 || state.currentStraffe !=0 && state.currentState == 0 ){
			shoots.reloadAnim.SetBool ("IsWalking", true);
			shoots.reloadAnim.speed = 1f; 
		}
		if( state.currentSpeed != 0 && state.currentState == 2|| state.currentStraffe !=0 && state.currentState == 2){
			shoots.reloadAnim.SetBool ("IsWalking", true);
			if(!shoots.isReload){
				shoots.reloadAnim.speed = 0.8f; 
			}
		}
		if( state.currentSpeed != 0 && state.currentState == 3 || state.currentStraffe !=0 && state.currentState == 3){
			shoots.reloadAnim.SetBool ("IsWalking", true);
			if(!shoots.isReload){
				shoots.reloadAnim.speed = 0.5f; 
			}
		}
		// With no input on either axis, IsWalking is cleared, but the playback speed keeps its
		// last value.
		if(state.currentSpeed == 0 && state.currentStraffe == 0){
			shoots.reloadAnim.SetBool ("IsWalking", false);
		}
		
	}
	public void ResetAnims(){
		shoots.reloadAnim.SetBool ("IsWalking", true);
		shoots.reloadAnim.speed = 1f;
	}
	public void Switch(){
		shoots.reloadAnim.SetTrigger("switch");
	}
}
