using UnityEngine;
using System.Collections;


/// <summary>
/// Pooled projectile: it deactivates itself on any non-bullet hit or ten seconds after GO, so one
/// instance can be fired again.
/// </summary>
public class Bullet : MonoBehaviour {

	[SerializeField]
	float bulletVelocity = 50f;

	public Transform shotPositioning;
	public Rigidbody rb;
	public GameObject blood;
	public GameObject dust;

	[SerializeField]
	bool isExplosive;
	[SerializeField]
	bool canKillPlayer;

	MeshRenderer mesh;
	
	public LayerMask hitLayer;
	public LayerMask hitLayers;
	Collider[] hitCollider;
	[SerializeField] float explosionRadius = 5f;

	public AudioSource impact;

	public float spread = 20f;

	SphereCollider col;

	bool hitPlayer;
	
	



	void OnEnable () {
		mesh = gameObject.GetComponent<MeshRenderer> ();
		StartCoroutine (Waiting());
		col = GetComponent<SphereCollider>();
		col.enabled = true;
		hitPlayer = false;
	}
	/// <summary>
	/// Fires the bullet; shotPositioning and rb must be assigned, and the random term adds up to
	/// spread units of force in any direction.
	/// </summary>
	public void GO(){
		rb.AddForce (shotPositioning.forward * bulletVelocity +Random.insideUnitSphere * spread); 
		StartCoroutine (EndBullet());
	}
  

	/// <summary>
	/// The mesh shows one hundredth of a second after the bullet is enabled, which keeps it from
	/// appearing at a stale spot on the first frame.
	/// </summary>
	IEnumerator Waiting(){
		yield return new WaitForSeconds (0.01f);
		mesh.enabled = true;
	}
	IEnumerator EndBullet(){
		yield return new WaitForSeconds (10f);
		gameObject.SetActive (false);
	}
	/// <summary>
	/// Bullet-on-bullet contacts are ignored entirely, so two bullets never consume each other.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if (!collision.collider.CompareTag("Bullet")) 
		{
			if(!isExplosive){
				AI soldier = collision.collider.GetComponent<AI>();
				if(soldier != null){
					// Only bullets that cannot kill the player add to the kill count, so enemy
					// fire never credits the player.
					if(!canKillPlayer){
						PlayerPrefs.SetInt ("Kills", PlayerPrefs.GetInt("Kills") + 1);
					}
					Instantiate(blood, transform.position, Quaternion.identity);
					soldier.TakeDamage();
				}else{
					Instantiate(dust, transform.position, Quaternion.identity);
				}
			}else{
				// Explosions hit everything within explosionRadius on either layer mask, not just
				// the collider struck.
				hitCollider = Physics.OverlapSphere(transform.position, explosionRadius, hitLayer | hitLayers);

				if(hitCollider.Length > 0){
					foreach(var other in hitCollider){
						print(other.name);
						AI soldier = other.GetComponent<AI>();
						PlayerTakeDamage ptd = other.GetComponent<PlayerTakeDamage>();
						if(soldier != null){
							if(!canKillPlayer){
								PlayerPrefs.SetInt ("Kills", PlayerPrefs.GetInt("Kills") + 1);
							}
							soldier.TakeDamage();
						}else if(ptd != null && !hitPlayer){
							hitPlayer = true;
							ptd.PlayerHit();
						}

					}
				}
				impact.Play();
				Instantiate(dust, transform.position, Quaternion.identity);
			}
			// Collider and mesh are switched off before deactivation so a reused bullet starts
			// hidden until OnEnable turns the collider back on and Waiting re-enables the mesh.
			col.enabled = false;
			mesh.enabled = false;
			gameObject.SetActive(false);
		}
	}

}
