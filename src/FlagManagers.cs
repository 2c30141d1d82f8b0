/*
 * Runs a capture point. Every three seconds it counts Teams1 colliders minus Teams2 colliders
 * within 20 units and adds the difference to a score clamped to ±50. The score's magnitude sets a
 * target flag height that the flag eases toward every frame. The score's sign sets ownership:
 * above 40 tags the object Red with the red material, below -40 tags it Blue, and anything else
 * White. AI entering the trigger while not in a line or formation are told to pick a new point.
 */
using UnityEngine;

public class FlagManagers : MonoBehaviour
{
    public LayerMask Teams1;

    public LayerMask Teams2;

    public Material blue;

    public Material red;

    public Material white;

    public MeshRenderer rend;

    public GameObject flag;

    int detectionRadius = 20;

    private Collider[] hitCollider1;
    private Collider[] hitCollider2;

    private int team1Players;
    
    private int team2Players;

    private int totalPlayers;

    private int flagState;

    private float checkRate = 3;

    private float capturepoints;

    private float nextCheck;

    float raiseDistance = .14f;
    
   Vector3 height;
   
    // Start is called before the first frame update
    void Start()
    {
        rend.enabled = true;
       
        
    }

    void CheckFlag()
    {
        // Eases toward height every frame, not just on the three-second check, so the flag moves
        // smoothly between checks.
        flag.transform.localPosition = Vector3.Slerp(flag.transform.localPosition, height, Time.deltaTime * 1f);
        if (Time.time > nextCheck)
        {
            nextCheck = Time.time + checkRate;
            hitCollider1 = Physics.OverlapSphere(transform.position, detectionRadius, Teams1);
            if (hitCollider1.Length > 0)
            {
                
                
                
                    team1Players = hitCollider1.Length;
                
                
            }
            else
            {
                team1Players = 0;
            }

            hitCollider2 = Physics.OverlapSphere(transform.position, detectionRadius, Teams2);
            if (hitCollider2.Length > 0)
            {
                
              
                
                    // Stored as a negative so the sum below is team1 count minus team2 count: 4
                    // versus 1 adds 3 per check.
                    team2Players = -hitCollider2.Length;
                
            }
            else
            {
                team2Players = 0;
            }

            

            totalPlayers = team2Players + team1Players;

            capturepoints = capturepoints + totalPlayers;

            if (capturepoints > 50)
            {
                capturepoints = 50;
            }
            else if (capturepoints < -50)
            {
                capturepoints = -50;
            }
            
            

            // Height uses the score's magnitude: 25 and -25 both give y = -0.3 + 0.014 * 25 =
            // 0.05.
            if (capturepoints <= 50 && capturepoints >= 0)
            {
               height = new Vector3(-8.8173f, -0.3f + .014f * capturepoints, -0.03571922f);
            }
            else if(capturepoints >= -50 && capturepoints <= 0)
            {
                height = new Vector3(-8.8173f, -0.3f + -.014f * capturepoints, -0.03571922f);
            }

            


           // The 40-point threshold leaves a neutral band: a score falling from 45 to 35 turns the
           // point White again.
           if (capturepoints > 40)
            {
                tag = "Red";
                rend.material = red;

            }

           

            else if (capturepoints < -40)
            {
                tag = "Blue";
                rend.material = blue;
            }

            else
            {
                tag = "White";
                rend.material = white;

            }
            
        }
    }



    private void OnTriggerEnter(Collider other)
    {
        AI otherAI = other.GetComponent<AI>();
        if (otherAI != null)
            {
                if(!otherAI.isInLine && !otherAI.isInFormation)
                    {
                        otherAI.pickNewPoint = true;
                    }
            }
        
    }

    // Update is called once per frame
    void Update()
    {
        CheckFlag();
        
    }
}
