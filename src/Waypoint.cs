/*
 * Trigger volume that sends each passing AI tagged Team1s or Team2s to a random next waypoint from
 * possiblePoints; end points do nothing.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public int[] possiblePoints;
    public bool isEndPoint;
    private int randomPoint;

    private void OnTriggerEnter(Collider other)
    {
        if (isEndPoint == false)
        {
            if (other.CompareTag("Team1s") || other.CompareTag("Team2s"))
            {
                var ai = other.transform.GetComponent<AI>();
                randomPoint = UnityEngine.Random.Range(0, possiblePoints.Length);
                // The random index is compared with lastWayPoint, and on a match the AI keeps its
                // current waypoint.
                if (randomPoint != ai.lastWayPoint)
                {
                    ai.whatWaypoint = possiblePoints[randomPoint];
                }
            }
        }
    }
}
