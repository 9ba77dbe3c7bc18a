/*
 * Serializable records for the saved leaderboard: one player's name, phone and score, plus the
 * wrapper list that GameManager writes and reads with JsonUtility.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public string name;
    public string phone;
    public int score;

    public PlayerData(string name, string phone, int score)
    {
        this.name = name;
        this.phone = phone;
        this.score = score;
    }
}

[System.Serializable]
public class LeaderboardData
{
    public List<PlayerData> players = new List<PlayerData>();

    public LeaderboardData()
    {
        players = new List<PlayerData>();
    }
}
