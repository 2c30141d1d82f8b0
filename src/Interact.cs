/*
 * Every half second, casts a ray from the camera along its forward direction on this player's team
 * layers and caches what it hits. An Interactable is offered only while there is no live player,
 * and an ammo cache or an uncontrolled cannon only while there is one. The Interact button then
 * acts on the cached target and hides the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interact : MonoBehaviour {

	public float range = 200f;
	float nextCheck;
	float checkrate = 0.5f;

	public Camera cam;

	public Text message;
	public LayerMask team1;
	public LayerMask team2;
	public LayerMask myTeam;

	public GameObject uis;

	Interactable interacts;
	ToggleCursor toggle;
	AmmoCache ammo;

	CannonInteract cannon;

	bool canInteract;

	// Use this for initialization
	void Start () {
		toggle = FindObjectOfType<ToggleCursor>();
		uis = toggle.uis;
		message = uis.GetComponentInChildren<Text>();
		// A stored team of 1 selects team1, and any other value, including an unset key that reads
		// as 0, selects team2.
		if(PlayerPrefs.GetInt ("team") == 1){
			myTeam = team1;
		}else{
			myTeam = team2;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(canInteract && Input.GetButtonDown("Interact")){
			// Targets are tried in the order spawn, ammo, cannon. The spawn branch returns early,
			// which skips that frame's timed check.
			if(interacts != null){
				uis.SetActive(false);
				interacts.SpawnPlayer();
				toggle.spawnPos = interacts.transform.position;
				toggle.DeployHere();
				return;
			}else if(ammo != null){
				uis.SetActive(false);
				
				ammo.Refill();
			}else if(cannon !=  null){
				uis.SetActive(false);
				
				cannon.ControlCannon();
			}
		}
		if(Time.time > nextCheck)
		{
			nextCheck = Time.time + checkrate;
			Check();
		}
	}
	public void DisabledInteract(){
		uis.SetActive(false);
	}

	void Check()
	{
		RaycastHit hit;
		if(Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, range, myTeam))
		{
			interacts = hit.transform.GetComponent<Interactable>();
			ammo = hit.transform.GetComponent<AmmoCache>();
			cannon = hit.transform.GetComponent<CannonInteract>();
			// The cached components are kept even when no prompt is shown, but canInteract set to
			// false stops Update from acting on them.
			if(interacts != null && toggle.alivePlayer == null)
			{

				uis.SetActive(true);
				message.text = interacts.messages;
				canInteract = true;
			}else if(ammo != null && toggle.alivePlayer != null){
				uis.SetActive(true);
				canInteract = true;
				message.text = ammo.messages;
			}else if(cannon != null && toggle.alivePlayer != null && !cannon.inControl){
				uis.SetActive(true);
				canInteract = true;
				message.text = cannon.messages;
			}
			else
			{
				
				uis.SetActive(false);
				canInteract = false;
			}
		}else{
			
			uis.SetActive(false);
			canInteract = false;
		}
	}
}
