/*
 * Follows the player between three lane positions. Every 0.2 s it picks the target from the
 * player's x, and each frame it eases toward that target. JumpImpact is a coroutine that briefly
 * dips the camera's height and raises it back, running alongside the per-frame easing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public Transform[] camPositions;
    private Transform thisTransform;
    private Vector3 targetPos;
    public float camLerpSpeed;
    public Transform playerTransform;
    private float timer;
    private float interval = 0.2f;

    public Transform camChildTransform;
    private WaitForEndOfFrame wait = new WaitForEndOfFrame();
    public float targetYpos;
    private float lerpTime;

    // Use this for initialization
    void Start()
    {
        thisTransform = transform;
        targetPos = camPositions[0].position;
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        // Lanes are checked only every 0.2 s, so a change can be noticed up to that late; x at
        // 1.15 or above picks the right position, -1.15 or below the left, anything between the
        // middle.
        if (timer >= interval)
        {
            // Right Camera
            if (playerTransform.position.x >= 1.15f)
            {
                // The target keeps its resting y, so a lane change moves only x and z.
                targetPos = new Vector3(camPositions[1].position.x, targetPos.y, camPositions[1].position.z);
            }

            // Left Camera
            else if (playerTransform.position.x <= -1.15f)
            {
                targetPos = new Vector3(camPositions[2].position.x, targetPos.y, camPositions[2].position.z);
            }
            else // Mid camera
            {
                targetPos = new Vector3(camPositions[0].position.x, targetPos.y, camPositions[0].position.z);
            }

            timer = 0;
        }

        // Moves a fixed fraction of the remaining distance each frame: with camLerpSpeed 5 at 60
        // fps about 8 percent, so the camera slows as it nears the target.
        thisTransform.position = Vector3.Lerp(thisTransform.position, targetPos, camLerpSpeed * Time.deltaTime);
    }

    public IEnumerator JumpImpact()
    {
        lerpTime = 0;
        targetYpos = 7.3f;

        while (thisTransform.position.y != 7.3f)
        {
            // Dividing by 0.05 makes the fraction reach 1 after about 0.05 s; Mathf.Lerp clamps it
            // there, so y is then set exactly to 7.3 and the loop ends.
            lerpTime += Time.deltaTime / 0.05f;

            float yPos = Mathf.Lerp(thisTransform.position.y, targetYpos, lerpTime);
            Vector3 lowPos = new Vector3(thisTransform.position.x, yPos, thisTransform.position.z);
            thisTransform.position = lowPos;
            // Waiting for end of frame applies this height after Update's easing for the same
            // frame, which also pulls y toward targetPos.y.
            yield return wait;
        }

        targetYpos = 7.75f;
        lerpTime = 0;

        while (thisTransform.position.y != 7.75f)
        {
            // The rise back to 7.75 works the same way but over about 0.5 s.
            lerpTime += Time.deltaTime / 0.5f;
            float yPos = Mathf.Lerp(thisTransform.position.y, targetYpos, lerpTime);
            Vector3 regPos = new Vector3(thisTransform.position.x, yPos, thisTransform.position.z);
            thisTransform.position = regPos;
            yield return wait;
        }
    }
}
