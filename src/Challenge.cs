/*
 * Serializable record holding a challenge's kind, goal numbers, description and type string.
 */
using UnityEngine;

[System.Serializable]
public class Challenge
{
    public ChallengeTypes challengeType;
    public int[] goals;
    public string description;
    public string type;
}
