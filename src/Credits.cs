/*
 * Switches between the credits panel and the main menu. Opening credits first closes the options
 * panel through Options.ToggleOptions when it is open, so only one panel shows at a time. isActive
 * mirrors whether credits are showing.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public bool isActive;

    public Options option;
    public GameObject creditsMenu;
    public GameObject mainMenu;
    public GameObject[] otherMenus;

    void Start()
    {
    }
    public void ToggleCredits()
    {

        if (!creditsMenu.activeSelf)
        {
            if (option != null)
            {
                if (option.isMenuEnabled == true)
                {
                    option.ToggleOptions();
                }
            }
            isActive = true;
            creditsMenu.SetActive(true);

            mainMenu.SetActive(false);

        }
        else
        {
            isActive = false;

            creditsMenu.SetActive(false);

            mainMenu.SetActive(true);
        }
    }
}
