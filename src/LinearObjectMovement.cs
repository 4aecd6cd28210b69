/*
 * Moves the object forward at ObjectSpeed.objSpeed while canMove is set, and deactivates it once z
 * reaches -25.5. On leaving, a layer-8 object adds a miss unless in the Rainbow state, and any
 * object not tagged CoinGroup plays a talking sound.
 */
using UnityEngine;

public class LinearObjectMovement : MonoBehaviour {

    private Transform thisTransform;
    private PlayerStrike playerStrike;
    private RandomTalking randomTalking;
    /// <summary>
    /// Static, so one flag halts every instance; each Awake sets it back to true.
    /// </summary>
    public static bool canMove;

    private string coinGroup = "CoinGroup";

    private void Awake()
    {
        if(this.gameObject.layer == 8)
        {
            playerStrike = GameObject.Find("PlayerController").GetComponent<PlayerStrike>();
        }
        randomTalking = GameObject.Find("RandomTalking").GetComponent<RandomTalking>();
        canMove = true;
        thisTransform = transform;
    }

    private void Update ()
    {
        if (canMove)
        {
            thisTransform.Translate(Vector3.forward * ObjectSpeed.objSpeed * Time.deltaTime);
        }
	}

    private void LateUpdate()
    {
        if(thisTransform.position.z <= -25.5f)
        {
            if(this.gameObject.layer == 8 && GameStates.curState != GameStates.States.Rainbow)
            {
                playerStrike.IncreaseMissCount();
            }
            if (this.gameObject.tag != coinGroup)
            {
                randomTalking.PlayRandomTalkingSFX();
            }
            gameObject.SetActive(false);
        }
    }

}
