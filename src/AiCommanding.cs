/*
 * Lets a team-tagged leader gather nearby AI within a 20-unit sphere and give them group orders.
 * CommandTroops works as a toggle. The first call scans the layer mask chosen by tag (Team1 scans
 * red, Team2 scans blue), stores the hits in hitColider and Units, and points each AI at this
 * object. The next call releases them. While troops are held, GoToPoint, LooseFollow, AIWander and
 * GuardMode walk the same hitColider array to order each AI. Update prunes Units of colliders
 * tagged Dead and copies the remaining count into numOfBots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AiCommanding : MonoBehaviour
{
    public bool isCommanding;
    /// <summary>
    /// Snapshot from the last gathering OverlapSphere; unlike Units, it is not pruned when units
    /// are tagged Dead.
    /// </summary>
    private Collider[] hitColider;
    public LayerMask blue;
    public LayerMask red;
    private LayerMask detectionLayer;
    public bool hasTroops;
    public bool guardMode;
    public bool isLooseFollow;
    public bool isAiWander;
    /// <summary>
    /// Live roster: filled from hitColider when troops are gathered and pruned every frame by
    /// CheckForDead.
    /// </summary>
    public List<Collider> Units = new List<Collider>();
    private float callDistance = 20;
    private float lineSpacing = 2;
    private float checkRate = 5;
    public bool isGoings;
    public Transform commandPosition;
    private float nextposition;
    private Vector3 tempPosition;
    public int numOfBots;
    private float nextCheck;
    private Weapon shoot;

    /// <summary>
    /// Counts colliders released across all release calls; the total is printed each time it grows.
    /// </summary>
    private int releasedCount;

    // Start is called before the first frame update
    void Start()
    {
        isGoings = false;
        shoot = FindObjectOfType<Weapon>();
    }

    public void FormALine()
    {
        // hitColider is only filled by CommandTroops, so this and the other orders read it only
        // while the group it gathered is held.
        if (hasTroops && hitColider.Length > 0)
        {
            foreach (Collider hitc in hitColider)
            {
                AI otherAI = hitc.GetComponent<AI>();
                if (otherAI != null)
                {
                    nextposition = transform.localPosition.x;
                }
            }
        }
    }

    public void GoToPoint()
    {
        if (hasTroops)
        {
            shoot = FindObjectOfType<Weapon>();
            RaycastHit hit;
            // Casts up to 400 units along the Weapon's shotPosition forward; only a hit sends the
            // move order, so aiming at nothing leaves the troops as they were.
            if (Physics.Raycast(shoot.shotPosition.position, shoot.shotPosition.forward, out hit,
                400))
            {
                print("raycast HIT");
                guardMode = true;
                isGoings = true;



                foreach (Collider hitc in hitColider)
                {
                    AI otherAI = hitc.GetComponent<AI>();
                    if (otherAI != null)
                    {
                        otherAI.positionOfPlayer = hit.point;
                        // Each AI gets the hit point plus its own randomx/randomz offset. For
                        // example, hit (10,0,5) with offsets (2,-1) gives (12,0,4), so the group
                        // spreads instead of stacking on one point.
                        otherAI.playerPosition = new Vector3(hit.point.x + otherAI.randomx, hit.point.y,
                            hit.point.z + otherAI.randomz);
                        otherAI.standPosition = otherAI.playerPosition;
                        otherAI.isGuarding = true;
                    }
                }

                // isGoings stays true for one second after the order, then StopGoing clears it.
                StartCoroutine(StopGoing());

            }
        }
    }
         

    IEnumerator StopGoing()
    {
        yield return new WaitForSeconds(1f);
        isGoings = false;
    }

    private void Update()
    {



        CheckForDead();
    }

    private void CheckForDead()
    {
       
        
        if (hasTroops)
        {
            // Iterates a ToArray copy, so removing from Units inside the loop does not break the
            // enumeration.
            foreach (Collider unit in Units.ToArray())
            {
                if (unit.CompareTag("Dead"))
                {
                    Units.Remove(unit);
                }
            }
        }

        // Runs whether or not troops are held, so after a release clears Units this reads 0.
        numOfBots = Units.Count;
    }

    public void LooseFollow()
    {
        if (hasTroops)
        {
            // Toggles rather than sets: the leader flag and each AI's looseFollow are both
            // inverted, so two calls restore the earlier state.
            isLooseFollow = !isLooseFollow;

            foreach (Collider hitc in hitColider)
            {
                AI otherAI = hitc.GetComponent<AI>();
                if (otherAI != null)
                {
                    otherAI.looseFollow = !otherAI.looseFollow;
                
                }
            }
        }
    }

    public void AIWander()
    {
        if (hasTroops)
        {
            isAiWander = !isAiWander;

            foreach (Collider hitc in hitColider)
            {
                AI otherAI = hitc.GetComponent<AI>();
                if (otherAI != null)
                {
                    otherAI.aiWander = !otherAI.aiWander;
                
                }
            }
        }
    }


    public void  GuardMode()
    {
        if (hasTroops)
        {
            // Same toggle pattern as LooseFollow: the leader's guardMode and each AI's isGuarding
            // flip together.
            guardMode = !guardMode;

        
            foreach (Collider hitc in hitColider)
            {
                AI otherAI = hitc.GetComponent<AI>();
                if (otherAI != null)
                {
                    otherAI.isGuarding = !otherAI.isGuarding;
                }
            }
        }
    }
    
    

    public void CommandTroops()
    {
        if (gameObject.CompareTag("Team1"))
        {
            detectionLayer = red;
        }
        else if (gameObject.CompareTag("Team2"))
        {

            detectionLayer = blue;

        }

        // hasTroops decides which way the toggle goes: gather when empty, release when holding.
        if (!hasTroops)
        {
            hitColider = Physics.OverlapSphere(transform.position, callDistance, detectionLayer);
            print(hitColider.Length);
            if (hitColider.Length > 0)
            {
                Units.Clear();   
                Units.AddRange(hitColider);
                hasTroops = true;


                foreach (Collider hitc in hitColider)
                {
                    AI otherAI = hitc.GetComponent<AI>();
                    if (otherAI != null)
                    {
                        // Each gathered AI stops guarding and gets this object as its Player
                        // before FollowPlayer is called.
                        otherAI.isGuarding = false;
                        otherAI.Player = gameObject;
                        otherAI.FollowPlayer();

                    }
                }
                
                
            }
            
            
        }
        else if (hitColider.Length > 0)
        {
            // Releasing resets every order flag, so the next gathering starts from defaults.
            isLooseFollow = false;
            hasTroops = false;
            
            guardMode = false;
            isAiWander = false;
            foreach (Collider hitc in hitColider)
            {
                Units.Clear();
                releasedCount++;
                print(releasedCount);
                AI otherAI = hitc.GetComponent<AI>();
                if (otherAI != null)
                {
                    otherAI.StopFollowPlayer();
                    
                    

                }
            }
            
           
            
            
        }
    }

   
        


   
}
