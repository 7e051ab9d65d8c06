/*
 * Records the order in which cars reach this trigger and displays the player's place. Any entering
 * collider raises i, but only AI1 to AI6 and Player tags raise rank, and a Player entry puts rank
 * into pos. Because the counters are static, every object with this component feeds one shared
 * tally.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckPointTwentyTwo : MonoBehaviour
{
    private static int rank;
    public UnityEngine.UI.Text pos;
    public GameObject Checkpoint, Checkpoint2;
    private static int i = 0, j = 0;

    private void OnTriggerEnter(Collider other)
    {
        // Raised on every entry, tagged or untagged.
        i++;
        j++;
        if (other.gameObject.CompareTag("AI1"))
        {
            rank++;
            Debug.Log(other.gameObject.name + "is At" + rank);
        }
        else if (other.gameObject.CompareTag("AI2"))
        {
            rank++;
            Debug.Log(other.gameObject.name + "is At" + rank);
        }
        else if (other.gameObject.CompareTag("AI3"))
        {
            rank++;
            Debug.Log(other.gameObject.name + "is At" + rank);
        }
        else if (other.gameObject.CompareTag("AI4"))
        {
            rank++;
            Debug.Log(other.gameObject.name + "is At" + rank);
        }
        else if (other.gameObject.CompareTag("AI5"))
        {
            rank++;
            Debug.Log(other.gameObject.name + "is At" + rank);
        }
        else if (other.gameObject.CompareTag("AI6"))
        {
            rank++;
            Debug.Log(other.gameObject.name + "is At" + rank);
        }
        else if (other.gameObject.CompareTag("Player"))
        {
            rank++;
            pos.text = rank.ToString();
            Debug.Log(other.gameObject.name + "is At" + rank);
        }

        // Evaluated after pos is written, so a player entering seventh shows 7 before rank drops
        // to 0 and Checkpoint2 deactivates.
        if (rank == 7)
        {
            rank = 0;
            Checkpoint2.SetActive(false);
        }
        // Done before the i == 1 check, so entries 1, 8, 15 and so on each turn Checkpoint on.
        if (i == 7)
        {
            i = 0;
        }
        if (i == 1)
        {
            Checkpoint.SetActive(true);
        }
    }

    /// <summary>
    /// The counts are static and outlive the scene, so they restart when it unloads, ready for the
    /// next race.
    /// </summary>
    private void OnDestroy()
    {
        rank = 0;
        i = 0;
        j = 0;
    }
}
