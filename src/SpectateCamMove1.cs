/*
 * Turns the object each frame by the horizontal axis value, in degrees.
 */
using UnityEngine;

public class SpectateCamMove1 : MonoBehaviour
{
    void Update()
    {
        float v = Input.GetAxis("Horizontal");
        transform.Rotate(0, v, 0);
    }
    
}
