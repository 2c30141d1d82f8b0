/*
 * StartRecoil pushes MouseLook's view angles up by vertRecoil and sideways by horRecoil, and kicks
 * the weapon object. Update then eases the pitch back by centerSpeed per second for as long as
 * recentRot stays positive.
 */
using UnityEngine;

public class Recoil : MonoBehaviour {

	public float centerSpeed = 4f;
	
	public float vertRecoil = 4f;
	public float horRecoil = -1f;
	
	public float weaponKick = -0.2f;
	public float weaponCenter = 4f;
	
	public GameObject kick;
	
	float weaponReturn = -0f;
	float recentPos = 0;
	float recentRot = 0;
	float recentPosX;
	
	MouseLook mouse;
	
	void Start () {
		mouse = FindObjectOfType<MouseLook>();
	}


	public void StartRecoil(){
		mouse.mouseLook.y = mouse.mouseLook.y + vertRecoil;
		mouse.mouseLook.x = mouse.mouseLook.x + horRecoil;
		recentRot = vertRecoil;
		Kick();
	}
	// Update is called once per frame
	void Update () {
		ReturnToCenter ();
	}
	void ReturnToCenter(){
		// With the defaults vertRecoil 4 and centerSpeed 4, the pitch recovers in about one
		// second. Horizontal drift runs opposite to the sign of horRecoil at a tenth of
		// centerSpeed, so horRecoil -1 gives +0.4 degrees per second.
		if(recentRot > 0)
		{
			recentRot = recentRot - centerSpeed * Time.deltaTime;
			mouse.mouseLook.y = mouse.mouseLook.y - centerSpeed * Time.deltaTime;

			if(horRecoil > 0){
				mouse.mouseLook.x = mouse.mouseLook.x - centerSpeed * 0.1f * Time.deltaTime;
			}else{
				mouse.mouseLook.x = mouse.mouseLook.x - centerSpeed * -0.1f * Time.deltaTime;
			}
		}


		// The weapon returns toward zero at weaponCenter per second, from a kick of either sign.
		if(recentPos != 0)
		{
			recentPos = Mathf.MoveTowards(recentPos, 0f, weaponCenter * Time.deltaTime);
			kick.transform.localPosition = new Vector3(recentPos,0f,0f);
		}
	}
	/// <summary>
	/// Offsets the weapon on x by weaponKick. With -0.2 and weaponCenter 4, it returns to 0 in 0.05
	/// s.
	/// </summary>
	void Kick(){
		recentPos = weaponKick;
		kick.transform.localPosition = new Vector3(weaponKick,0f,0f);
	}
}
