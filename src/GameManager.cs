using UnityEngine;

/// <summary>
/// Holds the player for the scripts that reach it through the instance, and starts the game on the
/// first frame.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public Player player;
    public bool GameStarted;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        GameStarted = true;
    }
}
