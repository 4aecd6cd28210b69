/*
 * Keeps this object over targetTransform each frame, copying its x and z while holding the y
 * captured in Start.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    private Transform thisTransform;
    public Transform targetTransform;
    private float yPos;

    private void Start()
    {
        thisTransform = transform;
        yPos = thisTransform.position.y;
    }

    private void Update()
    {
        thisTransform.position = new Vector3(targetTransform.position.x,
            yPos, targetTransform.position.z);
    }

}
