using UnityEngine;

public class ControlCannon : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Raw and smoothed input both rotate, so full input turns two degrees per frame.
        float rawTurn = Input.GetAxisRaw("Horizontal");
        transform.Rotate(0, rawTurn, 0);
        float smoothTurn = Input.GetAxis("Horizontal");
        transform.Rotate(0, smoothTurn, 0);
    }
}
