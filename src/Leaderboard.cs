using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scores from the leaderboard server: each score with how many players got it, shown highest
/// first on the leaderboard canvas.
/// </summary>
public class Leaderboard : MonoBehaviour
{
    public Dictionary<int, int> scores = new Dictionary<int, int>();
    public GameObject rowPrefab;
    public Transform rowsContainer;

    public void GetLeaderboard()
    {
        scores = LeaderboardServer.FetchScores();

        foreach (Transform row in rowsContainer)
        {
            Destroy(row.gameObject);
        }

        int position = 1;
        foreach (KeyValuePair<int, int> score in scores.OrderByDescending(s => s.Key))
        {
            GameObject row = Instantiate(rowPrefab, rowsContainer.position, Quaternion.identity) as GameObject;
            row.transform.parent = rowsContainer;
            row.name = "LeaderboardRow" + position;
            row.SetActive(true);
            row.GetComponentInChildren<Text>(true).text = position + ". " + score.Key + " (" + score.Value + " players)";
            position++;
        }
    }

    // The scores are fetched again after sending, so the sent score counts at once.
    public void SubmitScore(int score)
    {
        LeaderboardServer.Submit(score);
        GetLeaderboard();
    }

    public int CountHowManyUsersGotSoFar(int score)
    {
        int count = 0;
        foreach (KeyValuePair<int, int> entry in scores)
        {
            if (entry.Key >= score)
                count += entry.Value;
        }
        return count;
    }
}
