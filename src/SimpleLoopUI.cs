/*
 * Animates a UI element each frame with any mix of spin, vertical ping-pong and a circular orbit
 * around its Awake-time local position. Each enable picks a random radius and angular speed.
 * Disabling restores the start position unless rotate is on.
 */
using UnityEngine;

public class SimpleLoopUI : MonoBehaviour
{
    public bool rotate;
    public float rotateSpeed;
    public bool circularMotion;
    public int radius;
    public bool smallRadius;
    private float angle;
    public float motionSpeed;
    private float[] motionSpeedValues = { 2f, 2.25f, 2.5f, -2.25f, 2.5f, -2f };
    private Vector2 centre;
    public bool pingPong;
    public float startYpos;
    public float dist;
    public float pingPongSpeed;
    private RectTransform rectTransform;


    private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		centre = rectTransform.localPosition;
	}

    private void OnEnable()
    {
        if (smallRadius)
            radius = (int)Random.Range(5f, 15f);
        else
            radius = (int)Random.Range(15f, 18f);

        // The int overload excludes the max, so any of the six entries can be picked, and negative
        // ones orbit the other way.
        motionSpeed = motionSpeedValues[Random.Range(0, motionSpeedValues.Length)];
    }

    private void Update()
    {
        if (rotate)
        {
            rectTransform.Rotate(0, 0, rotateSpeed * Time.deltaTime);
        }

        if (pingPong)
        {
            // x is forced to 0, and y drops from startYpos by a value cycling between 0 and dist.
            rectTransform.localPosition = new Vector3(0, startYpos - Mathf.PingPong(Time.time * pingPongSpeed, dist), 0);
        }

        if (circularMotion)
        {
            angle += motionSpeed * Time.deltaTime;

            // At angle 0 the offset is (0, radius), so the orbit starts at the top of the circle.
            var offset = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * radius;
            rectTransform.localPosition = centre + offset;
        }
    }

    private void OnDisable()
    {
        if (!rotate)
            rectTransform.localPosition = centre;
    }
}
