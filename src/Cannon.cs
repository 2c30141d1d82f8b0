/*
 * Runs an auto-firing cannon crewed by AI that walk into its trigger. The first AI to enter an
 * empty cannon sets myTeam from its tag. Later same-team AI fill standPositions slots taken from
 * the openPositions index list, and crew later tagged Dead get their slots reopened. Each frame
 * the cannon picks a random enemy from the shared AIcount lists and turns toward it. It fires when
 * it has ammo, at least one slot is filled, its CannonControl child is not controlling it, and
 * enemies exist. Reload restores ammo after 20 seconds and then clears the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public Transform shotPosition;

    public GameObject cannonBall;

    public Transform targetPosition;

    public Transform cannon;

    public Transform wheel;

    public Transform[] standPositions;

    public ParticleSystem smoke;
    
    public LayerMask team1;
    public LayerMask team2;
    public LayerMask otherTeams;

    private Vector3 aimPosition;

    public string myTeam;

    public string otherTeam;

    [SerializeField] private GameObject target;

    private Collider[] hitcollider;
    private GameObject[] possibleTargets;
    private float nextCheck;
    float checkRate = 3;
    public float dist;

    private float detectionRadius = 600;

    private float velocity = 4000;

    public float angle;

    [SerializeField] private bool limitAngle;

    private AudioSource audios;

    public bool hasAmmo;

    private AIcount aiCount;

    [SerializeField] private float angleLimit = 70;
    
    
    

    [SerializeField] private float startAngle;

    private float length;

    private CannonControl can;

    [SerializeField] private List<AI> ais = new List<AI>();
    [SerializeField] private List<AI> deadAis = new List<AI>();
    /// <summary>
    /// Indices of free stand slots; the cannon counts as crewed whenever this list is shorter than
    /// standPositions.
    /// </summary>
    [SerializeField] private List<int> openPositions = new List<int>();
    [SerializeField] private List<int> deadBots = new List<int>();

    // Start is called before the first frame update
    void Start()
    {
        aiCount = FindObjectOfType<AIcount>();
        startAngle = transform.eulerAngles.y;

        // Expects a CannonControl in a child object; Update reads its isControlled flag every
        // frame.
        can = GetComponentInChildren<CannonControl>();

        checkRate = Random.Range(5, 12);

        audios = GetComponent<AudioSource>();
        int i = 0;
        // Marks every stand slot free: three stands give openPositions 0, 1, 2.
        foreach (Transform stand in standPositions)
        {
            
            openPositions.Add(i);
            i++;


        }
        
        // Unless hasAmmo is set in the inspector, the first shot waits for this Reload.
        StartCoroutine(Reload());
    }

    // Update is called once per frame
    void Update()
    {
        bool hasEnemies = false;
        if (myTeam == "Team1" && aiCount.team2List.Count > 0)
        {
            hasEnemies = true;
        }
        else if (myTeam == "Team2" && aiCount.team1List.Count > 0)
        {
            hasEnemies = true;
        }
        else
        {
            hasEnemies = false;
        }
        
       

        // A target that now carries this cannon's own team tag is replaced, as is a destroyed one.
        if (target == null || target.CompareTag(myTeam))
        {
           

            if (myTeam == "Team1" && aiCount.team2List.Count > 0)
            {
               
                int rand = Random.Range(0, aiCount.team2List.Count);
              target = aiCount.team2List[rand].gameObject;
              
            }
            else if (aiCount.team1List.Count > 0)
            {
               
                int rand = Random.Range(0, aiCount.team1List.Count);
                target = aiCount.team1List[rand].gameObject;
               
            }
        
        
        
            
        }
        
       

        if (target != null && openPositions.Count < standPositions.Length  && !can.isControlled && hasEnemies)
        {
            dist = Vector3.Distance(target.transform.position, shotPosition.position);
        
            // Elevation grows with range: a target 200 units away gives angle -9, which is added
            // to the barrel's pitch after LookAt.
            angle = -dist * .045f;
            
            
            

            Vector3 dir = (target.transform.position - transform.position).normalized;
            Quaternion lookRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
            

                
            
        

            cannon.LookAt(target.transform);
            // The base turns gradually toward the target on the horizontal plane, while the barrel
            // snaps to it through LookAt.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 1f);
            cannon.localRotation = Quaternion.Euler(cannon.eulerAngles.x + angle, 0, 90);

        }

        // Slot recycling runs only once nextCheck has passed; each shot pushes nextCheck forward
        // by checkRate.
        if (Time.time > nextCheck)
        {
            if (openPositions.Count < standPositions.Length)
            {
                if (ais.Count > 0)
                {
                    foreach (AI crew in ais)
                    {
                        if (crew.CompareTag("Dead"))
                        {
                            // The dead crew member's index in ais is added back as a free slot
                            // unless it is already listed.
                            if (!openPositions.Contains(ais.IndexOf(crew)))
                            {
                                openPositions.Add(ais.IndexOf(crew));
                            }
                        }
                    }
                }
            }
        }
        

        // Same conditions as aiming, except this needs ammo instead of a target.
        if (hasAmmo && openPositions.Count < standPositions.Length && !can.isControlled && hasEnemies)
        {
            audios.Play();
            nextCheck = Time.time + checkRate;
            smoke.Play();
            GameObject bullet = Instantiate(cannonBall, shotPosition.position, shotPosition.rotation);
            Bullet ball = bullet.GetComponent<Bullet>();
            ball.shotPositioning = shotPosition;
            ball.GO();
            hasAmmo = false;
            StartCoroutine(Reload());

        }
    }

    /// <summary>
    /// Fires once like the automatic shot but starts no Reload, so hasAmmo stays false until a
    /// running Reload ends.
    /// </summary>
    public void Shoot()
    {
        audios.Play();
        nextCheck = Time.time + checkRate;
        smoke.Play();
        GameObject bullet = Instantiate(cannonBall, shotPosition.position, shotPosition.rotation);
        Bullet ball = bullet.GetComponent<Bullet>();
        ball.shotPositioning = shotPosition;
        ball.GO();
        hasAmmo = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (openPositions.Count > 0)
        {


            // An uncrewed cannon adopts the team of whatever enters first; any tag other than
            // Team1 selects team1 as otherTeams.
            if (openPositions.Count == standPositions.Length)
            {
                myTeam = other.tag;
                if (myTeam == "Team1")
                {
                    otherTeams = team2;
                }
                else
                {
                    otherTeams = team1;
                }

                print(myTeam);
            }

            if (other.CompareTag(myTeam))
            {
                AI otherAI = other.GetComponent<AI>();
                if (otherAI != null)
                {
                    if (!otherAI.isOnCannon)
                    {
                        if (otherAI.canFormUp)
                        {
                            // Once ais has one entry per stand, a newcomer overwrites the entry at
                            // the freed slot index instead of growing the list.
                            if(ais.Count == standPositions.Length)
                            {
                                ais[openPositions[0]] = otherAI;
                            }
                            else
                            {
                                ais.Add(otherAI);
                            }
                            int takenPosition = openPositions[0];
                            otherAI.standPosition = standPositions[takenPosition].position;
                            otherAI.GetInPosition();
                            otherAI.isOnCannon = true;
                            // Remove takes a value; slot indices appear at most once in the list,
                            // so this drops the first entry.
                            openPositions.Remove(openPositions[0]);
                        }
                        

                    }
                }
            }
            
        }
    }

    IEnumerator Reload()
    {
        
        yield return new WaitForSeconds(20);
        hasAmmo = true;
        // Integer Random.Range(2, 4) waits 2 or 3 seconds, then clears the target so a fresh one
        // is picked.
        yield return new WaitForSeconds(Random.Range(2, 4));
        target = null;

    }
}
