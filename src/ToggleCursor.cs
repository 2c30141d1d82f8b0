/*
 * Runs the match HUD and session flow for the local player. It spawns the player prefab, re-finds
 * that player's input, movement, look, squad-command and ammo components after each spawn, and
 * switches between the player and the spectator camera. Each frame it mirrors ammo, squad state
 * and team scores into the UI and handles hotkeys for the map, UI hiding, music, slow motion and
 * pause. Every checkRate seconds it adds one point per held flag, checks for a winner and records
 * a win or loss in PlayerPrefs. The pause menu, the map and the weapons menu all touch the time
 * scale and the enabled state of player input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ToggleCursor : MonoBehaviour{
   
    bool isCursorLocked = true;
	private bool gameOver;
	public GameObject victoryBlue, victoryRed;
	public Text victoryText, victoryTexts;
	public Text squadCount;
	public GameObject mapCamera;
	public GameObject Map;
	bool mapOpen;
	public GameObject hasSquad, isguardMode, formLine, isAIWander, isLooseWandering, isGoing;

	public GameObject[] allWeapons;
	public GameObject weaponsMenu, currentWeaponMenu, avalableWeaponMenu;
	public GameObject pause; //pause menu object
	public Text blueText, redText;
	public bool playerDead;
	public GameObject Player;
	public Transform blueSpawn, redSpawn, playerSpawn;
	public GameObject pauseMenu,cam, alivePlayer;
	/// <summary>
	/// Team scores: each score tick adds one per flag a team holds, and reaching maxScore (1000)
	/// ends the match.
	/// </summary>
	private int blueScore, redScore;
	private float maxScore = 1000;
	public GameObject[] flags;
	/// <summary>
	/// Seconds between score ticks; nextCheck holds the Time.time of the next tick, and because
	/// Time.time is scaled, ticks slow down in slow motion and stop while paused.
	/// </summary>
	private float checkRate = 2f;
	public GameObject music;
	bool musicOn = true;
	public Sprite[] weaponPreview;
	/// <summary>
	/// Indexes into weaponPreview, saved under the PrimaryWeapon and SecondaryWeapon keys.
	/// </summary>
	public int primaryWeapon;
    public int secondaryWeapon;

    /// <summary>
    /// Chooses which slot the next WeaponSelect.Pick writes: set by PrimaryWeaponsMenu and cleared
    /// by SecondaryWeaponsMenu.
    /// </summary>
    public bool pickingPrimary = true;
    public Image primary;
    public Image secondary;
    public Animator overLay;
    bool isSlow;
    bool isPaused;

    InputScript inputs;
    PlayerMove move;
    MouseLook look;
    AiCommanding comanding;
    AIcount count;
    public Interact interactUI;
    /// <summary>
    /// DeployHere spawns the player at this position instead of the team spawn.
    /// </summary>
    public Vector3 spawnPos;
    private float nextCheck;
    private bool isUIHidden;
    public GameObject ui;
    public GameObject ui2;
    public Weapon wep;
    private AmmoCount ammo;
    public Text clipAmmo;
    public Text totalAmmo;
    public GameObject uis;
    public GameObject ammoUI;
    /// <summary>
    /// Holds the live player while one exists, otherwise the spectator camera object.
    /// </summary>
    public GameObject currentCam;
    /// <summary>
    /// While this is non-null, ReDeploy, DeployHere, Spectate and Leave make the player leave the
    /// cannon first, and Resume disables the player again.
    /// </summary>
    public CannonControl currentCannon;
    bool isActive;
    public GameObject reloadBar;
    public GameObject Bar;
    // Use this for initialization
    void Start () {
        count = FindObjectOfType<AIcount>();
        inputs = FindObjectOfType<InputScript>();
        move = FindObjectOfType<PlayerMove>();
        look = FindObjectOfType<MouseLook>();
        comanding = FindObjectOfType<AiCommanding>();
        // Team 1 spawns at the red spawn; any other value, including an unset key that reads 0,
        // spawns at the blue spawn.
        if(PlayerPrefs.GetInt("team") == 1)
        {
            playerSpawn = redSpawn;
		}
        else
        {
            playerSpawn = blueSpawn;
        }

        // A saved secondary of 0 is replaced with 1, so the default secondary is index 1, while an
        // unset primary stays at index 0.
        if (PlayerPrefs.GetInt("SecondaryWeapon") == 0)
        {
            PlayerPrefs.SetInt("SecondaryWeapon", 1);
        }
        primaryWeapon = PlayerPrefs.GetInt("PrimaryWeapon");
        secondaryWeapon = PlayerPrefs.GetInt("SecondaryWeapon");
        // Both saved indices must be valid positions in weaponPreview.
        primary.sprite = weaponPreview[primaryWeapon];
        secondary.sprite = weaponPreview[secondaryWeapon];

        // Must run before the first Update, because ammo is assigned only in ReDeploy and
        // DeployHere and Update reads it; it also replaces the components found above with those
        // of the new player.
        ReDeploy();
        }

    public void WeaponsMenu()
    {
        // Each call swaps which of the weapons menu and the pause menu is visible.
        isActive = !isActive;
        if(!isActive)
        {
            weaponsMenu.SetActive(false);
            pause.SetActive(true);
        }
        else
        {
            
            pause.SetActive(false);
            weaponsMenu.SetActive(true);
        }
       
    }
    public void CurrentWeaponsMenu()
    {
        currentWeaponMenu.SetActive(true);
        avalableWeaponMenu.SetActive(false);
    }
    public void PrimaryWeaponsMenu()
    {
        pickingPrimary = true;
        currentWeaponMenu.SetActive(false);
        avalableWeaponMenu.SetActive(true);
    }
    public void SecondaryWeaponsMenu()
    {
        pickingPrimary = false;
        currentWeaponMenu.SetActive(false);
        avalableWeaponMenu.SetActive(true);
    }
    /// <summary>
    /// WeaponSelect.Pick writes one index first; this saves both slots, refreshes the previews and
    /// returns to the current-weapon view.
    /// </summary>
    public void PickWeapon()
    {
        PlayerPrefs.SetInt("PrimaryWeapon", primaryWeapon);
        PlayerPrefs.SetInt("SecondaryWeapon", secondaryWeapon);
        primary.sprite = weaponPreview[primaryWeapon];
        secondary.sprite = weaponPreview[secondaryWeapon];
        CurrentWeaponsMenu();
    }

    // Update is called once per frame
    void Update() {
        // Player UI is hidden while nobody is alive and comes back on respawn only if it was not
        // hidden with O.
        if(alivePlayer == null)
		{
            ui2.SetActive(false);
            ammoUI.SetActive(false);
        }
        else if (!isUIHidden)
        {
            ui2.SetActive(true);
            ammoUI.SetActive(true);
        }

        if(alivePlayer != null)
		{
            currentCam = alivePlayer;
		}
        else
		{
            currentCam = cam;
		}

        // bulletType chooses the reserve shown: 1 explosive rounds, 2 lowCal, 3 buckShot; any
        // other value leaves both texts as they were.
        if (wep.bulletType == 1)
        {
            clipAmmo.text = wep.bulletsInClip.ToString();
            totalAmmo.text = ammo.explosiveRounds.ToString();
        }
        else if (wep.bulletType == 2)
        {
            clipAmmo.text = wep.bulletsInClip.ToString();
            totalAmmo.text = ammo.lowCal.ToString();
        }
        else if (wep.bulletType == 3)
        {
            clipAmmo.text = wep.bulletsInClip.ToString();
            totalAmmo.text = ammo.buckShot.ToString();
        }




        // M is ignored while paused.
        if (Input.GetKeyDown(KeyCode.M) && !isPaused)
        {
            ToggleMap();
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            isUIHidden = !isUIHidden;
            if (isUIHidden)
            {
                ui.SetActive(false);
                ui2.SetActive(false);
                ammoUI.SetActive(false);
            }
            else
            {
                ammoUI.SetActive(true);
                ui2.SetActive(true);
                ui.SetActive(true);
            }
        }

        if(Input.GetKeyDown(KeyCode.N))
        {
            musicOn = !musicOn;
            if (musicOn)
            {
                music.SetActive(true);
            }
            else
            {
                music.SetActive(false);
            }
        }

        // Slow motion runs at 0.3 time scale; Resume and Spectate clear isSlow and set the scale
        // back to 1.
        if(Input.GetButtonDown("SlowMotion") && !isPaused)
        {
            // Change the time scale to 0.3 (in slow motion) if not already in slow motion
            isSlow = !isSlow;
            if (isSlow)
            {
                Time.timeScale = 0.3f;
            }
            else
            {
                Time.timeScale = 1;
            }
        }


            // This indicator lights only while a player is alive; the others follow the command
            // state alone.
            if (comanding.isGoings && alivePlayer != null)
            {
                isGoing.GetComponent<Image>().color = Color.green;
            }
            else
            {
                isGoing.GetComponent<Image>().color = Color.grey;
            }

            if (comanding.hasTroops)
            {
                hasSquad.GetComponent<Image>().color = Color.green;
            }
            else
            {
                hasSquad.GetComponent<Image>().color = Color.grey;
            }

            if (comanding.guardMode)
            {
                isguardMode.GetComponent<Image>().color = Color.green;
            }
            else
            {
                isguardMode.GetComponent<Image>().color = Color.grey;
            }

            if (comanding.isLooseFollow)
            {
                 isLooseWandering.GetComponent<Image>().color = Color.green;
            }
            else
            {
                isLooseWandering.GetComponent<Image>().color = Color.grey;
            }

            if (comanding.isAiWander)
            {
                isAIWander.GetComponent<Image>().color = Color.green;
            }
            else
            {
                isAIWander.GetComponent<Image>().color = Color.grey;
            }


        if (alivePlayer != null)
        {
            squadCount.text = comanding.Units.Count.ToString();
        }
        else
        {
            squadCount.text = "0";
        }


        // When team1List is empty and blueScore is above 10, blueScore jumps to maxScore so the
        // next tick ends the match; the else branch sets redScore when team2List is empty, under
        // the same blueScore check.
        if (count.team1List.Count == 0 && blueScore > 10)
        {
            blueScore =(int) maxScore;
        }
        else if(count.team2List.Count == 0 && blueScore> 10)
        {
            redScore = (int)maxScore;
        }

        // The texts show the scores from before this tick, the winner check also uses them, and
        // the flag points are added afterwards. With blue at 998 and three blue flags, a tick
        // shows 998 and declares nothing, blue becomes 1001, and the next tick declares blue. Once
        // gameOver is set, no further ticks run and the scores stay fixed.
        if (Time.time > nextCheck && !gameOver)
		{
            
            blueText.text = blueScore.ToString();
            redText.text = redScore.ToString();
            nextCheck = Time.time + checkRate;
            if(blueScore >= maxScore)
            {
                
                gameOver = true;
                victoryBlue.SetActive(true);
                victoryText.text = "Colonist Victory";
                StartCoroutine(HideVictoryBanner());
                // The saved team decides, as at spawn, so a dead or spectating player counts too.
                if(PlayerPrefs.GetInt("team") != 1)
                {
                    PlayerPrefs.SetInt("Wins", PlayerPrefs.GetInt("Wins") + 1);
                }
                else
                {
                    PlayerPrefs.SetInt("Losses", PlayerPrefs.GetInt("Losses") + 1);
                }
                
                
                
            }
            else if(redScore >= maxScore)
            {
                gameOver = true;
                victoryRed.SetActive(true);
                victoryTexts.text = "British Victory";
                StartCoroutine(HideVictoryBanner());
                // Team 1 is the red side, as in the spawn choice in Start.
                if (PlayerPrefs.GetInt("team") == 1)
                {
                    PlayerPrefs.SetInt("Wins", PlayerPrefs.GetInt("Wins") + 1);
                }
                else
                {
                    PlayerPrefs.SetInt("Losses", PlayerPrefs.GetInt("Losses") + 1);
                }
            }
            // Flags tagged neither Red nor Blue add nothing.
            foreach (GameObject f in flags)
            {
                if (f.CompareTag("Red"))
                {
                    redScore++;
                }
                else if (f.CompareTag("Blue"))
                {
                    blueScore++;
                }
            }
        }

        // Escape is ignored while the map is open; it unlocks the cursor before toggling, and
        // Resume locks it again.
        if (Input.GetKeyDown(KeyCode.Escape) && !mapOpen)
        {
            Cursor.lockState = CursorLockMode.None;
            isPaused = !isPaused;
           if(isPaused)
            {
                Paused();
            }
            else
            {
                Resume();
            }
        }
        // Resume clears isPaused itself, so this path needs no toggle.
        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            Resume();
        }


    }

    public void OverLays()
    {
        overLay.SetTrigger("Hit");
    }

    public void CursorToggle()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Does nothing while the map is open; otherwise it freezes scaled time and turns off player
    /// input, leaving the cursor to the caller.
    /// </summary>
    void Paused()
    {
        if(!mapOpen)
        {
            Time.timeScale = 0;
            pauseMenu.SetActive(true);
            inputs.enabled = false;
            move.enabled = false;
            look.enabled = false;
        }
        
        
    }

    /// <summary>
    /// Also drops slow motion, so resuming always returns to normal speed.
    /// </summary>
    void Resume()
    {
        if (!mapOpen)
        {
            Time.timeScale = 1;
            isSlow = false;
            isPaused = false;
            pauseMenu.SetActive(false);
            inputs.enabled = true;
            move.enabled = true;
            look.enabled = true;
            Cursor.lockState = CursorLockMode.Locked;
            // While a cannon is in use, this turns the player's cameras and the input enabled just
            // above back off.
            if (currentCannon != null)
            {
                DisablePlayer();
            }
        }

    }

    void DebugResume()
    {
        Time.timeScale = 1;
        pauseMenu.SetActive(false);
        inputs.enabled = true;
        move.enabled = true;
        look.enabled = true;
        
    }

    public void DisablePlayerInput()
    {
        inputs.enabled = false;
        move.enabled = false;
        look.enabled = false;
    }
    public void EnablePlayerInput()
    {
        inputs.enabled = true;
        move.enabled = true;
        look.enabled = true;
        
    }

    /// <summary>
    /// Finds the player camera under the MouseLook object and the Empty component under that
    /// camera; both must exist, and the Empty object must carry a Camera.
    /// </summary>
    public void DisablePlayer()
    {
        Camera playerCamera = look.gameObject.GetComponentInChildren<Camera>();
        Empty empty = playerCamera.GetComponentInChildren<Empty>();
        Camera emptyCamera = empty.GetComponent<Camera>();
        playerCamera.enabled = false;
        emptyCamera.enabled = false;
        print(empty.name);
        inputs.enabled = false;
        move.enabled = false;
        look.enabled = false;
    }
    public void EnablePLayer()
    {
        Camera playerCamera = look.gameObject.GetComponentInChildren<Camera>();
        Empty empty = playerCamera.GetComponentInChildren<Empty>();
        Camera emptyCamera = empty.GetComponent<Camera>();
        playerCamera.enabled = true;
        emptyCamera.enabled = true;
        inputs.enabled = true;
        move.enabled = true;
        look.enabled = true;
    }
    /// <summary>
    /// Map and pause exclude each other: mapOpen blocks Escape and Resume until the map closes, and
    /// M does nothing while paused.
    /// </summary>
    public void ToggleMap()
    {
        
        // Opening unlocks the cursor and swaps the player camera and input for the map and map
        // camera, and closing reverses it; mapOpen flips only after the branch, so the branch
        // reads the old state.
        if (!mapOpen)
        {
            Cursor.lockState = CursorLockMode.None;
            Camera playerCamera = look.gameObject.GetComponentInChildren<Camera>();
            playerCamera.enabled = false;
            DisablePlayerInput();
            Map.SetActive(true);
            mapCamera.SetActive(true);
        }
        else
        {
            Camera playerCamera = look.gameObject.GetComponentInChildren<Camera>();
            playerCamera.enabled = true;
            Cursor.lockState = CursorLockMode.Locked;
            Map.SetActive(false);
            EnablePlayerInput();
            mapCamera.SetActive(false);
            
        }
        mapOpen = !mapOpen;

        
    }

    public void DisableReloadBar()
    {
        reloadBar.SetActive(false);
    }
    public void EnableReloadBar()
    {
        reloadBar.SetActive(true);
    }

    /// <summary>
    /// The player object is only dropped from alivePlayer, not deactivated here; Update then hides
    /// the player UI and currentCam falls back to the spectator camera.
    /// </summary>
    public void Die()
    {
        if(comanding.hasTroops)
        {
            comanding.CommandTroops();
        }
        Cursor.lockState = CursorLockMode.None;
		pauseMenu.SetActive(true);
        cam.SetActive(true);
        alivePlayer = null;
    }

    /// <summary>
    /// Only exits the cannon and turns off input; cameras stay as they are.
    /// </summary>
    public void Leave()
    {
        if(currentCannon != null)
        {
            currentCannon.LeaveCannon();
        }
        DisablePlayerInput();
        


    }

	/// <summary>
	/// Unlike Die, this closes the pause menu, restores normal time, relocks the cursor and
	/// deactivates the player object.
	/// </summary>
	public void Spectate()
	{
        if (currentCannon != null)
        {
            currentCannon.LeaveCannon();
        }
        if (comanding.hasTroops)
        {
            comanding.CommandTroops();
        }
        isPaused = false;
        pauseMenu.SetActive(false);
		cam.SetActive(true);
		Time.timeScale = 1;
        isSlow = false;
		if(alivePlayer != null)
		{
            alivePlayer.SetActive(false);
		}
		alivePlayer = null;
        Cursor.lockState = CursorLockMode.Locked;
    }

	/// <summary>
	/// Spawns a fresh player at the team spawn after leaving any cannon and closing the pause menu.
	/// </summary>
	public void ReDeploy()
	{
        if (currentCannon != null)
        {
            currentCannon.LeaveCannon();
        }
        isPaused = false;
        pauseMenu.SetActive(false);
		cam.SetActive(false);
        interactUI.DisabledInteract();
        // The old player is deactivated rather than destroyed, and FindObjectOfType skips inactive
        // objects by default, so the lookups below find the new instance's components.
        if (alivePlayer != null)
        {
            alivePlayer.SetActive(false);
        }
        alivePlayer = Instantiate(Player, playerSpawn.position, Quaternion.identity);
        alivePlayer.SetActive(true);
        inputs = FindObjectOfType<InputScript>();
        move = FindObjectOfType<PlayerMove>();
        look = FindObjectOfType<MouseLook>();
        comanding = FindObjectOfType<AiCommanding>();
        ammo = FindObjectOfType<AmmoCount>();
        // Re-enables input and locks the cursor, but only if the map is closed.
        Resume();
        
        
    }

	/// <summary>
	/// Same sequence as ReDeploy, but spawning at spawnPos and without the call to
	/// DisabledInteract.
	/// </summary>
	public void DeployHere()
	{
        isPaused = false;
        pauseMenu.SetActive(false);
        cam.SetActive(false);
        if (currentCannon != null)
        {
            currentCannon.LeaveCannon();
        }
        if (alivePlayer != null)
        {
            alivePlayer.SetActive(false);
        }
        alivePlayer = Instantiate(Player, spawnPos, Quaternion.identity);
        alivePlayer.SetActive(true);
        inputs = FindObjectOfType<InputScript>();
        move = FindObjectOfType<PlayerMove>();
        look = FindObjectOfType<MouseLook>();
        comanding = FindObjectOfType<AiCommanding>();
        ammo = FindObjectOfType<AmmoCount>();
        Resume();
	}

    public void Quit()
    {
        SceneManager.LoadScene("Menu");
    }
    /// <summary>
    /// WaitForSeconds counts scaled time, so at 0.3 speed the banner stays about 13.3 real seconds,
    /// and while the game is paused it does not count down.
    /// </summary>
    IEnumerator HideVictoryBanner()
    {
        yield return new WaitForSeconds(4);
        victoryBlue.SetActive(false);
        victoryRed.SetActive(false);
    }
}
