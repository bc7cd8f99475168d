/*
 * Keeps the room being played as currentRoom, reached through the static instance that Awake sets.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;
    public Room currentRoom;

    private void Awake()
    {
        instance = this;
    }
}
