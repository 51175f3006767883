using UnityEngine;

/// <summary>
/// The player's settings and belongings.
/// </summary>
public class GameSettings : MonoBehaviour
{
    public static GameSettings instance;

    public int cans;
    public int twitterCansReward = 10;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Gives the reward for sharing the game.
    /// </summary>
    public void AddTwitterCans()
    {
        cans += twitterCansReward;
    }
}
