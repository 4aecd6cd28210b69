/*
 * Spawns seven effects 0.5 s apart, each either coloured particles or a coin effect at a random
 * spawn point. The caller must start it as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class RandomParticles : MonoBehaviour {

    public ObjectPooler pooler;
    public Transform[] effectSpawnPoints;

    WaitForSeconds shortWait = new WaitForSeconds(0.5f);

    public IEnumerator SpawnEffects()
    {
        int count = 0;
        
        while (count < 7)
        {
            count++;
            
            Transform spawnPoint = effectSpawnPoints[Random.Range(0, effectSpawnPoints.Length)];

            // The integer Range returns 0 or 1, so both effects are equally likely.
            switch (Random.Range(0, 2))
            {
                case 0:
                    pooler.SpawnColouredParticles(spawnPoint);
                    break;
                case 1:
                    pooler.SpawnCoinEffect(spawnPoint);
                    break;
            }

            yield return shortWait;
        }
    }

}
