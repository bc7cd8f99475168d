using UnityEngine;

public class Player : MonoBehaviour
{
    public enum PlayerState { Normal, InCover, FiringInCover }

    public PlayerState playerState;
    public float Health;
    public Character animationCharacter;

    /// <summary>
    /// The hit that takes Health to 0 or below plays the death once; hits after it are ignored.
    /// </summary>
    public void GetDamage(float damage, Transform attacker)
    {
        if (Health <= 0) { return; }
        Health -= damage;
        if (Health <= 0)
        {
            animationCharacter.Death();
        }
    }
}
