using UnityEngine;
using System.Collections;

/// <summary>
/// Sends rows of pooled objects down the lane at the ball. What a row holds depends on
/// GameStates.curState; StateTransition changes it and makes the game a little harder.
/// </summary>
public class ObjectSpawner : MonoBehaviour {

    public ObjectPooler pooler;
    public PlayerController playerController;
    public PlayerStrike playerStrike;

    /// <summary>
    /// Indexed by RandomPin.id: 0 regular, 1 coin boost, 2 double points.
    /// </summary>
    [Header("Prefabs")]
    public GameObject[] pinPrefabs;
    public RandomPin[] randomPins;
    /// <summary>
    /// Obstacles and sauce; either ends the run.
    /// </summary>
    public GameObject[] obstaclePrefabs;
    public GameObject launchPad;
    public GameObject coinGroup;
    public GameObject shieldPickup;

    [Header("Rows")]
    public float[] lanes = { -1.5f, 0f, 1.5f };
    public float spawnZ = 100f;
    public float rowInterval = 0.6f;
    /// <summary>
    /// Gap along z between two pins in one lane, and from a ramp's pin to its launch pad.
    /// </summary>
    public float pinGap = 3f;
    /// <summary>
    /// Percent chances, per row outside rainbow mode, of a coin group or a shield in a free lane.
    /// </summary>
    public int coinGroupChance = 20;
    public int shieldChance = 5;

    public float rainbowComboTime = 1f;
    float savedComboTime;

    int[] laneOrder;
    int rowsToSkip;

    string spawnRows = "SpawnRows";

    void Awake()
    {
        laneOrder = new int[lanes.Length];
        for (int i = 0; i < laneOrder.Length; i++)
        {
            laneOrder[i] = i;
        }
    }

    public void ResetSpawner()
    {
        GameStates.curState = GameStates.States.Pins;
        rowsToSkip = 0;
        // Pooled objects are made on first use, so before the first row no LinearObjectMovement
        // has woken to switch movement on.
        LinearObjectMovement.canMove = true;
    }

    /// <summary>
    /// Started by name, so a second call restarts the rows instead of running two loops.
    /// </summary>
    public void StartSpawning()
    {
        StopCoroutine(spawnRows);
        StartCoroutine(spawnRows);
    }

    public void StopSpawning()
    {
        StopCoroutine(spawnRows);
    }

    IEnumerator SpawnRows()
    {
        float timer = 0f;
        while (true)
        {
            // Time counts only while objects move, so rows keep their spacing through a freeze.
            if (LinearObjectMovement.canMove)
            {
                timer += Time.deltaTime;
                if (timer >= rowInterval)
                {
                    timer -= rowInterval;
                    SpawnRow();
                }
            }
            yield return null;
        }
    }

    void SpawnRow()
    {
        if (rowsToSkip > 0)
        {
            rowsToSkip--;
            return;
        }

        ShuffleLanes();

        switch (GameStates.curState)
        {
            case GameStates.States.Pins:
                SpawnPins(laneOrder[0], Random.Range(1, 3));
                SpawnExtra(laneOrder[1]);
                break;
            case GameStates.States.Obstacles:
                SpawnPins(laneOrder[0], 1);
                Spawn(obstaclePrefabs[Random.Range(0, obstaclePrefabs.Length)], laneOrder[1], 0f);
                SpawnExtra(laneOrder[2]);
                break;
            case GameStates.States.Ramps:
                // The pin stands just before the pad, so the ball takes both.
                SpawnPins(laneOrder[0], 1);
                Spawn(launchPad, laneOrder[0], pinGap);
                SpawnExtra(laneOrder[1]);
                // The ball is in the air when the next row arrives, so that row is left empty.
                rowsToSkip = 1;
                break;
            case GameStates.States.Rainbow:
                // Misses do not count in rainbow mode, so every lane gets a pin.
                for (int i = 0; i < lanes.Length; i++)
                {
                    SpawnPins(i, 1);
                }
                break;
        }
    }

    void ShuffleLanes()
    {
        for (int i = laneOrder.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int temp = laneOrder[i];
            laneOrder[i] = laneOrder[j];
            laneOrder[j] = temp;
        }
    }

    void SpawnPins(int lane, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Spawn(RandomPinPrefab(), lane, i * pinGap);
        }
    }

    /// <summary>
    /// A roll of 0 to 99 picks the RandomPin whose min to max range holds it, both ends included.
    /// A roll no range holds gives a regular pin.
    /// </summary>
    GameObject RandomPinPrefab()
    {
        int roll = Random.Range(0, 100);
        for (int i = 0; i < randomPins.Length; i++)
        {
            if (roll >= randomPins[i].minProbability && roll <= randomPins[i].maxProbability)
            {
                return pinPrefabs[randomPins[i].id];
            }
        }
        return pinPrefabs[0];
    }

    void SpawnExtra(int lane)
    {
        int roll = Random.Range(0, 100);
        if (roll < coinGroupChance)
        {
            Spawn(coinGroup, lane, 0f);
        }
        else if (roll < coinGroupChance + shieldChance)
        {
            Spawn(shieldPickup, lane, 0f);
        }
    }

    void Spawn(GameObject prefab, int lane, float zOffset)
    {
        // Each prefab keeps its own height.
        pooler.SpawnFromPool(prefab, new Vector3(lanes[lane], prefab.transform.position.y, spawnZ + zOffset));
    }

    /// <summary>
    /// Moves to another pattern state. Leaving rainbow mode gives back the combo time it replaced;
    /// any other change raises the spin and shortens the combo time.
    /// </summary>
    public void StateTransition()
    {
        if (GameStates.curState == GameStates.States.Rainbow)
        {
            playerStrike.SetMaxComboTime(savedComboTime);
            // Pins left from rainbow mode would count as misses once it ends, so the lane is
            // cleared as the flash ends.
            pooler.DisableAllObjects();
        }
        else
        {
            playerController.IncreaseRotateSpeed();
            playerStrike.DecreaseMaxComboTime();
        }

        // Rainbow is the last state, so the range covers only the others.
        GameStates.States nextState;
        do
        {
            nextState = (GameStates.States)Random.Range(0, (int)GameStates.States.Rainbow);
        }
        while (nextState == GameStates.curState);

        GameStates.curState = nextState;
    }

    public void TransitionToRainbowState()
    {
        savedComboTime = playerStrike.maxComboTime;
        playerStrike.SetMaxComboTime(rainbowComboTime);
        GameStates.curState = GameStates.States.Rainbow;
    }

}
