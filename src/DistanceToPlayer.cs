/*
 * Every interval seconds, checks how far the player is ahead of this object along z. When that gap
 * first reaches minDist, fires thisEvent, plus extraEvent if callExtraEvent is set. Re-enabling
 * the object rearms it.
 */
using UnityEngine;
using UnityEngine.Events;

public class DistanceToPlayer : MonoBehaviour
{

    private Transform playerTransform;
    private Transform thisTransform;
    private float timer;
    private float distToPlayer;

    public float interval = .1f;
    public float minDist;
    public bool minDistReached;

    public UnityEvent thisEvent;

    public bool callExtraEvent;
    public UnityEvent extraEvent;


    private void Awake()
    {
        thisTransform = transform;
        playerTransform = GameObject.Find("PlayerController").transform;
    }

    private void OnEnable()
    {
        minDistReached = false;
        timer = 0;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= interval)
        {
            // Only z is compared, so sideways and height offsets are ignored; e.g. player at z 0
            // and object at z -12 gives 12.
            distToPlayer = playerTransform.position.z - thisTransform.position.z;
            if (distToPlayer >= minDist && !minDistReached)
            {
                thisEvent.Invoke();
                if (callExtraEvent)
                {
                    extraEvent.Invoke();
                }
                minDistReached = true;
            }
            timer = 0;
        }      
    }
}
