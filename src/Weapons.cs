/*
 * Builds the player's two loadout weapons and switches between them. Start reads the primary and
 * secondary indices from PlayerPrefs, instantiates those entries of the ToggleCursor allWeapons
 * list under weaponHolder, hides both and then shows weapon one. Weapon1 and Weapon2 each show one
 * instance, hide the other, activate its Weapon component and report it to LocalAnimation and
 * ToggleCursor.
 */
using UnityEngine;
using UnityEngine.UI;
public class Weapons : MonoBehaviour
{

    int currentWeapon = 1;

    int weapon1 = 1;
    int weapon2 = 2;

    GameObject weapon1s;
    GameObject weapon2s;
    int weapon3;
    public GameObject weaponHolder;
    public string mytag;
    ToggleCursor cursors;
    LocalAnimation anims;
    void Start()
    {
        anims = gameObject.GetComponent<LocalAnimation>();
        cursors = FindObjectOfType<ToggleCursor>();

        // PlayerPrefs.GetInt returns 0 for a missing key, so without a saved loadout both slots
        // use allWeapons entry 0.
        weapon1 = PlayerPrefs.GetInt("PrimaryWeapon");
        weapon2 = PlayerPrefs.GetInt("SecondaryWeapon");

        mytag = gameObject.tag;
        Vector3 pos = weaponHolder.transform.position;
        weapon1s = Instantiate(cursors.allWeapons[weapon1], pos, Quaternion.Euler(0, 93, 0));
        weapon1s.transform.parent = weaponHolder.transform;
        weapon1s.SetActive(false);
        weapon2s = Instantiate(cursors.allWeapons[weapon2], pos, Quaternion.Euler(0, 93, 0));
        weapon2s.transform.parent = weaponHolder.transform;
        weapon2s.SetActive(false);
        // currentWeapon starts at 1, so Start always shows weapon one.
        if (currentWeapon == 1)
        {
            Weapon1();
        }
        else if (currentWeapon == 2)
        {
            Weapon2();
        }
    }
    public void Weapon1()
    {
        currentWeapon = 1;
        weapon1s.SetActive(true);
        weapon2s.SetActive(false);
        // Taken from the weapon just enabled, so no other Weapon in the scene is returned.
        var weapon = weapon1s.GetComponentInChildren<Weapon>();
        if (weapon != null)
        {
            weapon.OnActive();

        }
        anims.NewWeapon();
        // wep is set even when the instance has no Weapon, which leaves it null.
        cursors.wep = weapon;


    }
    public void Weapon2()
    {
        print("called4");
        currentWeapon = 2;
        weapon1s.SetActive(false);
        weapon2s.SetActive(true);
        var weapon = weapon2s.GetComponentInChildren<Weapon>();
        if (weapon != null)
        {
            print("called4");
            weapon.OnActive();
        }
        anims.NewWeapon();
        cursors.wep = weapon;

    }
    public void Weapon3()
    {

    }
}
