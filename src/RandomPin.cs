/*
 * Serializable record pairing an id with a minimum and maximum probability.
 */
using UnityEngine;
using System;

[Serializable]
public class RandomPin
{
    public int id;
    public int minProbability;
    public int maxProbability;
}
