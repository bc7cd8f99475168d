/*
 * Trigger volume that registers itself with CoverManager when the player enters it while facing
 * it, and deregisters on exit. SetAxis only stores an axis, a sign and a direction.
 */
using UnityEngine;

public class Cover : MonoBehaviour {
    public enum Axis { X, Y, Z };
    public bool Jumpable;
    public Axis myAxis;
    public bool positiveAxis;
    public Vector3 myDir;

    public void SetAxis(Axis newAxis, bool posAxis, Vector3 dir)
    {
        myAxis = newAxis;
        positiveAxis = posAxis;
        myDir = dir;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Transform playerTransform = other.gameObject.transform;
            Vector3 dirPlayerfacing = playerTransform.TransformDirection(Vector3.forward);
            Vector3 toDir = transform.position - playerTransform.position;
            // A positive dot product means the cover's centre lies within 90° of the player's
            // forward direction, so backing or sidestepping in does not register.
            float dot = Vector3.Dot(dirPlayerfacing, toDir);

            if (dot > 0)
            {
                CoverManager.instance.SetCover(this);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Removal runs on every player exit, even if entry did not register this cover.
            CoverManager.instance.RemoveCover(this);
        }
    }
}
