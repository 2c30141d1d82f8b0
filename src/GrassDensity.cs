/*
 * Declares an empty component that holds no state and runs no code.
 */
using UnityEngine;

public class GrassDensity : MonoBehaviour {

}
