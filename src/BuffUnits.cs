/*
 * Every 12 seconds, buffs allied AI within 20 units on the layer mask picked by tag in Start. Each
 * pulse applies one buff only. The accuracy buff wins if isAccuracyBuff is set; otherwise the
 * reload buff applies if isReloadBuff is set. shouldBuff gates Update so that one pulse runs, and
 * BuffWait reopens the gate afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffUnits : MonoBehaviour
{
    [SerializeField] private bool isReloadBuff = true;

    [SerializeField] private bool isAccuracyBuff = false;

    public bool shouldBuff = true;
    private Collider[] hitcoliders;
    float buffRadius = 20;
    public LayerMask team1;
    public LayerMask team2;
    /// <summary>
    /// Set in Start from the Team1 or Team2 tag; any other tag keeps the inspector value.
    /// </summary>
    public LayerMask myteam;
    void Start()
    {
        if (gameObject.CompareTag("Team1"))
        {
            myteam = team1;
        }
        else if (gameObject.CompareTag("Team2"))
        {
            myteam = team2;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (shouldBuff)
        {
            // Cleared before scanning, so the next pulse waits for BuffWait even when no allies
            // are found.
            shouldBuff = false;
            
            hitcoliders = Physics.OverlapSphere(transform.position, buffRadius, myteam);
            if (hitcoliders.Length > 0)
            {
                if (isAccuracyBuff)
                {
                    foreach (Collider hitc in hitcoliders)
                    {
                        AI otherAI = hitc.GetComponent<AI>();
                        if (otherAI != null)
                        {
                            otherAI.increaseAccuracy = .3f;
                            otherAI.DecreaseAccuracy();

                        }
                    }
                }
                else if (isReloadBuff)
                {
                    foreach (Collider hitc in hitcoliders)
                    {
                        AI otherAI = hitc.GetComponent<AI>();
                        if (otherAI != null)
                        {
                            otherAI.reduceReload = 2f;
                            otherAI.ReduceReload();

                        }
                    }
                    
                }       
            }                   
            
            StartCoroutine(BuffWait());
            
        }
    }

    IEnumerator BuffWait()
    {
        yield return new WaitForSeconds(12f);
        shouldBuff = true;
    }
}
