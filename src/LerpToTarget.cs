/*
 * Moves a transform toward a target's world or local position once StartMoving is called. The
 * target is assigned directly or found by name in Awake, and its position is captured on each
 * enable. When reset is set, each enable stops motion until StartMoving runs again.
 */
using UnityEngine;

public class LerpToTarget : MonoBehaviour
{
	private Transform thisTransform;
	private float lerpTime;
	public float maxTime;
	public Transform targetPos;
	public bool canMove;
	public string targetName;
	public bool reset;
    private Vector3 newPos;
    public bool isLocal;

	
	private void Awake()
	{
		thisTransform = transform;
		
		if (targetName != string.Empty)
			targetPos = GameObject.Find(targetName).transform;
	}

    private void OnEnable()
    {
        lerpTime = 0;
        
        if (reset)
			canMove = false;

        // The captured position is not refreshed while moving, so later target movement is not
        // followed.
        if (!isLocal)
        {
            newPos = targetPos.position;
        }
        else
        {
            newPos = targetPos.localPosition;
        }
    }
	
	public void StartMoving()
	{
		lerpTime = 0;
		canMove = true;
	}
	
	private void Update()
	{
		if (canMove)
		{
            if (!isLocal)
            {
                lerpTime += Time.deltaTime / maxTime;
                // Lerp clamps t at 1, so the transform reaches newPos after maxTime seconds; e.g.
                // maxTime 0.5 arrives in half a second.
                thisTransform.position = Vector3.Lerp(thisTransform.position, newPos, lerpTime);
            }
            else
            {
                lerpTime += Time.deltaTime / maxTime;
                thisTransform.localPosition = Vector3.Lerp(thisTransform.localPosition, newPos, lerpTime);
            }
        }
	}
}
