/*
 * Runs one soldier or mounted unit on a NavMeshAgent. Each frame, Update calls a throttled scan
 * that looks for enemy colliders in four radius bands, picks a target, and sets the agent's
 * destination and stopping distance. The scan then hands off to CanIShoot, which starts either the
 * shooting cycle (Fire, then Attack, then Reloading, gated by isFireing and hasAmmo) or the melee
 * cycle (Melee, then MeleeAttack, then MeleeCoolDown, gated by canMelee). With no enemy within 50
 * units, the soldier heads to a jittered point near a cap from caps, or follows Player through
 * GoToPlayer. Outside callers switch modes with FollowPlayer, March and GetInFormation, and
 * TakeDamage removes the soldier from its team and leaves a ragdoll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public class AI : MonoBehaviour
{ 
public bool isHorse;

    public GameObject rider;
    public GameObject playerRider;
    public int lastWayPoint;
    public int startwaypoint;
    /// <summary>
    /// Set in Start to the other team's tag. CanIShoot only fires at or strikes a target carrying
    /// this tag, so a waypoint or a dead target is never attacked.
    /// </summary>
    string opositeTag;
    public string myTag; 
    BoxCollider box;
    /// <summary>
    /// Candidate waypoints. Start and PickNewWayPoint index this list at random, so it must be
    /// non-empty for any soldier that is not in a group.
    /// </summary>
    public List<GameObject> caps = new List<GameObject>();
    public bool isOnCannon;
    /// <summary>
    /// "Red" for Team1 and "Blue" for Team2. PickNewWayPoint treats a cap carrying this tag as
    /// already held and moves on to another.
    /// </summary>
    string myFlagTag;
    /// <summary>
    /// Times at which the reload and accuracy boosts expire. BuffCooldown gives each boost a 15
    /// second lifetime, renewed by ReduceReload and DecreaseAccuracy.
    /// </summary>
    float nextReloadBuff;
    float nextAccuracyBuff;
    float BuffCooldown = 15f;
    public bool hasAmmo = true;
    public bool canShoot = true;
    /// <summary>
    /// Radii of the four target bands are 7, 15, 40 and 50 (minMeleeRange, meleeRange,
    /// detectionRadius, maxRange). attackRange 45 is the firing distance checked in CanIShoot.
    /// </summary>
    float minMeleeRange = 7;
    float meleeRange = 15;
    float detectionRadius = 40;
    float maxRange = 50f;
    float attackRange = 45f;
    float playerCheckRate = 0.5f;
    bool canMelee = true;
    /// <summary>
    /// Counts down once per shot while isInLine. At zero, Attack sets meleeCharge, and MeleeCharge
    /// restores the count to 4 after 25 seconds.
    /// </summary>
    public int shotsToCharge = 4;
    /// <summary>
    /// CanIShoot starts melee within this distance. A stationary soldier whose target is farther
    /// than this also loses its band, so the next scan may re-pick any band.
    /// </summary>
    float meleeAttackRange = 5f;
    /// <summary>
    /// Half-width of the random offset added to each axis of a shot's direction, so a larger value
    /// means a wider spread. BuffAccuracy sets it to 0.7 as soon as Time.time passes the initial
    /// nextAccuracyBuff of 0, and each Attack lowers it by increaseAccuracy.
    /// </summary>
    float accuracy = 1f;
    public bool isInLine = false;
    public bool isInFormation = false;
    public Transform endFormationPosition;
    bool faceTarget = false;
    bool isFireing = false;
    bool isDead = false;
    public bool isFollowingPlayer = false;
    float distance = 0;
    public bool pickNewPoint = false;
    public int currentWayPoint;
    public int whatWaypoint;
    public GameObject wayPoint;
    public ParticleSystem aiSmoke, aiFlash;
    public Transform shotPositions;
    public AudioSource shotSound;
    public Animator aiAnim, walkAnim;
    NavMeshAgent agent;
    CapsuleCollider capsule;
    public AudioClip[] shoot;
    AudioClip shootClip;
    /// <summary>
    /// waypointPos is the jittered point near the current cap. wayPointPosition is where the idle
    /// scan actually sends the agent. The scan copies waypointPos into it unless isInLine, in which
    /// case March's value is kept.
    /// </summary>
    Vector3 waypointPos;
    Vector3 wayPointPosition;
    float nextWander;
    float wanderRate;
    [SerializeField] bool shouldAnimate = true;
    GameObject[] possibleWaypoints;
    /// <summary>
    /// A per-soldier interval of 0.8 to 1.2 seconds, chosen in Start, so that soldiers do not all
    /// scan on the same frame.
    /// </summary>
    float checkRate;
    float nextCheck;
    int pickTries;
    public bool canFormUp = true;
    /// <summary>
    /// Layer mask of the opposite team, taken from Teams1 or Teams2 in Start. Every OverlapSphere
    /// in the scan is limited to this mask.
    /// </summary>
    LayerMask detectionLayer;
    public LayerMask Teams2;
    public LayerMask Teams1;
    float distances;
    Collider[] hitColliders;
    public Vector3 playerPosition;
    public Vector3 positionOfPlayer;
    public Vector3 standPosition;
    public GameObject targets;
    public GameObject Player;
    bool beenCalled = false;
    int targetBand;
    float nextPlayerCheck;
    public bool aiMelee = false;
    public GameObject[] ragDoll;
    public TeamOne team1;
    public TeamTwo team2;
    public bool looseFollow = false;
    public bool aiWander = false;
    /// <summary>
    /// The follow offset rolled once by GoToPlayer. It is copied back into randomx and randomz each
    /// frame unless aiWander is set, which undoes Wander's wider offsets.
    /// </summary>
    float oldX,oldZ;
    /// <summary>
    /// Added to the 40 unit stopping distance. The line-of-sight probe lowers it by 2 while in
    /// combat without a clear hit on a soldier, so the stop shrinks 40, 38, 36 and the soldier
    /// walks closer. It returns to 0 on a soldier hit or when no enemy is near.
    /// </summary>
    public float reduceStop;
    /// <summary>
    /// Seconds taken off the 14 second reload. BuffReload clears it once nextReloadBuff passes.
    /// </summary>
    public float reduceReload;
    /// <summary>
    /// Subtracted from accuracy on every shot. BuffAccuracy clears it when the accuracy boost
    /// expires.
    /// </summary>
    public float increaseAccuracy;
    bool inCombat;
    public bool inMelee;
    public bool meleeCharge;
    Vector3 oldPosition;
    float oldDistance; 
    bool isReloading;
    public float randomx;
    float dist;
     public float randomz;
     public bool isGuarding = false;
    /// <summary>
    /// Counts scans between line-of-sight probes. The probe runs when the count reaches 10 and the
    /// soldier is out of formation, which is about every eleventh scan.
    /// </summary>
    int scanCount;
    public AIcount aiCount;
    LODGroup lod;
    [SerializeField] MeshRenderer lod1;
    [SerializeField] MeshRenderer lod2;
    [SerializeField] bool fixedSpeed;
    [SerializeField] bool isMounted;
    [SerializeField] GameObject waist;
    [SerializeField] bool coliderMelee;

    /// <summary>
    /// Group members follow groupLeader instead of caps. Mounted members also read the CavLeader
    /// component from it, which TakeDamage uses.
    /// </summary>
    public bool inGroup;
    public GameObject groupLeader;
    CavLeader leader;
    [SerializeField] AudioSource walkSound;

    void Start ()
    {
        // The soldier's tag picks its side. Any tag other than Team1 or Team2 leaves opositeTag,
        // myFlagTag and detectionLayer unset.
        if (gameObject.CompareTag("Team1"))
        {
            myFlagTag = "Red";
            opositeTag = "Team2";
            detectionLayer = Teams2;
        }else if (gameObject.CompareTag("Team2"))
        {
            myFlagTag = "Blue";
            opositeTag = "Team1";
            detectionLayer = Teams1;
        }

        myTag = transform.tag;
        if (!inGroup)
        {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to
        // caps.Count - 1.
        startwaypoint = UnityEngine.Random.Range(0 , caps.Count);
            currentWayPoint = startwaypoint;
            wayPoint = caps[currentWayPoint];
        }
        else
        {
            // A grouped unit uses its leader as both Player and waypoint, so idle movement and
            // following both aim at the leader.
            Player = groupLeader;
            wayPoint = Player;
        }
        agent = GetComponent<NavMeshAgent>();
        capsule = GetComponent<CapsuleCollider>();
        
        checkRate = UnityEngine.Random.Range(0.8f, 1.2f);
        wanderRate = UnityEngine.Random.Range(12f, 15f);
        if (isMounted)
        {
            // A mounted unit needs groupLeader to carry a CavLeader, and the scan toggles this
            // BoxCollider.
            box = GetComponent<BoxCollider>();
            leader = groupLeader.GetComponent<CavLeader>();
        }
        agent.enabled = true;
        targets = wayPoint;
      
        wayPointPosition = wayPoint.transform.position;
        // The destination is the cap jittered by up to 20 units on x and z and dropped 2 on y. For
        // example, a cap at (100, 5, 200) gives x between 80 and 120, y of 3, and z between 180
        // and 220.
        waypointPos = new Vector3(wayPoint.transform.position.x + UnityEngine.Random.Range(-20f, 20f),
                                   wayPoint.transform.position.y - 2f, 
                                   wayPoint.transform.position.z + UnityEngine.Random.Range(-20f, 20f));

        agent.SetDestination(waypointPos);


        oldPosition = transform.position;
        if (inGroup)
        {
            // Grouped units start in follow mode, so Update drives them through GoToPlayer from
            // the first frame.
            FollowPlayer();
        }
       
    }
   


    void CheckIfPlayerInRange()
    {
        // Runs at most once per checkRate seconds and never after death. All targeting and
        // movement tuning happen here.
        if (Time.time > nextCheck && !isDead)
        {
           
            Camera thecamera = Camera.main;

            nextCheck = Time.time + checkRate;
            if (isMounted)
            {
                // A mounted unit's box collider is on only while it has a target.
                if (targets == null)
                {
                    box.enabled = false;
                }
                else
                {
                    box.enabled = true;
                }
            }

            // Animation culling uses a threshold of 250 minus the camera's field of view. With a
            // FOV of 60, animators run within 190 units, and a wider FOV shrinks that radius.
            // Camera.main must exist.
            if (Vector3.Distance(thecamera.transform.position, transform.position) < 250 - thecamera.fieldOfView)
            {
                shouldAnimate = true;
            }
            else
            {
                shouldAnimate = false;
            }
            if (shouldAnimate)
            {
                aiAnim.enabled = true;
                walkAnim.enabled = true;
            }
            else
            {
                aiAnim.enabled = false;
                walkAnim.enabled = false;
            }

            // Units that melee by collider keep aiAnim running even when culled.
            if (coliderMelee)
            {
                aiAnim.enabled = true;
            }
            if (!isMounted)
            {

                if (!isInFormation)
                {
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
                    // Outside a charge, a foot soldier stops at 40 plus reduceStop so it halts at
                    // shooting distance. During a meleeCharge it closes to 2 units at speed 3.5.
                    if (!meleeCharge)
                    {
                        agent.stoppingDistance = 40f + reduceStop;

                    }
                    else
                    {
                        agent.speed = 3.5f;
                        agent.stoppingDistance = 2f;
                    }
                    if (!isInLine && !meleeCharge)
                    {
                        agent.speed = 3.5f;
                    }
                }
                else
                {
                    if (!isFollowingPlayer)
                    {
                        agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    }
                   
                }

                if (isFollowingPlayer)
                {
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
                }

                if (isFollowingPlayer)
                {
                    agent.speed = 4f;
                }
                // When the target is the waypoint, the stop is 0 so the soldier walks all the way
                // in.
                if (targets == wayPoint)
                {
                    agent.stoppingDistance = 0f;
                }
                if (pickNewPoint)
                {
                    PickNewWayPoint();
                
                }else if (scanCount >= 10 && !isInFormation)
                { scanCount = 0;
                    // The line-of-sight probe aims from shotPositions toward the target, raised 1
                    // unit, up to 500 units. Hitting any AI resets reduceStop. Hitting anything
                    // else while inCombat shortens the stop by 2.
                    Vector3 direction = targets.transform.position - shotPositions.position;
                    Vector3 directions = new Vector3(direction.x, direction.y + 1, direction.z);
                    if (myTag == "Team2")
                    {
                        Debug.DrawRay(shotPositions.position, directions, Color.red, 0.5f);
                    }
                    RaycastHit hit;
                    if (Physics.Raycast(shotPositions.position, directions, out hit, 500))
                    {
                       
                        AI soldier = hit.transform.GetComponent<AI>();
                        if (soldier != null)
                        {
                            reduceStop = 0f;
                            print("HIT " + soldier);

                        }else
                        {
                            if (inCombat)
                            {
                                reduceStop = reduceStop - 2;
                             

                                if (myTag == "Team2")
                                {
                                    print(soldier);
                                    print(hit.transform.name);
                                }
                            }
                        }
                     }

                }else
                {
                    scanCount++;
                   
                }
                // Leaving combat always clears melee, so inMelee can only remain set while
                // inCombat.
                if (!inCombat)
                {
                    inMelee = false;
                }
                if (inMelee)
                {
                    if (!isFollowingPlayer)
                    {
                        agent.stoppingDistance = 2f;
                    }
                }
            }

            // For a group member, beyond 70 units from the leader avoidance is dropped so it can
            // catch up. Beyond 50 units looseFollow is cleared so GoToPlayer pulls it back
            // tightly. Within 50 units it follows loosely and may chase enemies.
            if (inGroup && Vector3.Distance(Player.transform.position, transform.position) > 70)
            {
                agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }
            else if (inGroup)
            {
                agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
            }
            if (inGroup && Vector3.Distance(Player.transform.position, transform.position) > 50)
            {
                looseFollow = false;
            }
            else if (inGroup)
            {
                looseFollow = true;
            }
            // Something outside this class may tag the soldier "Dead". It is then killed properly
            // on its next scan, which ends there.
            if (gameObject.CompareTag("Dead"))
            {
                TakeDamage();
                return;
            }
            // targetBand is the band of the current target: 1 is within 7, 2 within 15, 3
            // within 40, 4 within 50, and 0 means none. A dead target or a waypoint target clears
            // it so any band may re-pick.
            if (targets.CompareTag("Dead") || targets == wayPoint)
            {
                targetBand = 0;
            }
            // Band 1 is any enemy within 7 units. It replaces a target from a farther band or no
            // band, but not another band 1 target. For example, a soldier holding a band 3 target
            // switches to an enemy that steps within 7, then keeps that enemy while other enemies
            // also stand within 7. Among candidates one collider is picked at random.
            hitColliders = Physics.OverlapSphere(transform.position, minMeleeRange, detectionLayer);
            if (hitColliders.Length > 0)
            {
                if (targetBand > 1 || targetBand == 0)
                {
                    targetBand = 1;
                    int randomInt = UnityEngine.Random.Range(0, hitColliders.Length);
                    inMelee = true;
                    inCombat = true;
                    if (aiAnim != null)
                    {
                        aiAnim.SetBool("inCombat", true);
                    }
                    targets = hitColliders[randomInt].gameObject;
                    // Out of formation, the soldier walks to the target. Otherwise it moves only
                    // when following loosely, or holds playerPosition when guarding.
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }


                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else
                    {
                        if (isGuarding)
                        {
                            agent.stoppingDistance = 0;
                            standPosition = playerPosition;
                            agent.SetDestination(standPosition);
                        }

                    }


                    // Returning here keeps the wider bands below from overriding the choice and
                    // skips CanIShoot for this scan.
                    return;
                }
            }

            // Band 2 works the same way at 15 units and also marks melee, so CanIShoot takes the
            // melee path for targets between 7 and 15 units.
            hitColliders = Physics.OverlapSphere(transform.position, meleeRange, detectionLayer);
            if (hitColliders.Length > 0)
            {
                if (targetBand > 2 || targetBand == 0)
                {
                    targetBand = 2;
                    int randomInt = UnityEngine.Random.Range(0, hitColliders.Length);
                    inMelee = true;
                    inCombat = true;
                    if (aiAnim != null)
                    {
                        aiAnim.SetBool("inCombat", true);
                    }
                    targets = hitColliders[randomInt].gameObject;
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }


                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else
                    {
                        if (isGuarding)
                        {
                            agent.stoppingDistance = 0;
                            standPosition = playerPosition;
                            agent.SetDestination(standPosition);
                        }

                    }


                    return;
                }
            }
            // Band 3 covers 40 units and clears inMelee, so a target here is shot rather than
            // struck.
            hitColliders = Physics.OverlapSphere(transform.position, detectionRadius, detectionLayer);
            if (hitColliders.Length > 0)
            {

                if (targetBand > 3 || targetBand == 0)
                {
                    targetBand = 3;
                    int randomInt = UnityEngine.Random.Range(0, hitColliders.Length);
                    inMelee = false;
                    inCombat = true;
                    if (aiAnim != null)
                    {
                        aiAnim.SetBool("inCombat", true);
                    }
                    targets = hitColliders[randomInt].gameObject;
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }


                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else
                    {
                        if (isGuarding)
                        {
                            agent.stoppingDistance = 0;
                            standPosition = playerPosition;
                            agent.SetDestination(standPosition);
                        }

                    }

                    return;
                }
            }


            // Band 4 first clears the band of a target that has moved beyond 50 units. Unlike the
            // inner bands, it re-picks only when the target is dead, is the waypoint, or has no
            // band, and it leaves inCombat as it was.
            hitColliders = Physics.OverlapSphere(transform.position, maxRange, detectionLayer);
            if (targets != null)
            {
                dist = Vector3.Distance(targets.transform.position, transform.position);
                if(dist > maxRange)
                {
                    targetBand = 0;
                }
            }
            if (hitColliders.Length > 0)
            {

                if (targets.CompareTag("Dead") || targets == wayPoint || targetBand == 0)
                {
                    targetBand = 4;
                    int randomInt = UnityEngine.Random.Range(0, hitColliders.Length);
                    if (aiAnim != null)
                    {
                        aiAnim.SetBool("inCombat", true);
                    }
                    targets = hitColliders[randomInt].gameObject;
                    inMelee = false;
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }


                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else
                    {
                        if (isGuarding)
                        {
                            agent.stoppingDistance = 0;
                            standPosition = playerPosition;
                            agent.SetDestination(standPosition);
                        }

                    }

                    return;
                }
            }
            else
            {
                // No enemy within 50 units: combat state resets and the soldier falls back to its
                // waypoint.
                reduceStop = 0f;
                if (aiAnim != null)
                {
                    aiAnim.SetBool("inCombat", false);
                }
                inCombat = false;
                inMelee = false;
                targets = wayPoint;
                if (!isInFormation)
                {
                    // A marching line keeps the wayPointPosition set by March. Otherwise the
                    // jittered waypointPos is used.
                    if((!isInLine)  && (wayPoint != null))
                    {
                     
                        wayPointPosition = waypointPos;
                    }
                    standPosition = wayPointPosition;
                    agent.SetDestination(standPosition);
                }
                // With no enemy near, a loose follower returns to its offset spot by the player
                // with a stop of 0.
                if(isFollowingPlayer)
                {
                    if (looseFollow)
                    {
                        agent.stoppingDistance = 0f;
                        standPosition = playerPosition;
                        agent.SetDestination(standPosition);
                    }
                   
                }
            }
            if (inMelee || meleeCharge)
            {
                if (aiAnim != null)
                {
                    aiAnim.SetBool("inMeleeCombat", true);
                }
            }
            else
            {
                if (aiAnim != null)
                {
                    aiAnim.SetBool("inMeleeCombat", false);
                }
            }
            // Reached only when no band switched target in this scan, since every switch returns
            // early.
            CanIShoot();
        }
    }
    public void FollowPlayer()
    {
        // StopMarching runs first, so a soldier pulled out of a marching line gets its normal
        // speed and waypoint back.
        StopMarching();
        isInFormation = true;
        isFollowingPlayer = true;

    }
    public void StopFollowPlayer()
    {
        // Clearing beenCalled makes the next follow roll a fresh offset around the player.
        beenCalled = false;
        isInFormation = false;
        isFollowingPlayer = false;
        aiWander = false;
        looseFollow = false;
        isGuarding = false;

    }

    void GoToPlayer()
    {
        // A loose follower facing an enemy, on foot and not in melee, keeps a 40 unit stop to
        // shoot. Every other follow case closes to 0.
        if (looseFollow)
        {
            if (targets.CompareTag("Team1") || targets.CompareTag("Team2"))
            {
                if (!inMelee)
                {
                    if (!isMounted)
                    {
                        agent.stoppingDistance = 40f;
                    }
                }
            }
            else
            {
                agent.stoppingDistance = 0f;
            }

        }
        else
        {
            agent.stoppingDistance = 0f;
        }
        // Rolled once per follow. The integer Range gives -10 to 9 on each axis, so an offset of
        // (3, -7) places the soldier at the player's x + 3 and z - 7.
        if (!beenCalled)
        {
            randomx = UnityEngine.Random.Range(-10, 10);
            randomz = UnityEngine.Random.Range(-10, 10);
            oldX = randomx;
            oldZ = randomz;
            positionOfPlayer = Player.transform.position;
            beenCalled = true;
        }
        if (!aiWander)
        {
            randomx = oldX;
            randomz = oldZ;
        }
        // The player's position is sampled every 0.5 seconds, not every frame.
        if (Time.time >= nextPlayerCheck)
        {

            nextPlayerCheck = Time.time + playerCheckRate;
            // A guarding soldier freezes playerPosition, so it holds its spot while the player
            // moves on.
            if (!isGuarding)
            {
                positionOfPlayer = Player.transform.position;
                playerPosition = new Vector3(Player.transform.position.x + randomx, Player.transform.position.y, Player.transform.position.z + randomz);

            }

            if (!looseFollow)
            {
                // Tight follow sets the destination before standPosition is updated, so the agent
                // heads for the spot computed at the previous check, half a second behind the
                // player.
                agent.SetDestination(standPosition);
                if (!isGuarding)
                {
                    playerPosition = new Vector3(Player.transform.position.x + randomx, Player.transform.position.y, Player.transform.position.z + randomz);
                    standPosition = playerPosition;
                }
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        AI soldier = other.GetComponent<AI>();
        if(soldier != null)
        {
            // Only collider-melee units react to contact: touching a soldier with a different
            // myTag starts a melee at once, without CanIShoot's range check.
            if (coliderMelee)
            {
                if(myTag != soldier.myTag)
                {
                    MeleeAttack();
                }
            }

        }
    }
    public void PickNewWayPoint()
    {

        if (!inGroup)
        {
            // A new cap is chosen only while the current one already carries this side's flag tag.
            if (wayPoint.CompareTag(myFlagTag))
            {
                pickNewPoint = false;
                int randomInt = UnityEngine.Random.Range(0, caps.Count);
                // A random cap is accepted if it differs from the current one and is not already
                // held. After more than caps.Count + 2 rejections, any cap is accepted. For
                // example, with 4 caps the eighth attempt, made with pickTries at 7, always
                // succeeds.
                if ((randomInt != currentWayPoint && !caps[randomInt].CompareTag(myFlagTag)) || pickTries > caps.Count + 2)
                {
                    pickTries = 0;
                    wayPoint = caps[randomInt];
                    currentWayPoint = randomInt;

                    waypointPos = new Vector3(wayPoint.transform.position.x + UnityEngine.Random.Range(-20f, 20f),
                           wayPoint.transform.position.y - 2f,
                           wayPoint.transform.position.z + UnityEngine.Random.Range(-20f, 20f));
                }
                else
                {

                    pickTries++;
                    // Each rejection recurses, so the depth stays bounded by the pickTries limit
                    // above.
                    PickNewWayPoint();
                }
            }
        }
    }

    public void PickThisWayPoint()
    {
        lastWayPoint = currentWayPoint;
        wayPoint = caps[whatWaypoint];
        currentWayPoint = whatWaypoint;
        // Keeps the soldier's own x from standPosition and takes y and z from the chosen cap, so a
        // formed line keeps its spread across x as it heads for the cap.
        waypointPos = new Vector3(standPosition.x, wayPoint.transform.position.y, wayPoint.transform.position.z);
    }

    void Wander()
    {
        if(Time.time > nextWander)
        {
            // Runs once every wanderRate seconds, which is 12 to 15 depending on the soldier.
            nextWander = Time.time + wanderRate;
            if (!isInLine && !isInFormation)
            {
                if (!looseFollow) //Wander around waypoint
                {
                    waypointPos = new Vector3(wayPoint.transform.position.x + UnityEngine.Random.Range(-20f, 20f),
                        wayPoint.transform.position.y - 2f,
                        wayPoint.transform.position.z + UnityEngine.Random.Range(-20f, 20f));
                }
            }

            if (aiWander) //Wander around player
            {

               // The integer Range gives -40 to 39, a much wider scatter around positionOfPlayer
               // (the player's last sampled spot) than the follow offset.
               randomx = UnityEngine.Random.Range(-40, 40);
               randomz = UnityEngine.Random.Range(-40, 40);

                playerPosition = new Vector3(positionOfPlayer.x + randomx, positionOfPlayer.y, positionOfPlayer.z + randomz);
                standPosition = playerPosition;
            }
        }
    }

   


    void CanIShoot()
    {


        distances = Vector3.Distance(targets.transform.position, transform.position);
        // A soldier that is standing still and farther than meleeAttackRange from its target drops
        // its band, so the next scan may pick from any band.
        if ( agent.velocity != Vector3.zero)
        {
          
            if(walkAnim != null)
            {
                walkAnim.SetBool("isWalking", true);
              
            }
        }
        else
        {

            if (distances > meleeAttackRange)
            {
                targetBand = 0;
            }
            if (walkAnim != null)
            {
                walkAnim.SetBool("isWalking", false);
            }
        }

        // The ranged path runs while not in melee and loaded. isFireing is set before Fire starts,
        // so only one shot is queued until Reloading clears the flag.
        if (!inMelee && hasAmmo)
        {
                
                    if (distances < attackRange)
                    {
                        faceTarget = true;
                        if (!isFireing)
                        {
                            if (targets.CompareTag(opositeTag))
                            {
                                if (canShoot)
                                {

                                    isFireing = true;
                                    StartCoroutine(Fire());
                                }
                            }
                        }
                    }
                    else
                    {
                        faceTarget = false;
                    }
                
               
        }
        else
        {
            // Melee is used when inMelee is set or the soldier has no ammo. A strike starts only
            // within 5 units of an enemy-tagged target.
            if (distances < meleeAttackRange)
            {
                faceTarget = true;
                if (targets.CompareTag(opositeTag))
                {
                    if (canMelee)
                    {

                        StartCoroutine(Melee());
                    }
                }
            }
            else
            {
                faceTarget = false;
            }
        }

    }

    public void TakeDamage()
    {
        if(playerRider != null)
        {
            // A player riding this unit is put down before the unit is removed.
            Ride controller = playerRider.GetComponent<Ride>();
            controller.GetOff();
        }
        // Moving to layer 0 and the "Dead" tag make other soldiers' scans drop this one as a
        // target.
        gameObject.layer = 0;
        transform.tag = "Dead";
        isDead = true;
        capsule.enabled = false;
        agent.enabled = false;
        if (inGroup)
        {
            leader.horses.Remove(this);
        }
        // The soldier is removed from its team's AIcount list. Group members report CavDied and
        // others report BotDied.
        if (myTag == "Team2")
        {
           aiCount.team2List.Remove(this);

            if (inGroup)
            {
                team2.CavDied();
            }
            else
            {
                team2.BotDied();
            }
        }
        else
        {
            aiCount.team1List.Remove(this);
           
        if (inGroup)
            {
                team1.CavDied();
            }
            else
            {
                team1.BotDied();
            }
        }
        // Rebuilding the rotation from its own Euler angles gives the current rotation, so the
        // ragdoll appears in the soldier's pose, 0.8 units higher.
        Quaternion newRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
        Instantiate(ragDoll[0], new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z), newRotation);
        // Deactivating the object stops Update and any running coroutines on it.
        gameObject.SetActive(false);
    }

    

   public void GetInPosition()
    {
        // Both formation calls are ignored while following the player, and both rely on
        // standPosition having been set by the caller.
        if (!isFollowingPlayer)
        {

            isInFormation = true;
            agent.stoppingDistance = 0;
            agent.SetDestination(standPosition);
        }
    }
    public void GetInFormation()
    {
        if (!isFollowingPlayer)
        {

            isInFormation = true;
            agent.stoppingDistance = 0;
            agent.SetDestination(standPosition);
            // GetInFormation also selects caps[whatWaypoint], so a later March heads for that cap.
            PickThisWayPoint();
        }

    }
    public void March()
    {
        // isInLine keeps the scan from resetting speed to 3.5 or overwriting wayPointPosition, and
        // makes each shot count toward a melee charge.
        isInLine = true;
        agent.speed = 2f;
        targets = wayPoint;
        wayPointPosition = new Vector3(standPosition.x,wayPoint.transform.position.y, wayPoint.transform.position.z);
        agent.SetDestination(wayPointPosition);
        // Clearing isInFormation lets the scan's out-of-formation branch steer the soldier toward
        // targets again.
        isInFormation = false;
    }

    void StopMarching()
    {
        // Grouped units have no cap to march to, so they are left unchanged.
        if (!inGroup)
        {
            isInLine = false;
            agent.speed = 3.5f;
            waypointPos = new Vector3(standPosition.x, wayPoint.transform.position.y, wayPoint.transform.position.z);
            wayPointPosition = wayPoint.transform.position;
        }
    }
    void Update()
    {
        // The scan runs first, so Wander, the buff resets, turning and following all act on the
        // target chosen this frame.
        CheckIfPlayerInRange();
        Wander();
        if (pickNewPoint)
        {
            PickNewWayPoint();
        }
        BuffAccuracy();
        BuffReload();
        if (faceTarget)
        {
            FaceTarget();
        }

        if (isFollowingPlayer)
        {
            GoToPlayer();
        }




       
    }

    void FaceTarget()
    {
        if (!isMounted)
        {
            Vector3 direction = (targets.transform.position - transform.position).normalized;
            // Turning is only horizontal. Slerp at Time.deltaTime * 5 closes about 8% of the
            // remaining angle per frame at 60 fps.
            Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
        }
    }

    void MeleeAttack()
    {
        
       
        // canMelee is cleared at once and restored by MeleeCoolDown after 2 seconds, so strikes
        // are at least 2 seconds apart.
        if (canMelee)
        {
           
            canMelee = false;
            if (aiAnim != null)
            {
                aiAnim.SetBool("inMeleeCombat", true);
                aiAnim.SetTrigger("inMelee");
                aiAnim.SetInteger("randomMelee", UnityEngine.Random.Range(1, 3));
            }
            if (!coliderMelee)
            {
                Vector3 direction = targets.transform.position - shotPositions.position;

                // The strike ray is jittered by up to 0.5 units per axis and reaches 6 units.
                Vector3 directions = new Vector3(direction.x + UnityEngine.Random.Range(-0.5f, 0.5f), direction.y + UnityEngine.Random.Range(-0.5f, 0.5f), direction.z + UnityEngine.Random.Range(-0.5f, 0.5f));
                RaycastHit hit;
                if (Physics.Raycast(shotPositions.position, directions, out hit, 6f))
                {

                    AI soldier = hit.transform.GetComponent<AI>();
                    PlayerTakeDamage player = hit.transform.GetComponent<PlayerTakeDamage>();
                    // The integer Range gives 1 to 4, so a ray that lands deals damage one time in
                    // four.
                    int hitRoll = UnityEngine.Random.Range(1, 5);
                    if (hitRoll == 3)
                    {
                        if (soldier != null)
                        {
                            if (!hit.transform.CompareTag(myTag))
                            {
                                soldier.TakeDamage();


                            }
                        }else if (player != null)
                        {
                            player.PlayerHit();
                        }

                    }
                }
            }

            StartCoroutine(MeleeCoolDown());
        }
    }
    void Attack()
    {

        if (!isDead)
        {
            if (isInLine)
            {
                // While in line, each shot counts down. With the default of 4, the fourth shot
                // starts a 25 second melee charge.
                shotsToCharge -= 1;
                if(shotsToCharge <= 0)
                {
                    StartCoroutine(MeleeCharge());
                    meleeCharge = true;
                }
            }
            // Clearing hasAmmo sends CanIShoot down the melee path until Reloading finishes.
            hasAmmo = false;
            int randomInt = UnityEngine.Random.Range(0, shoot.Length);
            shootClip = shoot[randomInt];
            shotSound.clip = shootClip;
            aiSmoke.Play();
            aiFlash.gameObject.SetActive(true);
            aiFlash.Play();
            // The muzzle flash is turned off again 0.2 seconds later by ClearFlash.
            Invoke("ClearFlash", 0.2f);
            
            shotSound.Play();
            Vector3 direction = targets.transform.position - shotPositions.position;
                // The spread shrinks by increaseAccuracy on each shot. For example, from 0.7 with
                // increaseAccuracy 0.1, successive shots use 0.6, then 0.5, until BuffAccuracy
                // resets it.
                accuracy = accuracy - increaseAccuracy;
                Vector3 directions = new Vector3(direction.x + UnityEngine.Random.Range(-accuracy, accuracy), direction.y + UnityEngine.Random.Range(-accuracy, accuracy), direction.z + UnityEngine.Random.Range(-accuracy, accuracy));
                RaycastHit hit;
                // The shot ray reaches 100 units. It damages an AI with a different tag, or
                // otherwise a PlayerTakeDamage component if one was hit.
                if (Physics.Raycast(shotPositions.position, directions, out hit, 100))
                {

                AI soldier = hit.transform.GetComponent<AI>();
                PlayerTakeDamage player = hit.transform.GetComponent<PlayerTakeDamage>();
                if (soldier != null)
                {
                    if (!hit.transform.CompareTag(myTag))
                    {
                        soldier.TakeDamage();


                    }
                }
                   else if(player != null)
                   {
                    player.PlayerHit();
                   }
                }
            
            
            
            StartCoroutine(Reloading());
        }


    }
    void ClearFlash()
    {
        aiFlash.Clear();
        aiFlash.gameObject.SetActive(false);
    }
    void BuffAccuracy()
    {
        // When the boost expires, the per-shot gain is cleared and the spread returns to 0.7.
        // DecreaseAccuracy pushes the expiry 15 seconds ahead, so a boost lasts while it keeps
        // being renewed.
        if (Time.time > nextAccuracyBuff)
        {

            nextAccuracyBuff = Time.time + BuffCooldown;
            increaseAccuracy = 0f;
            accuracy = 0.7f;
        }

    }
    void BuffReload()
    {
        if (Time.time > nextReloadBuff)
        {

            // Works like BuffAccuracy: reduceReload lasts only while ReduceReload keeps pushing
            // this expiry ahead.
            nextReloadBuff = Time.time + BuffCooldown;
            reduceReload = 0f;
        }
    }
    public void DecreaseAccuracy()
    {
        nextAccuracyBuff = Time.time + BuffCooldown;
    }
    public void ReduceReload()
    {
        
        nextReloadBuff = Time.time + BuffCooldown;
    }

    IEnumerator MeleeCharge()
    {
        

        yield return new WaitForSeconds(25);
        meleeCharge = false;
        shotsToCharge = 4;
    }
    IEnumerator Melee()
    {
        
        yield return new WaitForSeconds(0.4f);
        MeleeAttack();


    }
    IEnumerator MeleeCoolDown()
    {
        yield return new WaitForSeconds(2f);
        canMelee = true;
    }
    IEnumerator Reloading()
    {
        if (walkAnim != null)
        {
                aiAnim.SetTrigger("inReload");
        }

        // The reload takes 14 seconds minus reduceReload. For example, a reduceReload of 4 gives a
        // 10 second reload.
        yield return new WaitForSeconds(14f - reduceReload);
        isFireing = false;
        hasAmmo = true;
    }

    IEnumerator Fire()
    {
            // A random delay of 0.2 to 0.5 seconds before the shot, so soldiers in a line do not
            // all fire at once.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f , 0.5f));
            Attack();
    }
   
    
   

   
}
