/*
 * Turns mouse motion into smoothed camera rotation: pitch on this transform and yaw on camHold.
 * Sensitivity is reread from PlayerPrefs every frame, so a change in the options applies at once.
 */
using UnityEngine;

public class SpectateCam : MonoBehaviour {
    public GameObject camHold;
    public Vector2 mouseLook;

    Vector2 smoothV;
    GameObject character;
    Recoil recoil;
    public float sensitivity = 5.0f;
    public float smoothing = 2.0f;
	void Start () {
		character = transform.parent.gameObject;
        sensitivity = PlayerPrefs.GetFloat("Sensitivity");
	}
	
	void Update () {
        sensitivity = PlayerPrefs.GetFloat("Sensitivity");
        Vector2 md = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));

        // With sensitivity 0.8 and smoothing 2, a raw move of 1 becomes 1.6, and the lerp by 1/2
        // takes smoothV from 0 to 0.8, then to 1.2 if the move repeats.
        md = Vector2.Scale(md, new Vector2(sensitivity * smoothing, sensitivity * smoothing));
        smoothV.x = Mathf.Lerp(smoothV.x, md.x, 1f / smoothing);
        smoothV.y = Mathf.Lerp(smoothV.y, md.y, 1f / smoothing);
        mouseLook += smoothV;

        // The clamp acts on the accumulated value, so pulling past a limit builds up no extra
        // pitch to unwind.
        if (mouseLook.y < -70.0f)
            mouseLook.y = -70.0f;
        if (mouseLook.y > 80.0f)
            mouseLook.y = 80.0f;

        transform.localRotation = Quaternion.AngleAxis(-mouseLook.y, Vector3.right);     
        camHold.transform.localRotation = Quaternion.AngleAxis(mouseLook.x, camHold.transform.up);
    }
}
