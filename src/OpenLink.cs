/*
 * Opens the URL stored in linkToOpen with the platform's default handler.
 */
using UnityEngine;

public class OpenLink : MonoBehaviour {
    public string linkToOpen = "http://store.steampowered.com/app/775940/Rise_of_Liberty/";

    public void Open()
    {
        Application.OpenURL(linkToOpen);
    }

    
}
