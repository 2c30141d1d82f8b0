/*
 * Drives the pre-battle menu, loading and saving battle settings through PlayerPrefs for the
 * spawners and options code to read. Start fills the fields from saved values, writes defaults
 * where none exist, and resets the cavalry and balance values for each visit. Map choice walks the
 * parallel mapName and mapPreview arrays, and Battle loads the scene named by the chosen entry.
 * Each handler writes its value as soon as the UI calls it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{

    private bool isRed;
    private int bots;

    public InputField cavalry;

    public InputField texts;
    public InputField waveCount;

    public Slider balanceSlider;
    public GameObject buttons;
    public Text textbutton;
    public GameObject team;
    public int mapNum;
    public string[] mapName;
    public Sprite[] mapPreview;
    public Text mapText;
    public Image mapImage;
    public Animator anims;

    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        // savedCav goes back to 0 on each menu load, so cavalry stays off unless CavalryCount runs
        // again.
        PlayerPrefs.SetInt("savedCav", 0);
        // A stored 0 is read as no value and 200 is written in its place, so 0 bots cannot be kept
        // across visits.
        if (PlayerPrefs.GetInt("savedBots") != 0)
        {
            texts.text = PlayerPrefs.GetInt("savedBots").ToString();
            bots = PlayerPrefs.GetInt("savedBots");

        }
        else
        {
            PlayerPrefs.SetInt("savedBots", 200);
            texts.text = PlayerPrefs.GetInt("savedBots").ToString();
        }

        if (PlayerPrefs.GetInt("waveCount") != 0)
        {
            waveCount.text = PlayerPrefs.GetInt("waveCount").ToString();

        }
        else
        {
            PlayerPrefs.SetInt("waveCount", 3);
            waveCount.text = PlayerPrefs.GetInt("waveCount").ToString();
        }

        // Team 1 is British, shown in red, and team 2 is Colonist, shown in blue; any other stored
        // value becomes 2.
        if (PlayerPrefs.GetInt("team") != 1 && PlayerPrefs.GetInt("team") != 2)
        {
            PlayerPrefs.SetInt("team", 2);
        }
        if (PlayerPrefs.GetInt("team") == 1)
        {
            textbutton.text = "British";
            team.GetComponent<Image>().color = Color.red;

        }
        else if (PlayerPrefs.GetInt("team") == 2)
        {
            team.GetComponent<Image>().color = Color.blue;
            textbutton.text = "Colonist";
        }
        // Balance restarts at the midpoint, which TeamOne and TeamTwo split evenly.
        PlayerPrefs.SetFloat("Balance", 0.5f);
        // The saved index must lie within both mapName and mapPreview, which need the same length
        // and order.
        mapNum = PlayerPrefs.GetInt("Map");
        mapText.text = mapName[mapNum];
        mapImage.sprite = mapPreview[mapNum];
    }
    public void NextMap()
    {
        // Wraps around: with three maps, index 2 goes back to 0.
        if (mapNum < mapName.Length - 1)
        {
            mapNum++;
        }
        else
        {
            mapNum = 0;
        }
        mapText.text = mapName[mapNum];
        mapImage.sprite = mapPreview[mapNum];
        PlayerPrefs.SetInt("Map", mapNum);
    }
    public void SwitchTeam()
    {
        if (PlayerPrefs.GetInt("team") == 2)
        {
            textbutton.text = "British";
            team.GetComponent<Image>().color = Color.red;
            PlayerPrefs.SetInt("team", 1);

        }
        else if (PlayerPrefs.GetInt("team") == 1)
        {
            textbutton.text = "Colonist";
            team.GetComponent<Image>().color = Color.blue;
            PlayerPrefs.SetInt("team", 2);
        }
    }
    public void Battle()
    {
        // The map name doubles as the name of the scene to load.
        SceneManager.LoadScene(mapName[mapNum]);
    }
    public void BalanceSlider()
    {
        PlayerPrefs.SetFloat("Balance", balanceSlider.value);
    }

    public void WaveCount()
    {
        // int.Parse throws on empty or non-numeric text, and then nothing is saved.
        PlayerPrefs.SetInt("waveCount", int.Parse(waveCount.text));
        print(PlayerPrefs.GetInt("waveCount"));
    }
    public void CavalryCount()
    {
        PlayerPrefs.SetInt("savedCav", int.Parse(cavalry.text));
    }
    public void InputFields()
    {

        bots = int.Parse(texts.text);
        PlayerPrefs.SetInt("savedBots", bots);
        print(bots);
    }
    /// <summary>
    /// These three handlers open external pages in the system browser.
    /// </summary>
    public void Discord()
    {
        Application.OpenURL("https://chat.example/invite/community");
    }
    public void Twitter()
    {
        Application.OpenURL("https://social.example/studio");
    }
    public void Youtube()
    {
        Application.OpenURL("https://video.example/channel/studio");
    }
}
