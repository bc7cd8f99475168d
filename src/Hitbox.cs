/*
 * Places a UI element at a target's screen position while the player is within 15 units of that
 * target. UpdateTarget does nothing until SetTarget has supplied a target, and SetVisible and
 * SetInvisible toggle the whole object.
 */
using UnityEngine;

public class Hitbox : MonoBehaviour {
    public Transform target;
    Enemy myEnemy;
    float diff;
    RectTransform thisRect;
    float falloff = 15f;

    void OnEnable()
    {
        thisRect = GetComponent<RectTransform>();
    }

    public void SetTarget(Transform tar)
    {
        target = tar;
        myEnemy = target.GetComponent<Enemy>();
    }

    public void UpdateTarget()
    {
        if (target == null)
            return;

        float sqrDistance = (GameManager.instance.player.transform.position - target.position).sqrMagnitude;
        // The limit is squared to 225, so at 16 units away (256) the method returns early and the
        // element stays where it last was.
        if (sqrDistance > falloff * falloff)
            return;

        // WorldToScreenPoint gives pixel coordinates, with the camera distance in z.
        Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
        thisRect.position = pos;
        Debug.Log(sqrDistance);
        Debug.Log(diff);
    }

    public void SetInvisible()
    {
        gameObject.SetActive(false);
    }

    public void SetVisible()
    {
        gameObject.SetActive(true);
    }
}
