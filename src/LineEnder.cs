/*
 * Clears isInLine on any AI whose object carries teamsTag when it enters this trigger; other
 * objects are ignored.
 */
using UnityEngine;

public class LineEnder : MonoBehaviour
{
    public string teamsTag;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == teamsTag)
        {
            AI bot = other.transform.GetComponent<AI>();
            if (bot != null)
            {
                print("this gets called");
                bot.isInLine = false;
            }
        }
    }
}
