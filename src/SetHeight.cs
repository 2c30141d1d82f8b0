/*
 * Every checkRate seconds a downward ray looks for a barricade and sets a target height one unit
 * above its surface, or 0.9 above this object once it is gone. Each frame Height moves from oldPos
 * toward that target and is written to the character's y.
 */
using UnityEngine;

// This script just checks to see if theres a baricade infront of the character and makes it go over the baricade
public class SetHeight : MonoBehaviour
{
    float nextCheck;
    float checkRate = 0.5f;
    float nHeight;
    public Transform rayPosition;
    public Transform characterPosition;
    public CapsuleCollider cap;

    public LayerMask baricade;


    float Height;

  
    float t;
    [SerializeField] float newPos;
    [SerializeField] float oldPos;
    [SerializeField] float ogPos;
    bool shouldLerp;


    /// <summary>
    /// Starts true so the restore branch only runs after a barricade has been hit.
    /// </summary>
    bool beenCalled = true;

    void Start()
    {

        checkRate = Random.Range(0.5f, 0.7f);
    }
    void Update()
    {
      
        // Mathf.Lerp clamps t at 1, so Height lands exactly on newPos and the interpolation stops
        // by itself.
        if(newPos == Height)
        {
            shouldLerp = false;
        }
        else
        {
            shouldLerp = true;
        }

        if(Time.time > nextCheck)
        {
            nextCheck = Time.time + checkRate;

            RaycastHit hit;

            if (Physics.Raycast(rayPosition.position, Vector3.down, out hit, 4f, baricade))
            {
                cap.center = new Vector3(0, characterPosition.localPosition.y, 0);
                newPos = hit.point.y + 1;
                // Height stays 0 until the first interpolation, so the character's current y is
                // the starting point then.
                if(Height != 0)
                {
                    oldPos = Height;
                }
                else
                {
                    oldPos = characterPosition.position.y;
                }
                t = 0;
                shouldLerp = true;
                beenCalled = false;
            }
            else
            {
                if (!beenCalled)
                {
                    beenCalled = true;
                    shouldLerp = true;
                    newPos = transform.position.y + 0.9f;
                    cap.center = new Vector3(0, 1, 0);
                    oldPos = Height;
                    t = 0;
                }
            } 
        }
        if (shouldLerp)
        {
            if(t != 0)
            {
                if (newPos != 0)
                {
                    Height = Mathf.Lerp(oldPos, newPos, t);
                }
            }

            // At 3 per second, t reaches 1 in about a third of a second.
            t += 3 * Time.deltaTime;

            characterPosition.position = new Vector3(characterPosition.position.x, Height, characterPosition.position.z);
        }
    }
}
