/*
 * Holds the player's reserve rounds for each of the three ammunition types.
 */
using UnityEngine;

public class AmmoCount : MonoBehaviour
{
    public int explosiveRounds = 4;
    public int lowCal = 20;
    public int buckShot = 10;
}
