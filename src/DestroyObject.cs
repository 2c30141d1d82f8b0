using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Wait());
    }

    /// <summary>
    /// Deactivates rather than destroys, 200 seconds after Start.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(200f);
        gameObject.SetActive(false);
    }
}
