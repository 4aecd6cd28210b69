/*
 * Scrolls a chain of floor segments and recycles the front one once it passes offscreenPos. Awake
 * nests each segment under the previous one's first child, so moving curParent alone carries the
 * whole chain. ShuffleSegments moves the front to the back and re-attaches it after the last
 * segment. The material methods swap every floor renderer between two materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorManager : MonoBehaviour {

    public Transform[] segments;
    public Renderer[] floorRenderers;

    public Transform curParent;
    public float offscreenPos;

    public Material rainbowMaterial;
    public Material originalMaterial;
    public bool rainbowMode;

    /// <summary>
    /// Front-to-back order of the chain; the first node is the segment Update translates.
    /// </summary>
    private LinkedList<Transform> floorSegments = new LinkedList<Transform>();

    private void Awake()
    {
        for (int n = 0; n < segments.Length; n++)
        {           
            floorSegments.AddLast(segments[n]);
            if(n > 0)
            {
                // Zeroing the local position after parenting places each segment exactly at the
                // previous segment's first child.
                segments[n].parent = segments[n - 1].GetChild(0).transform;
                segments[n].localPosition = Vector3.zero;
            }
        }

        curParent = floorSegments.First.Value;
    }

    public void EnableFloor()
    {
        foreach(Transform quad in segments) { quad.gameObject.SetActive(true); }
    }

    public void DisableFloor()
    {
        foreach (Transform quad in segments) { quad.gameObject.SetActive(false); }
    }

    private void Update()
    {
        curParent.Translate(Vector3.forward * ObjectSpeed.objSpeed * Time.deltaTime);
        if (curParent.position.z <= offscreenPos)
        {
            ShuffleSegments();
        }
    }

    public void SwapMaterials()
    {
        if (RainbowMode.rainbowActive)
        {
            for(int n = 0; n < floorRenderers.Length; n++)
            {
                floorRenderers[n].material = rainbowMaterial;
            }
        }
        else
        {
            for (int n = 0; n < floorRenderers.Length; n++)
            {
                floorRenderers[n].material = originalMaterial;
            }
        }
    }

    private void ShuffleSegments()
    {
        floorSegments.RemoveFirst();
        floorSegments.AddLast(curParent);

        curParent = floorSegments.First.Value; 

        // The new front must be detached first: it is still a descendant of the old front, so
        // parenting the old front under the tail would otherwise form a loop.
        floorSegments.First.Value.parent = null;
        floorSegments.Last.Value.parent = floorSegments.Last.Previous.Value.GetChild(0);
        floorSegments.Last.Value.localPosition = Vector3.zero;
    }

    public void ResetMaterials()
    {
        for (int n = 0; n < floorRenderers.Length; n++)
        {
            floorRenderers[n].material = originalMaterial;
        }
    }

}
