/*
 * Moves a camera between two preset local poses, and eases the object's own local position back to
 * a resting point. SwitchState picks the CoverPoint or NormalPoint transform and starts a
 * coroutine that eases thisCamera's local position and Euler angles toward that pose. Separately,
 * FixedUpdate pulls the object's local position toward the value captured in OnEnable and damps
 * myRigidbody's linear and angular velocity while doing so. If the offset grows past 2 units, it
 * snaps the object instead of gliding.
 */
using UnityEngine;
using System.Collections;

public class CharacterCamera : MonoBehaviour {

    public enum CamState { Normal, Cover};

    public Transform thisCamera;
    public CamState camState;

    public Transform NormalPoint;
    public Transform CoverPoint;

    bool inAnimation;
    Vector3 lastPos, lastRot;

    Vector3 desiredPosition;
    bool inLerp;
    float startTime;
    float journeyLength;
    Vector3 startPos;

    Transform target;
    public Rigidbody myRigidbody;

    void OnEnable()
    {
        // Captures the resting local position that FixedUpdate keeps returning to, so enabling the
        // object while it is displaced makes the displaced spot the new rest point.
        desiredPosition = transform.localPosition;
    }

    void FixedUpdate()
    {
        if (transform.localPosition != desiredPosition)
        {
            // Moves at up to 5 units per second; inside FixedUpdate, Time.deltaTime is the fixed
            // step, so a 0.02 s step moves at most 0.1 units.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, desiredPosition, 5 * Time.deltaTime);
            myRigidbody.velocity = Vector3.MoveTowards(myRigidbody.velocity, Vector3.zero, 2 * Time.deltaTime);
            myRigidbody.angularVelocity = Vector3.MoveTowards(myRigidbody.angularVelocity, Vector3.zero, 2 * Time.deltaTime);

            // Squared distance against 2*2 avoids a square root; an offset of (0, 0, 3) gives 9 >
            // 4 and triggers the snap.
            if ((transform.localPosition - desiredPosition).sqrMagnitude > 2 * 2)
            {
                if (target == null)
                {
                    target = GameManager.instance.player.transform;
                }
                // The snap takes y and z from the rest point but sets x to 0 rather than
                // desiredPosition.x.
                transform.localPosition = new Vector3(0, desiredPosition.y, desiredPosition.z);
            }
        }
    }

    public void SwitchState(CamState toState)
    {
        camState = toState;
        // Any state other than Cover uses NormalPoint.
        Transform point = toState == CamState.Cover ? CoverPoint : NormalPoint;
        // A running animation is not stopped here, so a quick second call starts another coroutine
        // writing the same pose each frame.
        StartCoroutine(CameraAnimation(point.localPosition, point.localEulerAngles));
    }

    IEnumerator CameraAnimation(Vector3 toPos, Vector3 toRot)
    {
        inAnimation = true;
        lastPos = thisCamera.localPosition;
        lastRot = thisCamera.localEulerAngles;

        Vector3 startPos = thisCamera.localPosition;
        Vector3 endPos = toPos;
        float elapsedTime = 0.0f;

        Vector3 startRot = thisCamera.localEulerAngles;
        Vector3 endRot = toRot;

        float duration = 0.2f;

        // Exits once within 0.1 units (0.01 squared) of the target position; rotation is not
        // checked, so if the camera already sits at the target position the rotation is not
        // animated.
        while ((thisCamera.localPosition - endPos).sqrMagnitude > .01f)
        {
            // sin(t/duration * pi/2) eases out: halfway through the 0.2 s, sin(pi/4) ≈ 0.71, so
            // about 71% of the distance is covered.
            thisCamera.localPosition = Vector3.Lerp(startPos, endPos, Mathf.Sin(elapsedTime / duration * Mathf.PI * 0.5f));
            // LerpAngle takes the short way round, so 350° to 10° passes through 0° instead of
            // sweeping back 340°.
            float angleX = Mathf.LerpAngle(startRot.x, endRot.x, Mathf.Sin(elapsedTime / duration * Mathf.PI * 0.5f));
            float angleY = Mathf.LerpAngle(startRot.y, endRot.y, Mathf.Sin(elapsedTime / duration * Mathf.PI * 0.5f));
            float angleZ = Mathf.LerpAngle(startRot.z, endRot.z, Mathf.Sin(elapsedTime / duration * Mathf.PI * 0.5f));
            thisCamera.localEulerAngles = new Vector3(angleX, angleY, angleZ);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        inAnimation = false;
        yield return null;
    }

    void OnCollisionEnter(Collision col)
    {
    }
}
