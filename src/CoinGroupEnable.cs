/*
 * Reactivates every object in coins whenever this component becomes enabled.
 */
using UnityEngine;

public class CoinGroupEnable : MonoBehaviour
{
    public GameObject[] coins;

    private void OnEnable()
    {
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].SetActive(true);
        }
    }
}
