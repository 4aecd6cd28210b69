/*
 * Holds the current music state as one shared static value.
 */
using UnityEngine;

public class MusicStates 
{
	public static States curState;
    public enum States
    {
        Default,
        Bonus,
        UnlockSequence
    }
}
