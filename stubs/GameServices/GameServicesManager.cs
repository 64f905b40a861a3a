// Stand-in for the game-services plugin's manager: local player sign-in and leaderboards.
using System.Collections.Generic;
using UnityEngine;

public class GameServicesManager : MonoBehaviour
{
    public static GameServicesManager Instance;
    bool m_connected;
    readonly Dictionary<int, long> m_best = new Dictionary<int, long>();

    void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
    }

    void Start()
    {
        m_connected = true;
        Debug.Log("Game services: local player signed in");
    }

    public bool IsPlayerConnected() => m_connected;

    // Keeps the best score per leaderboard.
    public void SumbitScore(long score, int leaderboardIndex)
    {
        if (!m_connected) { Debug.Log("Game services: score not submitted, no player signed in"); return; }
        if (!m_best.TryGetValue(leaderboardIndex, out var best) || score > best) m_best[leaderboardIndex] = score;
        Debug.Log("Game services: score " + score + " submitted to leaderboard " + leaderboardIndex);
    }

    public void DisplayLeaderboard()
    {
        Debug.Log("Game services: leaderboards");
        foreach (var entry in m_best) Debug.Log("Leaderboard " + entry.Key + " best score: " + entry.Value);
    }
}
