/*
 * Fires each UnityEvent in the events array, in index order, whenever InvokeEvents runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationEvent : MonoBehaviour
{

	public UnityEvent[] events;

    public void InvokeEvents()
	{
		for (int i = 0; i < events.Length; i++)
		{
			events[i].Invoke();
		}
	}
}
