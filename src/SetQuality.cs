/*
 * At scene start, treats a saved Sensitivity of 0 as missing settings and writes the same defaults
 * as Options, then applies the saved grass density to the scene's Terrain.
 */
using UnityEngine;

public class SetQuality : MonoBehaviour
{
    private Terrain ter;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetFloat("Sensitivity") == 0)
        {
            PlayerPrefs.SetFloat("Sensitivity", 0.8f);
            PlayerPrefs.SetInt("Quality", 5);
            PlayerPrefs.SetFloat("Volumes", 0);
            PlayerPrefs.SetFloat("MusicVolumes", 0);
            PlayerPrefs.SetFloat("Grass", 1f);
            PlayerPrefs.SetFloat("Draw", 0.7f);

        }

        ter = FindObjectOfType<Terrain>();
        ter.detailObjectDensity = PlayerPrefs.GetFloat("Grass");
    }
    void Update()
    {
    }
}
