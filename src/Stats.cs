/*
 * Copies the saved kill, melee kill, death, win and loss counters from PlayerPrefs into their text
 * fields every frame; keys that were never saved read as 0.
 */
using UnityEngine.UI;
using UnityEngine;



public class Stats : MonoBehaviour {
    [SerializeField] private Text kills;
    [SerializeField] private Text meleeKills;
    [SerializeField] private Text wins;
    [SerializeField] private Text losses;
    [SerializeField] private Text deaths;


    private void Update()
    {
        kills.text = PlayerPrefs.GetInt("Kills").ToString();
        meleeKills.text = PlayerPrefs.GetInt("MeleeKills").ToString();
        deaths.text = PlayerPrefs.GetInt("Deaths").ToString();
        wins.text = PlayerPrefs.GetInt("Wins").ToString();
        losses.text = PlayerPrefs.GetInt("Losses").ToString();
		
    }
}
