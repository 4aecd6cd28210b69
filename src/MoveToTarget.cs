/*
 * Flies a coin with growing speed toward a point near the object named targetName. On arrival, it
 * adds one coin, optionally plays the collect sound, spawns small particles at the target and
 * deactivates itself. InitialisePosition must run before each flight, since it sets the end point
 * and resets speed and multiplier.
 */
using UnityEngine;

public class MoveToTarget : MonoBehaviour {

    private Transform thisTransform;
    private Transform target;
    private Vector3 targetPos;

    public string targetName;

    public float speed;
    public float minSpeed;
    public float maxSpeed;

    public float multiplier;
    public float minMultipler;
    public float maxMultiplier;
    public float multiplerIncreaseAmount;

    public GameObject smallCoinParticles;

    private Coins coins;
    private ObjectPooler pooler;
    private bool playAudio;

    private void Awake()
    {
        thisTransform = transform;
        target = GameObject.Find(targetName).transform;
        coins = GameObject.Find("Coins").GetComponent<Coins>();
        pooler = GameObject.Find("ObjectPooler").GetComponent<ObjectPooler>();
    }

    public void InitialisePosition(bool audio)
    {
        // The target's y and z are read only here, so later target movement is not followed; x is
        // random in 3.25 to 4.25.
        targetPos = new Vector3(Random.Range(3.25f, 4.25f), target.position.y, target.position.z);

        speed = minSpeed;
        multiplier = minMultipler;

        playAudio = audio;
    }

    private void Update()
    {
        if(speed < maxSpeed)
        {
            if(multiplier < maxMultiplier)
            {
                multiplier += multiplerIncreaseAmount;
            }
            // Acceleration grows per frame: multiplier 0.1 with increase 0.1 adds 0.2, then 0.3,
            // until either maximum is reached.
            speed += multiplier;
        }
        thisTransform.position = Vector3.MoveTowards(thisTransform.position, targetPos, speed * Time.deltaTime);

        if(thisTransform.position == targetPos)
        {
            coins.AddCoin(1);
            if (playAudio)
            {
                coins.PlayCoinCollect();
            }
            pooler.SpawnSmallCoinParticles(target);
            gameObject.SetActive(false);
        }
    }

}
