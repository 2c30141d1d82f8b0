/*
 * Steers a cavalry leader's NavMeshAgent between capture points and regroup points while tracking
 * its horses. Team1 leaders count Red points as their own and Blue as enemy; all others do the
 * reverse. Update either retreats to a random regroup point or seeks a capture point not yet held.
 * A retreat cancels the horses' loose follow, and Regroup later restores it. Losing more than
 * courage horses within a six-second window triggers a retreat. The leader deactivates once it has
 * had horses and all are gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CavLeader : MonoBehaviour
{
    [SerializeField] private NavMeshAgent agent;

    public List<GameObject> caps = new List<GameObject>();
    public List<GameObject> regroup = new List<GameObject>();

    /// <summary>
    /// Horse count at the start of the current six-second window; losses is this value minus the
    /// current count.
    /// </summary>
    private int recentDeaths;
    [SerializeField] private int losses;

    public List<int> dead = new List<int>();

    public List<AI> horses = new List<AI>();
    public GameObject destination;

    [SerializeField] private int courage = 4;

    private string myTeam;

    private float checkRate = 6;
    private float nextCheck;
    bool pickNewCap = true;

    private bool retreat;

    private bool pickRetreat;

    private bool beenCalled;

    private string otherTeam;

    public float waitTime;
    private bool hasTeam;
    private int checks;

    // Start is called before the first frame update
    void Start()
    {
        if (gameObject.CompareTag("Team1"))
        {
            myTeam = "Red";
            otherTeam = "Blue";
        }
        else
        {
            otherTeam = "Red";
            myTeam = "Blue";
        }

        // Random.Range(1, 5) yields 1 to 4, so three leaders in four start in retreat.
        int rand = Random.Range(1, 5);

        if (rand != 3)
        {
            retreat = true;
        }
        
        
    }

    // Update is called once per frame
    void Update()
    {
        // beenCalled stops a retreat from picking a new regroup point every frame until Regroup
        // finishes.
        if (retreat && !beenCalled)
        {
           PickFriendlyCap();
        }


        if ( horses.Count > 0)
        {
            hasTeam = true;
        }
        if (horses.Count == 0 && hasTeam)
        {
            gameObject.SetActive(false);
        }



        if (!retreat)
        {
            if (pickNewCap)
            {
                int rand = Random.Range(0, 4);

                PickCap();
            }

        }


        if (destination.CompareTag(myTeam))
        {
            pickNewCap = true;
        }

        losses = recentDeaths - horses.Count;

        // For example, 10 horses at the window start and 5 now gives 5, which beats courage 4 and
        // starts a retreat.
        if (recentDeaths - horses.Count > courage)
        {
            retreat = true;
        }


        if (Time.time > nextCheck)
        {
            nextCheck = Time.time + checkRate;
            recentDeaths = horses.Count;
        }
    }

    void CallRetreat()
    {
        
        foreach (AI horse in horses)
        {
            horse.looseFollow = false;
        }
        
        
    }

    void PickFriendlyCap()
    {
        int rand = Random.Range(0, regroup.Count);
        
        beenCalled = true;
        destination = regroup[rand];
        agent.SetDestination(destination.transform.position);
        CallRetreat();
        StartCoroutine(Regroup());
        agent.acceleration = 100;
    }

    void PickCap()
    {
        int rand = Random.Range(0, caps.Count);

        if (caps[rand].gameObject.CompareTag(otherTeam) || caps[rand].gameObject.CompareTag("White"))
        {
            destination = caps[rand];
            agent.SetDestination(destination.transform.position);
            pickNewCap = false;
            checks = 0;
        }

        // Once checks exceeds four, the drawn point is taken whatever its owner, so the search for
        // a hostile or White point ends.
        if (checks > 4)
        {
            destination = caps[rand];
            agent.SetDestination(destination.transform.position);
            pickNewCap = false;
            checks = 0;
        }
        else
        {
            checks++;
        }
    }

    IEnumerator Regroup()
    {
        yield return new WaitForSeconds(10f);
        // Ten seconds after the retreat order, acceleration drops from 100 back to 2 and horses
        // resume loose follow. After waitTime, the leader may attack again.
        agent.acceleration = 2;
        foreach (AI horse in horses)
        {
            horse.looseFollow = true;
        }

        yield return new WaitForSeconds(waitTime);
        retreat = false;
        beenCalled = false;
        pickNewCap = true;
        waitTime = 20f;





    }
}
