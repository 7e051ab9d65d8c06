/*
 * Tracks the order in which cars pass one checkpoint trigger, to show the player's position. Every
 * entering collider advances i. Cars tagged AI1 to AI6 or Player also advance rank, and only the
 * player's crossing updates pos. Seven tagged crossings put rank back to 0 and hide Checkpoint2.
 * Checkpoint is shown on the first entry of each cycle of seven on i.
 */
using UnityEngine;
using UnityEngine.UI;
public class CheckPointEleven : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances of this class count together.
    /// </summary>
    static int rank;
    public Text pos;//Text Of Position
    public GameObject Checkpoint;//End Of Check Points
    public GameObject Checkpoint2;//Start Of CheckPoint
    static int i = 0;
    static int j = 0;
    private void OnTriggerEnter(Collider other)
    {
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
            // The shown value counts the player along with every tagged car already through: one
            // AI car ahead gives 2.
            pos.text = rank.ToString();
            Debug.Log(other.gameObject.name + "is At" + rank);
        }
        if (rank == 7)
        {
            rank = 0;
            Checkpoint2.SetActive(false);
        }
        // Resetting i at 7 makes the eighth entry read 1 again and turn Checkpoint back on.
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
