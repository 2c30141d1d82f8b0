/*
 * Fires one of four animator triggers, chosen at random, when the object starts.
 */
using UnityEngine;

public class RandomDeath : MonoBehaviour
{
    public Animator anim;

    string[] animations = { "one", "two", "three", "four" };

    void Start()
    {
        anim.SetTrigger(animations[Random.Range(0, animations.Length)]);
    }
}
