/*
 * Stores this button's weaponId in the primary or secondary slot, depending on ToggleCursor's
 * current mode, then has ToggleCursor save both slots.
 */
using UnityEngine;

public class WeaponSelect : MonoBehaviour {
    public int weaponId;
    ToggleCursor cursor;
	// Use this for initialization
	void Start () {
        cursor = FindObjectOfType<ToggleCursor>();
    }
	
    public void Pick()
    {
        print("yesh");
        if (cursor.pickingPrimary)
        {
            cursor.primaryWeapon = weaponId;
        }
        else
        {
            cursor.secondaryWeapon = weaponId;
        }
        cursor.PickWeapon();
    }

}
