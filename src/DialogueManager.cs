/*
 * Runs a pin dialogue. GetNearestPin picks the Pin with the smallest z. If that pin sits at ground
 * level between 25 and 75 units ahead and is active, MoveCamToPin eases the camera toward it and
 * fires the pin's DialogueTrigger once it is close enough. StartDialogue then types a random
 * sentence into the given Text letter by letter. ExitDialogue resets the camera, clears zPositions
 * and stops the camera coroutine, and it must run before the next GetNearestPin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{
    private Text dialogueText;
    public string[] sentences;
    private int voiceCount;

    WaitForSeconds letterWait = new WaitForSeconds(0.035f);

    public Transform playerStartPoint;
    public Transform camTransform;
    public Quaternion camStartRot;
    public GameManager gm;
    public List<float> zPositions = new List<float>();

    WaitForEndOfFrame wait = new WaitForEndOfFrame();
    private float decreaseTime;
    WaitForSeconds dialogueWait = new WaitForSeconds(0.45f);
    WaitForSeconds rewardBarWait = new WaitForSeconds(1.5f);
    WaitForSeconds waitForAnim = new WaitForSeconds(0.325f);
    /// <summary>
    /// The coroutine's name is stored so it can be started by string; stopping it by the same
    /// string in ExitDialogue works only because it was started that way.
    /// </summary>
    private string moveCamToPin = "MoveCamToPin";
    private bool hasReached;
    private GameObject curPin;

    private void Start()
    {
        camStartRot = camTransform.localRotation;
    }

    public void GetNearestPin()
    {
        Pin[] allPins = FindObjectsOfType<Pin>();
        if (allPins.Length > 0)
        {
            for (int i = 0; i < allPins.Length; i++)
            {
                zPositions.Add(allPins[i].transform.position.z);
            }

            //find the lowest value
            curPin = allPins[GetLowestDistanceIndex()].gameObject;

            Vector3 pos = curPin.transform.position;

            //is it time for moveCamToPin
            if (pos.y == 0 && pos.z <= 75 && pos.z >= 25 && curPin.activeInHierarchy)
            {
                // The longer 1.5 s wait applies only on the camera path; the other branches wait
                // 0.75 s.
                rewardBarWait = new WaitForSeconds(1.5f);
                StartCoroutine(moveCamToPin);
            }
            else
            { 
                rewardBarWait = new WaitForSeconds(0.75f);
                StartCoroutine(ActivateRewardBar());
                
            }
        }
        else
        {
            rewardBarWait = new WaitForSeconds(0.75f);
            StartCoroutine(ActivateRewardBar());
        }
    }

    /// <summary>
    /// Linear scan that returns the index of the smallest z; on ties the earlier pin wins. The list
    /// must hold at least one entry.
    /// </summary>
    private int GetLowestDistanceIndex()
    {
        float min = zPositions[0];
        int minIndex = 0;

        if (zPositions.Count > 1)
        {
            for (int i = 1; i < zPositions.Count; i++)
            {
                if (zPositions[i] < min)
                {
                    min = zPositions[i];
                    minIndex = i;
                }
            }
        }

        return minIndex;
    }

    private IEnumerator MoveCamToPin()
    {
        yield return dialogueWait;
         
        float zPos = curPin.transform.position.z - 7.5f;
        // The target is 7.5 units in front of the pin, halfway to its x, at a fixed height.
        float xPos = curPin.transform.position.x / 2f;
        Vector3 targetPoint = new Vector3(xPos, -1.75f, zPos);
        Quaternion newRot = Quaternion.Euler(Vector3.zero);

        //Time to move
        decreaseTime = 0.0f;
        float posReachDist = 0.5f;
        float rotReachDist = 0.5f;
        hasReached = false;

        while (camTransform.localPosition.z != targetPoint.z || camTransform.localRotation.x != newRot.x)
        {
            // The lerp factor grows by deltaTime/8 each frame, so it reaches 1 after about 8
            // seconds and the camera closes in faster as it goes.
            decreaseTime += Time.deltaTime / 8;
            camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, targetPoint, decreaseTime);
            camTransform.localRotation = Quaternion.Slerp(camTransform.localRotation, newRot, decreaseTime);

            // These differences are signed, so overshooting also counts as reached. hasReached
            // makes the dialogue fire once, while the loop runs until the factor reaches 1 and
            // both values land exactly on target.
            float posDist = targetPoint.z - camTransform.localPosition.z;
            float rotDist = newRot.x - camTransform.localRotation.x;

            if (!hasReached && posDist <= posReachDist && rotDist <= rotReachDist)
            {
                curPin.GetComponent<DialogueTrigger>().TriggerDialogue();
                StartCoroutine(ActivateRewardBar());
                hasReached = true;
            }

            yield return wait;
        }
    }

    public void ExitDialogue()
    {
        camTransform.localPosition = Vector3.zero;
        camTransform.localRotation = camStartRot;
        
        zPositions.Clear();

        StopCoroutine(moveCamToPin);
        curPin = null;
    }

    private IEnumerator ActivateRewardBar()
    {
        // Only waits for the interval chosen in GetNearestPin and then ends.
        yield return rewardBarWait;
    }


    public void StartDialogue(Text newText)
    {
        dialogueText = newText;

        // Random.Range with ints excludes the upper bound, so any index can be picked; sentences
        // needs at least one entry.
        string sentence = sentences[Random.Range(0, sentences.Length)];
        StartCoroutine(TypeSentence(sentence));
    }

    private IEnumerator TypeSentence(string sentence)
    {
        // Waits for the speech bubble animation before the text starts.
        yield return waitForAnim;

        dialogueText.text = string.Empty;

        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            voiceCount++;
            // voiceCount cycles through 0 to 3, one step per letter.
            if (voiceCount == 4)
                voiceCount = 0;

            yield return letterWait;
        }
    }

}
