/*
 * Coroutine that starts the given idle animations one at a time, a quarter second apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DelayIdleAnimations : MonoBehaviour
{
    WaitForSeconds delay = new WaitForSeconds(0.25f);

    public IEnumerator EnableIdleAnims(Animation[] idleAnims)
    {
        // The loop has no end condition: after the last animation it keeps yielding every 0.25 s
        // until the coroutine is stopped.
        for (int i = 0; ; i++)
        {
            if (i < idleAnims.Length)
            {
                idleAnims[i].Play();
            }

            yield return delay;
        }
    }
}
