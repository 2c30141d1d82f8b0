/*
 * Flies a spectator rigidbody with the movement axes: Update reads input and builds a velocity,
 * and FixedUpdate applies it through MovePosition on each physics step. The scroll wheel moves the
 * body vertically, or, when canScroll is false at Start, zooms a child orthographic camera.
 */
using UnityEngine;

public class SpectateCamMove : MonoBehaviour
{
    public float slowSideways = 0.8f;
    public float speed = 10f;
    public float currentSpeed;
    public float currentStraffe;
    public float vertSpeed = 2000;
    public float speedy = 0.7f;
    private Rigidbody rb;
    private Vector3 velocitys;
    public bool canScroll = true;
    private Camera cam;
    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (!canScroll)
        {
            cam = gameObject.GetComponentInChildren<Camera>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        float z = Input.GetAxis("Vertical");
        float x = Input.GetAxis("Horizontal");
        // This uses last frame's speed, since sprint and crouch set it below; with z = 1, speed 10
        // and speedy 0.7 the forward velocity is 7 units per second, and x = 1 gives 10 × 0.8 ×
        // 0.7 = 5.6 sideways.
        Vector3 velForward = transform.forward * z * speed * speedy;
        Vector3 velRight = transform.right * x * speed * slowSideways * speedy;
        currentSpeed = z * speed;
        currentStraffe = x * speed * slowSideways;
        velocitys = velRight + velForward;

        if (Input.GetButton("Sprint"))
        {
            speed = 40;
        }
        else if (Input.GetButton("Crouch"))
        {
            speed = 3f;
        }
        else
        {
            speed = 10;
        }
        if (canScroll)
        {
            float scrollAxis = Input.GetAxis("Mouse ScrollWheel");
            transform.position = new Vector3(this.transform.position.x,
                    this.transform.position.y + scrollAxis * Time.deltaTime *
                    vertSpeed, this.transform.position.z);
        }
        else
        {
            float scrollAxis = Input.GetAxis("Mouse ScrollWheel");
            if (cam != null)
            {
                // Size follows the wheel only above 20; at or below 20 it snaps to 20.1, so the
                // floor sits just over 20.
                if (cam.orthographicSize > 20)
                {
                    cam.orthographicSize = cam.orthographicSize + scrollAxis * Time.deltaTime * vertSpeed;
                }
                else
                {
                    cam.orthographicSize = 20.1f;
                }
            }
        }

    }
    void FixedUpdate()
    {
        Moved();
    }
    private void Moved()
    {

        rb.MovePosition(rb.position + velocitys * Time.fixedDeltaTime);

    }
}
