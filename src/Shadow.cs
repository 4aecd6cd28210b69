/*
 * Each frame, resets the shadow's world y to its height at Start. x and z are left to whatever
 * else moves it.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {

    Transform thisTransform;

    public Transform playerTransform;

    float yPos;

    void Start()
    {
        thisTransform = transform;

        yPos = thisTransform.position.y;
    }

    void Update()
    {
        thisTransform.position = new Vector3(thisTransform.position.x, yPos, thisTransform.position.z);
    }

}
