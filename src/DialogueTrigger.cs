/*
 * Links a pin to the DialogueManager found by name. On enable it hides the speech bubble and
 * clears its text. TriggerDialogue shows and animates the bubble, then passes its Text to the
 * manager to be typed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueTrigger : MonoBehaviour
{
    private string speechBubbleIn = "SpeechBubbleIn";

    public bool isTalking;
    public Animation speechBubble;
    private DialogueManager dm;
    public Text dialogueText;

    private void Awake()
    {
        dm = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
    }

    private void OnEnable()
    {
        speechBubble.gameObject.SetActive(false);
        dialogueText.text = string.Empty;
    }

    public void TriggerDialogue()
    {
        speechBubble.gameObject.SetActive(true);
        speechBubble.Play(speechBubbleIn);
        dm.StartDialogue(dialogueText);
    }
}
