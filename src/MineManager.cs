/*
 * Builds and tracks each level's mine field. StartLevel clears the old field, lays out seven seeds
 * per initial mine, and starts the mine-sweeper fly-through. MinesSeededEvent fires when both
 * seeding and the sweeper have finished, whichever comes last. Update then releases the initial
 * large mines one at a time. Each destroyed mine below the smallest scale splits into two smaller
 * mines placed on random seeds, and destroying the last mine raises MinesClearedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MineManager : MonoBehaviour
{
    public float boxWidth = 6;
    public float firstSeedPlacingDelay = 1f;
    public float delayBetweenSeeds = 1f;
    public float timeBetweenMines = 2f;
    public GameObject[] minePrefabs;
    public GameObject seedPrefab;
    public Transform playerPosition;
    public MineSweeper mineSweeper;
    float boxHeight = 8;

    List<GameObject> mineSeeds = new List<GameObject>();



    int totalMines = 0;
    int placedMines;
    bool seeding;


    public delegate void MinesSeeded();
    public event MinesSeeded MinesSeededEvent;

    public delegate void MinesCleared();
    public event MinesCleared MinesClearedEvent;

    public delegate void MineDestroyed(int type, int scale);
    public event MineDestroyed MineDestroyedEvent;

    void Start()
    {
        boxHeight = boxWidth * 4.0f / 3.0f;
    }

    public void StartLevel(int[] types)
    {
        mineTypes = types;
        minesPerLevel = mineTypes.Length;
        // Each initial mine becomes 1 + 2 + 4 = 7 mines across three scales, and every mine takes
        // one seed. So four types need 28 seeds.
        totalMines = minesPerLevel * 7;
        RemoveMines();
        SeedMines();

        mineTimer = 0;
        initialMineCount = 0;
        currentMineCount = 0;
        initialSpawning = false;
       
        // The listener is removed before it is added, so each level start leaves exactly one.
        mineSweeper.MineSweeperDone.RemoveListener(MineSweeperDone);
        // The listener is always removed before it is added, so repeated level starts never stack
        // handlers.
        mineSweeper.MineSweeperDone.AddListener(MineSweeperDone);
        mineSweeperActive = true;
        mineSweeper.gameObject.SetActive(true);
    }

    /// <summary>
    /// Whichever finishes last, the sweeper or the final seed, raises MinesSeededEvent. Here it is
    /// raised only if seeding is already done.
    /// </summary>
    private void MineSweeperDone()
    {
        mineSweeperActive = false;
        if(seeding == false)
        {
            MinesSeededEvent();
        }
    }

    bool initialSpawning;
    int initialMineCount;
    int currentMineCount;
    int[] mineTypes;
    int minesPerLevel;
    bool mineSweeperActive = false;

    float mineTimer;



    private void Update()
    {
        if (initialSpawning == true)
        {
            mineTimer += Time.deltaTime;
            // The timer resets even when no seed is found, so a failed pick is retried after
            // another full interval.
            if (mineTimer > timeBetweenMines && initialMineCount < minesPerLevel)
            {
                mineTimer = 0;
                if (GetRandomMineSeed(out Vector3 pos))
                {
                    AddMine(mineTypes[initialMineCount], 0, pos);
                    initialMineCount++;
                    if (initialMineCount == minesPerLevel)
                    {
                        initialSpawning = false;
                    }
                }
                else
                {
                    Debug.LogError("Not enough mine seeds found! " + initialMineCount);
                }
            }
        }
    }

    /// <summary>
    /// Larger mines add two replacements, so the field can only empty when a smallest mine (scale
    /// 2) is destroyed. That is the only place the clear check is made.
    /// </summary>
    private void MineDestroyedHandler(int mineType, int scale)
    {
        MineDestroyedEvent?.Invoke(mineType, scale);
        currentMineCount--;
        // if the size if not smallest mine, spawn 2 smaller size mines at that location
        if (scale < 2)
        {
            for (int i = 0; i < 2; i++)
            {
                if (GetRandomMineSeed(out Vector3 pos))
                {
                    AddMine(mineType, scale + 1, pos);
                }
            }

        }
        else
        {
            // if it was the last mine, signal Level Done
            if (currentMineCount == 0)
            {
                MinesClearedEvent?.Invoke();
            }
        }
    }

    /// <summary>
    /// Mines are parented under the manager and counted here. The count is decremented in
    /// MineDestroyedHandler.
    /// </summary>
    private void AddMine(int type, int scale, Vector3 position)
    {
        var newMineGO = Instantiate(minePrefabs[type], position, Quaternion.identity);
        newMineGO.transform.SetParent(this.transform);

        var script = newMineGO.GetComponent<Mine>();
        script.PlayerPosition = playerPosition;
        script.DestroyedEvent += MineDestroyedHandler;
        script.Spawn(scale);
        currentMineCount++;
    }

    void RemoveMines()
    {
        mineSeeds.Clear();
        // Old mines and seeds are found by tag. Destroy is deferred to the end of the frame, so
        // they still exist while the new seeds are created below.
        var go = GameObject.FindGameObjectsWithTag("Mine");

        foreach (var g in go)
        {
            Destroy(g);
        }

        go = GameObject.FindGameObjectsWithTag("Seed");

        foreach (var g in go)
        {
            Destroy(g);
        }
    }

    /// <summary>
    /// Seed i is placed with a random x quantized to 210 steps across the width. Its y steps from
    /// top to bottom by index, and its z is spread along the sweeper path. With 28 seeds and
    /// boxWidth 6, seed 7 has tween 0.25, giving y = 0.25 × 8 = 2 and z a quarter of the way along.
    /// It appears firstSeedPlacingDelay + 7 × delayBetweenSeeds seconds in.
    /// </summary>
    void SeedMines()
    {
        seeding = true;
        placedMines = 0;

        float delay = firstSeedPlacingDelay;
        float start = mineSweeper.startPosition.z;
        float end = mineSweeper.endPosition.z;

        for (int i = 0; i < totalMines; i++)
        {
            float tween = (float)i / totalMines;
            float x = (Quantize(UnityEngine.Random.value, 210.0f) - 0.5f) * boxWidth;
            float y = ((1 - Quantize(tween, 280.0f)) - 0.5f) * boxHeight;
            float z = Mathf.Lerp(start, end, tween);
            Vector3 pos = new Vector3(x, y, z);
            var go = Instantiate(seedPrefab, pos, Quaternion.identity, this.transform);
            var seedScript = go.GetComponent<MineSeed>();
            seedScript.MinePlacedEvent += SeedScript_MinePlacedEvent;
            seedScript.placeDelay = delay;
            delay += delayBetweenSeeds;
            mineSeeds.Add(go);
        }
    }

    /// <summary>
    /// Counts placed seeds. The last one ends seeding, enables initial spawning, and raises
    /// MinesSeededEvent if the sweeper is already done.
    /// </summary>
    private void SeedScript_MinePlacedEvent()
    {
        placedMines++;
        if (placedMines == totalMines)
        {
            seeding = false;
            initialSpawning = true;
            if (mineSweeperActive == false)
            {
                MinesSeededEvent();
            }
        }
    }

    /// <summary>
    /// Rounds down to a grid of 1/steps: Quantize(0.337, 10) gives 0.3.
    /// </summary>
    float Quantize(float value, float steps)
    {
        return Mathf.Floor(value * steps) / steps;
    }

    /// <summary>
    /// Takes a random seed's position and consumes that seed: it is removed from the list,
    /// unsubscribed and destroyed. Returns false and the zero vector when no seeds remain.
    /// </summary>
    bool GetRandomMineSeed(out Vector3 pos)
    {
        pos = Vector3.zero;

        int c = mineSeeds.Count;

        if (c == 0)
            return false;

        // Capping at c - 1 keeps the index below c when Random.value returns 1.
        int i = Mathf.Min((int)(UnityEngine.Random.value * c), c - 1);

        var go = mineSeeds[i];

        pos = go.transform.position;

        mineSeeds.RemoveAt(i);
        var seed = go.GetComponent<MineSeed>();
        seed.MinePlacedEvent -= SeedScript_MinePlacedEvent;

        Destroy(go);

        return true;
    }
}
