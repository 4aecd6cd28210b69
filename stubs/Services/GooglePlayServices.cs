// Stand-in for the game's Google Play Games services wrapper (sign-in, leaderboards, achievements).
// It is a stand-in: no network, nothing drawn. Best scores and achievements are kept in memory.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePlayServices
{
    public static GooglePlayServices instance = new GooglePlayServices();

    /// <summary>Best score posted to each board, and the achievements unlocked (test side).</summary>
    public int highscore { get; private set; }
    public int totalPins { get; private set; }
    public int totalCoins { get; private set; }
    public HashSet<int> achievements { get; } = new HashSet<int>();

    public void UpdateHighscoreLeaderboard(int score)
    {
        highscore = System.Math.Max(highscore, score);
        Debug.Log("[play] highscore leaderboard posted " + score + ", best " + highscore);
    }

    public void UpdateTotalPinsLeaderboard(int score)
    {
        totalPins = System.Math.Max(totalPins, score);
        Debug.Log("[play] total pins leaderboard posted " + score + ", best " + totalPins);
    }

    public void UpdateTotalCoinsLeaderboard(int score)
    {
        totalCoins = System.Math.Max(totalCoins, score);
        Debug.Log("[play] total coins leaderboard posted " + score + ", best " + totalCoins);
    }

    public void UnlockAchievement(int id)
    {
        achievements.Add(id);
        Debug.Log("[play] achievement unlocked: " + id);
    }

    public void ShowLeaderboards()
    {
        string unlocked = string.Join(", ", achievements.OrderBy(a => a));
        Debug.Log("[play] leaderboards: highscore " + highscore + ", total pins " + totalPins
            + ", total coins " + totalCoins + "; achievements: [" + unlocked + "]");
    }
}
