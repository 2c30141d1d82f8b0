/*
 * Runs the settings panel. It lists the screen resolutions, restores saved settings into the
 * controls and applies them, and stores each change the player makes in PlayerPrefs. Start must
 * run before the setters, since SetResolution reads the resolutions array and SetGrass uses the
 * terrain that Start finds. Audio values go to exposed AudioMixer parameters, and grass density
 * goes straight to the scene's Terrain. The draw and sensitivity values are only stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
public class Options : MonoBehaviour
{
    public AudioMixer audioMixer;
    public bool isMenuEnabled;
    public GameObject optionMenu;
    /// <summary>
    /// Snapshot of Screen.resolutions; dropdown entries share its indices, so SetResolution can
    /// index it directly.
    /// </summary>
    private Resolution[] resolutions;
    public Slider sensitivity;
    public Slider VolumeSlider;

    public Slider musicVolume;

    public Slider grassSlider;
    public Dropdown Quality;
    public Slider drawSlider;
    public Dropdown ResolutionDropDown;
    private Terrain ter;
    private QualitySettings qualtiy;
    void Start()
    {
        resolutions = Screen.resolutions;

        ResolutionDropDown.ClearOptions();
        ter = FindObjectOfType<Terrain>();

        List<string> options = new List<string>();
        int currentResolutionindex = 0;
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            options.Add(option);
            // Screen.resolutions can list one size several times at different refresh rates, and
            // the last matching entry is the one selected.
            if (resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionindex = i;
            }
        }
        ResolutionDropDown.AddOptions(options);
        ResolutionDropDown.value = currentResolutionindex;
        ResolutionDropDown.RefreshShownValue();
        // No saved Grass value counts as first launch, so every setting is written with its
        // default.
        if (!PlayerPrefs.HasKey("Grass"))
        {
            PlayerPrefs.SetFloat("Sensitivity", 0.8f);
            // These defaults are the same ones SetQuality writes when Sensitivity reads 0.
            PlayerPrefs.SetInt("Quality", 5);
            PlayerPrefs.SetFloat("Volumes", 0);
            PlayerPrefs.SetFloat("MusicVolumes", 0);
            PlayerPrefs.SetFloat("Grass", 1f);
            PlayerPrefs.SetFloat("Draw", 0.7f);
        }
        // Each saved value is pushed into its control; quality, both volumes and grass are also
        // applied to the engine.
        sensitivity.value = PlayerPrefs.GetFloat("Sensitivity");

        Quality.value = PlayerPrefs.GetInt("Quality");
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality"));

        VolumeSlider.value = PlayerPrefs.GetFloat("Volumes");
        // The slider value is handed to the mixer unchanged, so slider and parameter share one
        // range.
        audioMixer.SetFloat("Volume", PlayerPrefs.GetFloat("Volumes"));

        musicVolume.value = PlayerPrefs.GetFloat("MusicVolumes");
        audioMixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("MusicVolumes"));

        ter.detailObjectDensity = PlayerPrefs.GetFloat("Grass");
        grassSlider.value = PlayerPrefs.GetFloat("Grass");
        drawSlider.value = PlayerPrefs.GetFloat("Draw");
    }
    /// <summary>
    /// Only stores the value; nothing here applies it.
    /// </summary>
    public void SetDraw(float draw)
    {
        PlayerPrefs.SetFloat("Draw", draw);
    }
    public void SetGrass(float dense)
    {
        PlayerPrefs.SetFloat("Grass", dense);
        // Reads the value back from PlayerPrefs to apply it, so the terrain and the saved value
        // agree.
        ter.detailObjectDensity = PlayerPrefs.GetFloat("Grass");
    }
    public void SensitivitySlider()
    {
        PlayerPrefs.SetFloat("Sensitivity", sensitivity.value);
    }
    public void SetVolume(float volume)
    {
        audioMixer.SetFloat("Volume", volume);
        PlayerPrefs.SetFloat("Volumes", volume);
    }
    public void SetMusicVolume(float volume)
    {
        audioMixer.SetFloat("MusicVolume", volume);
        PlayerPrefs.SetFloat("MusicVolumes", volume);
    }
    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
        PlayerPrefs.SetInt("Quality", qualityIndex);
    }
    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;

    }
    /// <summary>
    /// The index comes from the dropdown, and the current fullscreen state is kept.
    /// </summary>
    public void SetResolution(int resolutioned)
    {
        Resolution resolution = resolutions[resolutioned];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }
    /// <summary>
    /// Flips isMenuEnabled and the panel together; Credits calls this to close the panel before it
    /// opens.
    /// </summary>
    public void ToggleOptions()
    {
        if (!isMenuEnabled)
        {
            optionMenu.SetActive(true);
            isMenuEnabled = true;
        }
        else
        {
            isMenuEnabled = false;
            optionMenu.SetActive(false);
        }
    }
}
