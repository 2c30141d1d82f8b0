/*
 * Assigns the arm's materials by team at start: if the Weapons object is tagged Team1 the arm gets
 * skin, red and white, and with any other tag it gets skin, blue and red.
 */
using UnityEngine;

public class ArmColior : MonoBehaviour {
    public Material white, blue, red,skin;
	Material[] mater;
	public SkinnedMeshRenderer arm;
	Weapons player;
	// Use this for initialization
	void Start () {
        arm = GetComponent<SkinnedMeshRenderer>();
        player =FindObjectOfType<Weapons>();
        if(player.CompareTag("Team1"))
        {
            if (arm != null)
            {
                mater = new Material[] { skin, red,white };
                arm.materials = mater;
            }
        }
        else
        {
			if (arm != null)
			{
				mater = new Material[] { skin, blue, red };
				arm.materials = mater;
			}

		}
	}
	
	
}
