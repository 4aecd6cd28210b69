/*
 * Fires a named EventManager event, passing this component, on mouse click or from SendEvent.
 */
using UnityEngine;

public class TriggerEventOnClick : MonoBehaviour {

    public string eventName = "click";

    private void OnMouseUpAsButton()
    {
        EventManager.TriggerEvent(eventName, this);
    }

    public void SendEvent(string name)
    {
        EventManager.TriggerEvent(name, this);
    }
}
