/*
 * Holds a prompt text, and SpawnPlayer calls TakeDamage on the AI attached to the same object.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {

	AI ais;

	public string messages;
	// Use this for initialization
	void Start () {
		ais = GetComponent<AI>();
	}

	public void SpawnPlayer(){
		ais.TakeDamage();
	}

}
