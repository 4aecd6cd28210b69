using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of each prefab and hands them out, so objects are reused rather than
/// made and destroyed. Copies are put back by deactivating them: effects by ObjectDestroy, lane
/// objects by LinearObjectMovement.
/// </summary>
public class ObjectPooler : MonoBehaviour {

    [Header("Effects")]
    public GameObject colouredParticles;
    public GameObject coinEffect;
    public GameObject lineParticles;
    public GameObject poofParticles;
    public GameObject hitGroundParticles;
    public GameObject smallCoinParticles;
    public GameObject plusTwoIndicator;
    public GameObject plusFourIndicator;
    /// <summary>
    /// The coin that flies to the counter; needs a MoveToTarget.
    /// </summary>
    public GameObject coinAnim;

    /// <summary>
    /// Copies made for each prefab up front. A pool grows by one when all its copies are busy.
    /// </summary>
    public int poolSize = 10;

    private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    private void Awake()
    {
        GameObject[] effects = { colouredParticles, coinEffect, lineParticles, poofParticles, hitGroundParticles,
            smallCoinParticles, plusTwoIndicator, plusFourIndicator, coinAnim };

        for (int i = 0; i < effects.Length; i++)
        {
            CreatePool(effects[i]);
        }
    }

    private List<GameObject> CreatePool(GameObject prefab)
    {
        List<GameObject> pool = new List<GameObject>();
        pools.Add(prefab, pool);

        for (int i = 0; i < poolSize; i++)
        {
            AddCopy(prefab, pool);
        }
        return pool;
    }

    private GameObject AddCopy(GameObject prefab, List<GameObject> pool)
    {
        // The copy is active at first, so its Awake runs now; it waits inactive until spawned.
        GameObject obj = Instantiate(prefab);
        obj.SetActive(false);
        pool.Add(obj);
        return obj;
    }

    private GameObject GetPooledObject(GameObject prefab)
    {
        // Prefabs the spawner sends get their pool on first use, while the player is active for
        // the pins to find.
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = CreatePool(prefab);
        }

        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].activeSelf)
            {
                return pool[i];
            }
        }

        return AddCopy(prefab, pool);
    }

    /// <summary>
    /// Places an inactive copy of prefab at position and activates it, so its OnEnable runs at
    /// the new place.
    /// </summary>
    public GameObject SpawnFromPool(GameObject prefab, Vector3 position)
    {
        GameObject obj = GetPooledObject(prefab);
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    public void SpawnColouredParticles(Transform point)
    {
        SpawnFromPool(colouredParticles, point.position);
    }

    public void SpawnCoinEffect(Transform point)
    {
        SpawnFromPool(coinEffect, point.position);
    }

    public void SpawnLineParticles(Transform point)
    {
        SpawnFromPool(lineParticles, point.position);
    }

    public void SpawnPoofParticles(Transform point, float scale)
    {
        GameObject obj = SpawnFromPool(poofParticles, point.position);
        obj.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void SpawnHitGroundParticles(Transform point)
    {
        SpawnFromPool(hitGroundParticles, point.position);
    }

    public void SpawnSmallCoinParticles(Transform point)
    {
        SpawnFromPool(smallCoinParticles, point.position);
    }

    public void SpawnPlusTwoIndicator(Transform point)
    {
        SpawnFromPool(plusTwoIndicator, point.position);
    }

    public void SpawnPlusFourIndicator(Transform point)
    {
        SpawnFromPool(plusFourIndicator, point.position);
    }

    public void SpawnCoinAnim(Transform point, bool playAudio)
    {
        // Set up before activation, so its first Update already flies to the new target.
        GameObject obj = GetPooledObject(coinAnim);
        obj.transform.position = point.position;
        obj.GetComponent<MoveToTarget>().InitialisePosition(playAudio);
        obj.SetActive(true);
    }

    public void DisableAllObjects()
    {
        foreach (List<GameObject> pool in pools.Values)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                pool[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Deactivates active copies whose z lies between minZ and maxZ, clearing that stretch of the
    /// lane.
    /// </summary>
    public void DisableNearObjects(float minZ, float maxZ)
    {
        foreach (List<GameObject> pool in pools.Values)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                float z = pool[i].transform.position.z;
                if (pool[i].activeSelf && z >= minZ && z <= maxZ)
                {
                    pool[i].SetActive(false);
                }
            }
        }
    }

}
