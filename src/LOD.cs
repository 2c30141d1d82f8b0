using UnityEngine;

/// <summary>
/// Holds the skinned renderer and the alternative meshes.
/// </summary>
public class LOD : MonoBehaviour
{
    public Mesh[] lods;
    SkinnedMeshRenderer rend;
    float distance;
    Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<SkinnedMeshRenderer>();
    }
}
