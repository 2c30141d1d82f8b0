using UnityEngine;

/// <summary>
/// Mirrors CannonControl.isControlled every frame so Interact can hide the prompt while the cannon
/// is already in use.
/// </summary>
public class CannonInteract : MonoBehaviour {

	CannonControl can;

	public bool inControl;
	// Use this for initialization
	void Start () {
		can = GetComponent<CannonControl>();
	}
	


	// Update is called once per frame
	void Update () {
		if(!can.isControlled)
		{
			inControl = false;
		}else{
			inControl = true;
		}
	}
	public string messages = "[F] To Control Cannon";

	/// <summary>
	/// Ignored while the cannon is already controlled, so PlayerControl is never entered twice.
	/// </summary>
	public void ControlCannon(){
		if(!can.isControlled){
			can.PlayerControl();
		}
	}
}
