/*
 * Hit trigger that damages units whose tag differs from ais.myTag. It starts disarmed and arms
 * itself one second after Start through CoolDown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Lance : MonoBehaviour
{
    [SerializeField]
    private AI ais;
    private bool canKill;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CoolDown());
    }
    void OnTriggerEnter(Collider other)
    {
        if (canKill)
        {
            var soldier = other.gameObject.GetComponent<AI>();
            var player = other.gameObject.GetComponent<PlayerTakeDamage>();
            if (soldier != null && !soldier.CompareTag(ais.myTag) && ais.myTag != null)
            {
                // Disarms before the hit and restarts the one-second cooldown, so an AI takes at
                // most one hit per second from this lance.
                canKill = false;

                soldier.TakeDamage();
                StartCoroutine(CoolDown());
            }
            else if (player != null && !player.CompareTag(ais.myTag) && ais.myTag != null)
            {
                // A player hit does not disarm, so each new trigger entry while armed hits again.
                player.PlayerHit();
            }

        }
    }
    IEnumerator CoolDown()
    {
        yield return new WaitForSeconds(1f);
        canKill = true;
    }
}
