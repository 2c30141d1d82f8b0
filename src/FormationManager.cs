/*
 * Lays out AI bots that enter this trigger in ranks of stand positions, then releases the group.
 * OnTriggerEnter places each new bot and pushes back the idle deadline. Update marches the group
 * once the saved bot count is reached or checkRate seconds pass with no arrival, and RestartLine
 * then rewinds the layout to the start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FormationManager : MonoBehaviour
{
    private int botnum;
    private int maxNumber;
    private float maxLength;
    public float maxLengths = -140;
    private int minNumber;
    private float nextRank;

    public int targetWaypoint;

    private List<GameObject> bots = new List<GameObject>();
    private int currentNumber = 0;
    private int nextLargeSpace = 0;
    public int multiplier = 1;

    private float nextPosition;
    private float lineSpacing = 1.6f;
    private float largeSpace = 5;
    [SerializeField] private float checkRate = 20;
    private float nextCheck;
    private Collider[] hitColliders;
    private Vector3 lineStartPoint;
    public int layerNum = 12;
    public Transform endPoint;
    bool beenCalled = false;

    [SerializeField] int minShots = 3;
    [SerializeField] int maxShots = 6;
    private int shotsToCharge;

    void SetUp()
    {
        // GetInt returns 0 when the key is absent, and a zero target makes the count test in
        // Update pass on every frame.
        maxNumber = PlayerPrefs.GetInt("savedBots");
        minNumber = PlayerPrefs.GetInt("savedBots") / 5;
        lineStartPoint = transform.position;
        nextPosition = lineStartPoint.x;
        maxLength = lineStartPoint.x + maxLengths;
        nextRank = lineStartPoint.z;
    }
    void Start()
    {
        SetUp();
    }

    void Update()
    {
        if (currentNumber >= maxNumber && !beenCalled)
        {
            beenCalled = true;
            TellBotsToMarch();
            RestartLine();
        }
        // This also fires when the group has waited checkRate seconds, since each new arrival
        // moves nextCheck forward.
        if (Time.time > nextCheck)
        {
            nextCheck = Time.time + checkRate;
            if (!beenCalled)
            {
                beenCalled = true;
                TellBotsToMarch();
                RestartLine();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // This runs on every trigger entry, bot or not. Once the row has passed the limit, the
        // next bot starts a new rank lineSpacing times multiplier further in z.
        if (nextPosition < maxLength)
        {
            nextRank = nextRank + lineSpacing * multiplier;
            nextPosition = lineStartPoint.x;
            nextLargeSpace = 0;
        }

        if (other.gameObject.layer == layerNum)
        {
            AI bot = other.transform.GetComponent<AI>();
            if (bot != null && !bot.isInFormation && bot.canFormUp)
            {
                nextCheck = Time.time + checkRate;
                bots.Add(other.gameObject);
                bot.standPosition = new Vector3(nextPosition, lineStartPoint.y, nextRank);
                bot.whatWaypoint = targetWaypoint;
                currentNumber++;

                // The counter runs 0 to 10, so bots 1 to 10 are each followed by a 1.6 step and
                // the 11th by 6.6, leaving a wide gap after every group of eleven.
                if (nextLargeSpace >= 10)
                {
                    nextPosition = nextPosition - lineSpacing - largeSpace;
                    nextLargeSpace = 0;
                    
                }
                else
                {
                    nextLargeSpace += 1;
                    nextPosition = nextPosition - lineSpacing;
                }
                bot.GetInFormation();
            }
        }
    }

    private void TellBotsToMarch()
    {
        // Unity's integer Range excludes the max, so the defaults give 3 to 5, shared by every bot
        // in this group.
        shotsToCharge = Random.Range(minShots, maxShots);
        foreach(GameObject botObject in bots)
        {
            AI bot = botObject.transform.GetComponent<AI>();
            bot.endFormationPosition = endPoint;
            bot.shotsToCharge = shotsToCharge;
            bot.March();
        }
    }

    private void RestartLine()
    {
        beenCalled = false;
        bots.Clear();
        currentNumber = 0;
        nextPosition = lineStartPoint.x;
        nextLargeSpace = 0;
        nextRank = lineStartPoint.z;

    }
}
