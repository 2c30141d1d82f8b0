/*
 * Moves this object between an idle and an aimed local position and, for weapons with zoom,
 * narrows both cameras' field of view, easing each change over about a tenth of a second. IsAiming
 * flips the mode and restarts the shared time value, then Update blends from the old pose toward
 * the new one against the baseline fields of view read in Start.
 */
using UnityEngine;

public class Aim : MonoBehaviour
{
    private float aimX;
    private float aimY;
    private float idleX;
    private float idleY;
    float lerpX;
    float lerpY;
    Vector3 idlePos = new Vector3(0,-0.03f,0);
    Vector3 aimPos = new Vector3(-0.258f, 0.082f,0);
    public bool isAiming;
    bool hasAimed;
    /// <summary>
    /// Blend factor for the current transition: reset to 0 by IsAiming and raised by 10 per second.
    /// Mathf.Lerp clamps it, so values past 1 hold the end pose; at 60 fps it gains about 0.167 per
    /// frame and arrives in 6 frames.
    /// </summary>
    float time;
    public Camera cam;
    public Camera cam2;
    float view;
    float view2;
    float lerpZoom;
	float newZoom;
	float oldZoom;
	float lerpZooms;
    Weapon wep;

	// Use this for initialization
	void Start()
	{
        idleX = idlePos.x;
        idleY = idlePos.y;
        aimX = aimPos.x;
        aimY = aimPos.y;
        view = cam.fieldOfView;
        view2 = cam2.fieldOfView;
	}

	// Update is called once per frame
	void Update()
	{
        
        if (isAiming)
        {
            lerpX = Mathf.Lerp(idleX, aimX,time);
            lerpY = Mathf.Lerp(idleY, aimY, time);
			time += 10 * Time.deltaTime;
			transform.localPosition = new Vector3(lerpX, lerpY, 0);
            wep = FindObjectOfType<Weapon>();
            if (wep.hasZoom)
			{
                lerpZoom = Mathf.Lerp(view, view - wep.zoomAmount, time);
				lerpZooms = Mathf.Lerp(view2, view2 - wep.zoomAmount, time);
				cam.fieldOfView = lerpZoom;
				cam2.fieldOfView = lerpZooms;
			}
			else
			{
				cam2.fieldOfView = view2;
				cam.fieldOfView = view;
			}
        }
		else if (!isAiming && hasAimed)
		{
            lerpX = Mathf.Lerp(aimX, idleX, time);
            lerpY = Mathf.Lerp(aimY, idleY, time);
            lerpZoom = Mathf.Lerp( view - wep.zoomAmount,view, time);
			lerpZooms = Mathf.Lerp(view2 - wep.zoomAmount, view2, time);

            // Field of view is written only until the main camera is back at its baseline.
            if (cam.fieldOfView != view)
			{

				cam.fieldOfView = lerpZoom;
				cam2.fieldOfView = lerpZooms;
			}
			time += 10 * Time.deltaTime;
            transform.localPosition = new Vector3(lerpX, lerpY, 0);
        }
    }

    public void IsAiming()
    {
        hasAimed = true;
        isAiming = !isAiming;
        time = 0;
    }
}
