using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each team's count of units still listed.
/// </summary>
public class ComandingMap : MonoBehaviour
{
    public Text redAlive;
    public Text blueAlive;

    private AIcount count;
    // Start is called before the first frame update
    void Start()
    {
        count = FindObjectOfType<AIcount>();
    }
    void Update()
    {
        // team1List is shown as the red count and team2List as the blue count.
        redAlive.text = count.team1List.Count.ToString();
        blueAlive.text = count.team2List.Count.ToString();
    }
}
