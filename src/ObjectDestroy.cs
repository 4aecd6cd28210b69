/*
 * Deactivates this object Wait seconds after each enable, through a delayed call to Destroy.
 */
using UnityEngine;

public class ObjectDestroy : MonoBehaviour {

    public float Wait;
    private GameObject thisObject;
    private string destroy = "Destroy";

    private void OnEnable()
    {
        Invoke(destroy, Wait);
        thisObject = gameObject;
    }

    private void Destroy()
    {
        thisObject.SetActive(false);
    }

}
