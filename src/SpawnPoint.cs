/*
 * Recomputes canSpawnHere every frame: a flag spawn is closed while its flag carries the otherTeam
 * tag, and any other spawn point is always open.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

    [SerializeField]
    private GameObject flag;
    public bool canSpawnHere;
    [SerializeField]
    private string otherTeam;
    [SerializeField]
    private bool isFlagSpawn;

	// Update is called once per frame
	void Update () {
        if (isFlagSpawn)
        {
            if (flag.CompareTag(otherTeam))
            {
                canSpawnHere = false;
            }
            else
            {
                canSpawnHere = true;
            }
        }
        else
        {
            canSpawnHere = true;
        }
    }
}
