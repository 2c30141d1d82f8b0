/*
 * Spawns the second team's units in timed waves with the same flow as TeamOne, but writes into
 * team2List and takes Balance itself as its share. FixedUpdate opens a wave every 190 seconds. In
 * each step it may then add one cavalry unit, either a leader or a rider, and one infantry unit at
 * a random spawn point, each offset up to 5 units on x and z. Riders attach to the last CavLeader
 * until the group passes groupSize. Infantry here starts at once, with no start delay, and BotDied
 * and CavDied lower the live counts so losses are refilled while the wave lasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamTwo : MonoBehaviour
{
    public GameObject[] pointss;
    public GameObject[] reGroup;
    public Transform[] spawnPoints;
    private int totalBots;
    private int botsAlive;
    /// <summary>
    /// Time.time of the next wave opening; starting from 0, the first step past time 0 opens one.
    /// </summary>
    [SerializeField]
    private float nextWave;
    private AI newBot;
    private AI newBots;
    public AI team2Bot;
    public AI team2Flag;
    public AI team2Drum;
    public AI team2Fife;
    public AI team2Officer;
    public AI team2Cavalry;
    public CavLeader cav;
    public GameObject cavLeader;
    public GameObject wayPoint;
    /// <summary>
    /// Riders spawned this wave over all leaders; it is shown in the Inspector along with the
    /// cavalry counters below.
    /// </summary>
    [SerializeField]
    private int cavSpawned;
    private float balanceMultiplier;
    private float numberBots;
    private float balances;
    private int waves;
    private TeamOne team1;
    private TeamTwo team2;
    private AIcount aiCount;
    private CavLeader newLeader;
    private int cavSpawn;
    /// <summary>
    /// Starts at 15 so that the first infantry spawn is a special unit; after that, 15 ordinary
    /// units come between specials.
    /// </summary>
    private int flagSpawnRate = 15;
    [SerializeField]
    private bool hasLeader;
    [SerializeField]
    private int leadersSpawned;
    [SerializeField]
    private int cavAlive;
    [SerializeField]
    private float cavWait = 30f;
    [SerializeField]
    private bool shouldSpawnWave = true;
    /// <summary>
    /// A leader's group closes once the rider count divided by leaders exceeds this: 31 riders for
    /// the first leader, 62 in total for two.
    /// </summary>
    private int groupSize = 30;
    private float waveSpawnTime = 190f;
    private int numberOfCav = 60;
    private string otherTeam = "Red";

    // Start is called before the first frame update
    void Start()
    {
        team2 = FindObjectOfType<TeamTwo>();
        team1 = FindObjectOfType<TeamOne>();
        aiCount = FindObjectOfType<AIcount>();
        // One above waveCount because the first opening uses one up: waveCount 3 stores 4 and
        // gives three open waves.
        waves = PlayerPrefs.GetInt("waveCount") + 1;

        balances = PlayerPrefs.GetFloat("Balance");

        // Both branches take Balance as it is: savedBots 200 at Balance 0.8 gives (int)(200 * 0.8)
        // = 160 here and 40 to TeamOne.
        if (balances >= 0.5f)
        {
            balanceMultiplier = balances;
        }
        else if (balances < 0.5f)
        {
            balanceMultiplier = balances;
        }

        totalBots = (int)(PlayerPrefs.GetInt("savedBots") * balanceMultiplier);
        numberOfCav = (int)(PlayerPrefs.GetInt("savedCav") * balanceMultiplier);
    }
    /// <summary>
    /// Lowers the live infantry count so that a lost unit is replaced while the wave is open.
    /// </summary>
    public void BotDied()
    {
        botsAlive--;
    }
    public void CavDied()
    {
        cavAlive--;
    }
    void FixedUpdate()
    {
        // Each opening sets shouldSpawnWave again, so a wave that closed early reopens here.
        if (Time.time > nextWave)
        {
            nextWave = Time.time + waveSpawnTime;
            shouldSpawnWave = true;

            waves--;
        }
        // With numberOfCav 0, the else branch runs every step and keeps the group counters at 0.
        if (numberOfCav > cavAlive && shouldSpawnWave && waves > 0)
        {

            if (hasLeader && cavSpawned / leadersSpawned > groupSize)
            {
                hasLeader = false;

            }
            if (hasLeader && shouldSpawnWave && waves > 0)
            {
                // Cavalry always spawns at spawnPoints[cavSpawn], and cavSpawn stays 0 here.
                SpawnPoint mySpawner = spawnPoints[cavSpawn].GetComponent<SpawnPoint>();
                if (mySpawner.canSpawnHere == false)
                {
                    // This return exits the whole FixedUpdate, so no infantry spawns in this step
                    // either.
                    return;
                }
                // These counters go up after the spawn point check, so a blocked point counts no
                // rider.
                cavSpawned++;
                cavAlive++;
                var spawnPosition = new Vector3(spawnPoints[cavSpawn].position.x + UnityEngine.Random.Range(-5f, 5f), spawnPoints[cavSpawn].position.y, spawnPoints[cavSpawn].position.z + UnityEngine.Random.Range(-5f, 5f));
                newBot = Instantiate(team2Cavalry, spawnPosition, Quaternion.identity);
                aiCount.team2List.Add(newBot);
                newBot.aiCount = aiCount;
                // The rider follows the current leader, which is set as both groupLeader and
                // Player.
                newBot.groupLeader = cavLeader;
                newBot.Player = cavLeader;
                newBot.team1 = team1;
                newBot.team2 = team2;
                // newLeader is the last leader spawned, and its horses list gathers its riders.
                newLeader.horses.Add(newBot);

                foreach (GameObject point in pointss)
                {
                    newBot.caps.Add(point);
                }
            }
            else if (shouldSpawnWave == true)
            {
                print("hasleader");
                SpawnPoint mySpawner = spawnPoints[cavSpawn].GetComponent<SpawnPoint>();
                print("hasleader2");

                if (mySpawner.canSpawnHere == false)
                {
                    return;
                }
                var spawnPosition = new Vector3(spawnPoints[cavSpawn].position.x + UnityEngine.Random.Range(-5f, 5f), spawnPoints[cavSpawn].position.y, spawnPoints[cavSpawn].position.z + UnityEngine.Random.Range(-5f, 5f));
                print("hasleader3");
                // The leader itself does not count toward cavAlive, so numberOfCav limits riders
                // only.
                newLeader = Instantiate(cav, spawnPosition, Quaternion.identity);
                print("hasleader4");

                foreach (GameObject point in pointss)
                {
                    newLeader.caps.Add(point);
                }
                foreach (GameObject group in reGroup)
                {
                    newLeader.regroup.Add(group);
                }

                newLeader.waitTime = cavWait;
                newLeader.gameObject.layer = 1;
                print("hasleader46");
                cavLeader = newLeader.gameObject;
                hasLeader = true;
                // leadersSpawned feeds the group-size division above.
                leadersSpawned++;
            }
        }
        else
        {
            // Outside a cavalry phase the counters reset, so each wave's cavalry begins with a new
            // leader.
            cavSpawned = 0;
            leadersSpawned = 0;
            hasLeader = false;
        }
        // Unlike in TeamOne, infantry is not held back by a start delay.
        if (shouldSpawnWave && waves > 0)
        {
            // The check is >, so alive infantry can reach totalBots.
            if (totalBots > botsAlive)
            {


                int spawnSpot = UnityEngine.Random.Range(0, spawnPoints.Length);
                SpawnPoint mySpawner = spawnPoints[spawnSpot].GetComponent<SpawnPoint>();
                if (mySpawner.canSpawnHere == false)
                {
                    return;
                }
                var spawnPosition = new Vector3(spawnPoints[spawnSpot].position.x + UnityEngine.Random.Range(-5f, 5f), spawnPoints[spawnSpot].position.y, spawnPoints[spawnSpot].position.z + UnityEngine.Random.Range(-5f, 5f));
                // Every 16th infantry unit is special: Random.Range(1, 6) yields 1 to 5, giving a
                // flag, fife or drum for 1 to 3 and an officer for 4 or 5.
                if (flagSpawnRate != 15)
                {
                    newBot = Instantiate(team2Bot, spawnPosition, Quaternion.identity);
                    flagSpawnRate++;
                }
                else
                {
                    int flagSpawn;
                    flagSpawn = UnityEngine.Random.Range(1, 6);
                    if (flagSpawn == 1)
                    {
                        newBot = Instantiate(team2Flag, spawnPosition, Quaternion.identity);
                    }
                    else if (flagSpawn == 2)
                    {
                        newBot = Instantiate(team2Fife, spawnPosition, Quaternion.identity);
                    }
                    else if (flagSpawn == 3)
                    {
                        newBot = Instantiate(team2Drum, spawnPosition, Quaternion.identity);
                    }
                    else if (flagSpawn == 4 || flagSpawn == 5)
                    {
                        newBot = Instantiate(team2Officer, spawnPosition, Quaternion.identity);
                    }
                    flagSpawnRate = 0;
                }


                // team2List is the list ComandingMap counts for its blue total.
                aiCount.team2List.Add(newBot);
                newBot.aiCount = aiCount;
                newBot.team1 = team1;
                newBot.team2 = team2;

                foreach (GameObject point in pointss)
                {
                    newBot.caps.Add(point);
                }
                botsAlive++;
            }
            else if (numberOfCav == cavAlive)
            {
                // Closes the wave once infantry is full and live riders equal numberOfCav; the
                // next wave time reopens it.
                shouldSpawnWave = false;
            }


        }




    }
}
