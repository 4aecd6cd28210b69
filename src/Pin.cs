using UnityEngine;

/// <summary>
/// A pooled pin. Starts on layer 8, which LinearObjectMovement counts as a miss when it passes
/// the ball; HitForce knocks it away and off that layer.
/// </summary>
public class Pin : MonoBehaviour {

    public float upForce = 12f;
    public float sideForce = 6f;
    public float gravity = 30f;
    public float spinSpeed = 720f;

    Transform thisTransform;
    Vector3 velocity;
    bool isHit;

    float startYpos;
    Quaternion startRotation;

    const int pinLayer = 8;
    int hitLayer;

    void Awake()
    {
        thisTransform = transform;
        startYpos = thisTransform.localPosition.y;
        startRotation = thisTransform.localRotation;

        hitLayer = LayerMask.NameToLayer("HitPin");

        // Needs the player active when the pin is made, so its collision knows this pin.
        GameObject.Find("PlayerController").GetComponent<PlayerCollision>().UpdatePinComponents(this);
    }

    void OnEnable()
    {
        // A pooled pin comes back standing at its starting height, and counts as a miss again.
        isHit = false;
        gameObject.layer = pinLayer;
        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x, startYpos, thisTransform.localPosition.z);
        thisTransform.localRotation = startRotation;
    }

    public void HitForce()
    {
        // Flies up and to a random side; LinearObjectMovement still carries it back along z.
        velocity = new Vector3(Random.Range(0, 2) == 0 ? -sideForce : sideForce, upForce, 0f);
        isHit = true;
        gameObject.layer = hitLayer;
    }

    void Update()
    {
        if (isHit)
        {
            velocity.y -= gravity * Time.deltaTime;
            thisTransform.position += velocity * Time.deltaTime;
            thisTransform.Rotate(0f, 0f, spinSpeed * Time.deltaTime);
        }
    }

}
