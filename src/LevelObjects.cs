/*
 * On Awake, hands this level's flags and team spawn points to the scene's ToggleCursor, so they
 * are set before any Start method runs.
 */
using UnityEngine;

public class LevelObjects : MonoBehaviour
{
    [SerializeField]
    private GameObject[] flags;
    [SerializeField]
    private Transform blueSpawn;
    [SerializeField]
    private Transform redSpawn;

    private ToggleCursor toggle;

    private void Awake()
    {
        toggle = FindObjectOfType<ToggleCursor>();
        toggle.blueSpawn = blueSpawn;
        toggle.redSpawn = redSpawn;
        toggle.flags = flags;
    }
}
