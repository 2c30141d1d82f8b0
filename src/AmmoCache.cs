/*
 * Plays a sound and resets the scene's AmmoCount reserves to their starting amounts.
 */
using UnityEngine;

public class AmmoCache : MonoBehaviour {
    public AmmoCount ammo;
    public string messages = "[F] To Refill Ammo";
    [SerializeField] private AudioSource aud;

	public void Refill()
    {
        aud.Play();
        // The counter is looked up at each refill.
        ammo = FindObjectOfType<AmmoCount>();
        ammo.explosiveRounds = 4;
        ammo.lowCal = 20;
        ammo.buckShot = 10;
    }
}
