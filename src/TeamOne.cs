/*
 * Spawns one team's infantry and cavalry in timed waves from scene spawn points, sizing its share
 * by the Balance and count settings saved in PlayerPrefs. FixedUpdate opens a wave every 190
 * seconds until the wave budget is used, then spawns at most one cavalry unit and one infantry
 * unit per step, each scattered up to 5 units from a spawn point. Cavalry comes in groups: a
 * CavLeader spawns first, and later riders attach to it until the group grows past groupSize. Each
 * spawned AI is registered in the shared AIcount list and given the patrol points. BotDied and
 * CavDied lower the live counts so that losses are refilled while a wave stays open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamOne : MonoBehaviour
{
    /// <summary>
    /// Riders spawned in the current wave across all its leaders; together with leadersSpawned it
    /// decides when a new leader is needed.
    /// </summary>
    private int cavSpawned;
    public GameObject[] pointss;
    public GameObject[] reGroup;
    public Transform[] spawnPoints;
    private AI newBot;
    private bool hasStarted;
    private int waves;
    private int totalBots;
    private int botsAlive;
    /// <summary>
    /// Time.time at which the next wave opens; because it starts at 0, the first step past time 0
    /// opens a wave.
    /// </summary>
    private float nextWave;
    public CavLeader cav;
    public GameObject cavLeader;
    public GameObject wayPoint;
    public AI team1Bot;
    public AI team1Flag;
    public AI team1Drum;
    public AI team1Fife;
    public AI team1Officer;
    public AI team1Cavalry;
    /// <summary>
    /// The share of the saved bot and cavalry counts this team gets, 1 minus Balance. TeamTwo takes
    /// Balance itself, so the two shares add up to the saved total.
    /// </summary>
    private float balanceMultiplier;
    private float numberBots;
    private float balances;
    private TeamOne team1;
    private TeamTwo team2;
    private string otherTeam = "Red";
    /// <summary>
    /// Cap on riders alive at once; Start always overwrites this default from savedCav.
    /// </summary>
    private int numberOfCav = 60;
    /// <summary>
    /// Riders per leader before another leader spawns; the integer test in FixedUpdate lets a group
    /// reach 31.
    /// </summary>
    private int groupSize = 30;
    private AIcount aiCount;
    private CavLeader newLeader;
    /// <summary>
    /// Seconds before infantry may spawn, counted by Starting; cavalry does not wait for it.
    /// </summary>
    [SerializeField]
    private float StartDelay = 1f;
    /// <summary>
    /// Copied into each new leader's waitTime.
    /// </summary>
    [SerializeField]
    private float cavWait = 30f;
    private int cavSpawn;
    /// <summary>
    /// Counts ordinary infantry since the last special unit. Starting at 15 makes the first
    /// infantry spawn a special one, and after that every 16th spawn is special.
    /// </summary>
    private int flagSpawnRate = 15;
    private bool hasLeader;
    private int leadersSpawned;
    private int cavAlive;
    private bool shouldSpawnWave = true;
    /// <summary>
    /// Seconds between wave openings.
    /// </summary>
    private float waveSpawnTime = 190f;

    // Start is called before the first frame update
    private void Start()
    {
        team2 = FindObjectOfType<TeamTwo>();
        team1 = FindObjectOfType<TeamOne>();
        aiCount = FindObjectOfType<AIcount>();
        // Holds one more than waveCount because the first opening, right at the start, uses one
        // up. waveCount 3 stores 4 here and gives three open waves.
        waves = PlayerPrefs.GetInt("waveCount") + 1;
        balances = PlayerPrefs.GetFloat("Balance");

        // Both branches give 1 minus Balance: 0.3 gives 0.7, and 0.8 gives (0.8 - 1) * -1 = 0.2.
        if (balances <= 0.5f)
        {
            balanceMultiplier = 1f - balances;
        }
        else if (balances > 0.5f)
        {
            balanceMultiplier = (balances - 1) * -1;
        }

        // The cast truncates toward zero: savedBots 200 at Balance 0.5 gives 100, and at 0.3 gives
        // 140.
        totalBots = (int)(PlayerPrefs.GetInt("savedBots") * balanceMultiplier);

        // Menu.Start resets savedCav to 0 and only Menu.CavalryCount raises it, so cavalry stays
        // at 0 unless the player enters a count.
        numberOfCav = (int)(PlayerPrefs.GetInt("savedCav") * balanceMultiplier);
        StartCoroutine(Starting());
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
        // Every waveSpawnTime seconds a new wave reopens spawning and uses up one of the waves.
        if (Time.time > nextWave)
        {
            nextWave = Time.time + waveSpawnTime;
            shouldSpawnWave = true;
            waves--;
        }
        // Cavalry spawns only while fewer than numberOfCav riders are alive, the wave is open and
        // waves remain; with numberOfCav 0, the else branch runs every step.
        if (numberOfCav > cavAlive && shouldSpawnWave && waves > 0)
        {
            // Integer division over all riders in this wave: with one leader, 31 riders give 31 /
            // 1 = 31 > 30, so the next step spawns a second leader; with two leaders it takes 62.
            if (hasLeader && cavSpawned / leadersSpawned > groupSize)
            {
                hasLeader = false;

            }
            if (hasLeader == true)
            {
                // Riders always use spawnPoints[cavSpawn], and cavSpawn is never assigned here, so
                // that is the first spawn point.
                SpawnPoint mySpawner = spawnPoints[cavSpawn].GetComponent<SpawnPoint>();
                if (mySpawner.canSpawnHere == false)
                {
                    // Returning leaves all of FixedUpdate, so a blocked point also holds back
                    // infantry for this step.
                    return;
                }
                // The counters rise only once the spawn point is open, so a blocked point counts
                // no rider.
                cavAlive++;
                cavSpawned++;
                // Scatters the unit by up to 5 units on x and z around the spawn point, keeping
                // its height.
                var spawnPosition = new Vector3(spawnPoints[cavSpawn].position.x + UnityEngine.Random.Range(-5f, 5f), spawnPoints[cavSpawn].position.y, spawnPoints[cavSpawn].position.z + UnityEngine.Random.Range(-5f, 5f));
                newBot = Instantiate(team1Cavalry, spawnPosition, Quaternion.identity);
                // The AIcount lists hold every spawned unit per team; ComandingMap displays their
                // sizes.
                aiCount.team1List.Add(newBot);
                newBot.aiCount = aiCount;
                // cavLeader holds the last leader spawned, and the rider follows it through both
                // groupLeader and Player.
                newBot.groupLeader = cavLeader;
                newBot.Player = cavLeader;
                newBot.team1 = team1;
                newBot.team2 = team2;
                // Riders join the horses list of the most recently spawned leader.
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
                // The leader is counted in neither cavAlive nor cavSpawned, so it does not use up
                // the cavalry cap.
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
                // Kept as both cavLeader and newLeader so that riders from the next steps attach
                // to it.
                cavLeader = newLeader.gameObject;
                hasLeader = true;
                leadersSpawned++;
            }
        }
        else
        {
            // Outside a cavalry phase the group counters reset, so the next open wave starts with
            // a new leader.
            cavSpawned = 0;
            leadersSpawned = 0;
            hasLeader = false;
        }
        // Infantry also needs hasStarted, which Starting sets after StartDelay seconds.
        if (shouldSpawnWave && waves > 0 && hasStarted)
        {
            // Uses >, so up to totalBots infantry can be alive at once.
            if (totalBots > botsAlive)
            {


                // Infantry picks a random spawn point each time, unlike cavalry.
                int spawnSpot = UnityEngine.Random.Range(0, spawnPoints.Length);
                SpawnPoint mySpawner = spawnPoints[spawnSpot].GetComponent<SpawnPoint>();
                if (mySpawner.canSpawnHere == false)
                {
                    return;
                }
                var spawnPosition = new Vector3(spawnPoints[spawnSpot].position.x + UnityEngine.Random.Range(-5f, 5f), spawnPoints[spawnSpot].position.y, spawnPoints[spawnSpot].position.z + UnityEngine.Random.Range(-5f, 5f));
                // A special spawn draws Random.Range(1, 6), an int from 1 to 5: 1 is a flag, 2 a
                // fife, 3 a drum, and 4 or 5 an officer, so officers come twice as often.
                if (flagSpawnRate != 15)
                {
                    newBot = Instantiate(team1Bot, spawnPosition, Quaternion.identity);
                    flagSpawnRate++;
                }
                else
                {
                    flagSpawnRate = 0;
                    int flagSpawn;
                    flagSpawn = UnityEngine.Random.Range(1, 6);
                    if (flagSpawn == 1)
                    {
                        newBot = Instantiate(team1Flag, spawnPosition, Quaternion.identity);
                    }
                    else if (flagSpawn == 2)
                    {
                        newBot = Instantiate(team1Fife, spawnPosition, Quaternion.identity);
                    }
                    else if (flagSpawn == 3)
                    {
                        newBot = Instantiate(team1Drum, spawnPosition, Quaternion.identity);
                    }
                    else if (flagSpawn == 4 || flagSpawn == 5)
                    {
                        newBot = Instantiate(team1Officer, spawnPosition, Quaternion.identity);
                    }

                    flagSpawnRate = 0;
                }
                aiCount.team1List.Add(newBot);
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
                // The wave closes only when infantry is full and live riders equal numberOfCav
                // exactly; the next wave time reopens it.
                shouldSpawnWave = false;

            }


        }




    }
    /// <summary>
    /// Coroutine started in Start; after StartDelay seconds it lets infantry spawn.
    /// </summary>
    IEnumerator Starting()
    {
        yield return new WaitForSeconds(StartDelay);
        hasStarted = true;
    }



}
