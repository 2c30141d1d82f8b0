/*
 * Assigns AI carrying the myTeam tag that enter its trigger to free cover spots in standPositions.
 * openPositions holds the free slot indices, and each arrival takes the first one. After nextCheck
 * passes, Update adds the ais index of any member tagged Dead back to the free list. With isRandom
 * set, each entry has a one-in-two chance of being ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoverPosition : MonoBehaviour
{
    public Transform targetPosition;

    public Transform[] standPositions;
    [SerializeField] private bool isRandom;
    
    

    public string myTeam;

    public string otherTeam;

    private GameObject[] possibleTargets;
    private GameObject target;
    private float nextCheck;
    float checkRate = 3;

    private AudioSource audios;

    private bool hasAmmo = true;

    [SerializeField] private List<AI> ais = new List<AI>();
    [SerializeField] private List<AI> deadAis = new List<AI>();
    /// <summary>
    /// Free indices into standPositions; starts with every index and shrinks as AI take spots.
    /// </summary>
    [SerializeField] private List<int> openPositions = new List<int>();
    [SerializeField] private List<int> deadBots = new List<int>();


    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range(5, 12) gives 5 to 11.
        checkRate = Random.Range(5, 12);

        audios = GetComponent<AudioSource>();
        
        int i = 0;
        foreach (Transform stand in standPositions)
        {
            
            openPositions.Add(i);
            i++;
        }
    }



    // Update is called once per frame
    void Update()
    {
        if (Time.time > nextCheck)
        {
            if (openPositions.Count < standPositions.Length)
            {
                if (ais.Count > 0)
                {
                    foreach (AI crew in ais)
                    {
                        // The Contains check means a dead occupant's index is reopened at most
                        // once.
                        if (crew.CompareTag("Dead"))
                        {
                            if (!openPositions.Contains(ais.IndexOf(crew)))
                            {
                                openPositions.Add(ais.IndexOf(crew));
                            }
                        }
                    }
                }
            }
        }
        
    }

   
   

    private void OnTriggerEnter(Collider other)
    {
        if (openPositions.Count > 0)
        {
            if (other.CompareTag(myTeam))
            {
                int rand;
                if (isRandom)
                {
                    // Integer Random.Range(1, 3) returns 1 or 2, so only half of the entries are
                    // considered.
                    rand = Random.Range(1, 3);
                }
                else
                {
                    rand = 1;
                }
                AI otherAI = other.GetComponent<AI>();
                if (otherAI != null)
                {
                    if (!otherAI.isInFormation)
                    {
                        if (rand == 1)
                        {
                            if (otherAI.canFormUp)
                            {
                                // When ais is full, the newcomer overwrites the entry at the freed
                                // slot index rather than being appended.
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
                                // The taken index leaves the free list, so the next arrival gets
                                // the following spot.
                                openPositions.Remove(openPositions[0]);
                            }
                            
                        }
                    }
                }
            }
        }
    }

   
}
