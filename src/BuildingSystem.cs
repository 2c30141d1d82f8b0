/*
 * Shows the build marker only while B is held.
 */
using UnityEngine;

public class BuildingSystem : MonoBehaviour
{
    [SerializeField] private Transform buildPoint;
    [SerializeField] private GameObject baricade;
    [SerializeField] private GameObject buildMarker;
    Collision collide;
    [SerializeField] private Material green;
    [SerializeField] private Material red;
    CanPlaceObject place;
    private void Start()
    {
        place = buildMarker.GetComponent<CanPlaceObject>();
    }
    // Update is called once per frame
    void Update()
    {

        if (Input.GetKey(KeyCode.B))
        {
            buildMarker.SetActive(true);
        }
        else
        {
            // Runs on every frame that B is up, so canPlace is reset on each of those frames, not
            // only on release.
            place.canPlace = false;
            buildMarker.SetActive(false);
        }

    }



}
