/*
 * Drives spawning of obstacles and collectables from a list of configured patterns. Start preloads
 * pool instances per id and picks the pattern to follow. StartSpawn runs Spawn, which walks the
 * current pattern's entries, rotating the spawner and pulling objects from the pool, together with
 * SpawnVariantes, which changes currentVariant after each pattern's nextVariantTime. The two
 * coroutines share currentVariant and oneShot. StopSpawn halts both, can ease the spawner animator
 * to a stop, and returns every active child of objectsParent to the pool.
 */
using UnityEngine;

[System.Serializable]
public class SpawnVariantesList
{
    public SpawnVariantes[] variantes;
}

[System.Serializable]
public class SpawnVariantes
{
    public string variantName;

    public SpawnVariante[] variantes;

    public float angleDelta;

    public float spawnTime;

    public float nextVariantTime;

    public bool useRandomSignature;
}

[System.Serializable]
public class SpawnVariante
{
    /// <summary>
    /// Pool id to spawn, an index into the pool's prefab list.
    /// </summary>
    public int obstacleId;

    public bool isCollectable;

    /// <summary>
    /// Fraction of the pattern's spawnTime to wait after this entry.
    /// </summary>
    [Range(0f, 1f)]
    public float spawnTimeBetween;

    public bool isRandomSpawn;

    public bool isOneSpawn;
}

public class SpawnObjects : MonoBehaviour
{
    #region Переменные

    [Header("Текущий тип уровня")]
    public Level currentLevel;

    public PoolObjects pool;

    #region UnityВарианты

    public Transform objectsParent;

    public Transform collectablePosition;

    public Animator spawnerMove;

    /// <summary>
    /// Entry i is how many instances of pool id i are created at Start.
    /// </summary>
    public int[] preloadCountByIDs;

    public SpawnVariantesList variantesList;

    public Moto[] motos;

    #endregion

    #region ProgrammVariantes

    /// <summary>
    /// Index of the pattern being played; SpawnVariantes changes it while Spawn reads it.
    /// </summary>
    public int currentVariant;

    /// <summary>
    /// In Classic, the pattern played after the next visit to pattern 1.
    /// </summary>
    private int nextVariant;

    /// <summary>
    /// Counts completed passes of the current pattern and resets when the pattern changes or
    /// spawning starts. isOneSpawn entries spawn only while it is 0 or 1, the first two passes.
    /// </summary>
    private int oneShot = 0;

    #endregion 

    #endregion

    #region Инициализация

    void Start()
    {
        PreloadObstacles();

        // Start assumes at least one pattern; with one, nextVariant wraps to 0.
        nextVariant = currentVariant + 1;

        if(nextVariant >= variantesList.variantes.Length)
        {
            nextVariant = 0;
        }
    }

    void PreloadObstacles()
    {
        for (int i = 0; i < preloadCountByIDs.Length; i++)
        {
            for(int x = 0; x < preloadCountByIDs[i]; x++)
            {
                pool.PreloadObjectsByID(objectsParent, i);
            }
        }
    }

    #endregion

    #region Работа с корутинами

    private System.Collections.IEnumerator Spawn()
    {
        // variant holds the pattern this pass began with. If currentVariant changes mid-pass, the
        // inner loop breaks at its next step, the remaining time is waited, and the next pass uses
        // the new pattern from entry 0.
        int variant = currentVariant;

        while (true)
        {
            int x = 0;

            // time starts at the pattern's full spawnTime; each entry subtracts its fraction, and
            // what remains is waited after the pass.
            float time = variantesList.variantes[currentVariant].spawnTime;

            while (x < variantesList.variantes[currentVariant].variantes.Length)
            {
                if (variant != currentVariant)
                    break;

                if (variantesList.variantes[currentVariant].useRandomSignature)
                {
                    // Mathf.Sign gives -1 for the negatives and 1 for 0 to 99, so the turn goes
                    // either way by angleDelta.
                    transform.Rotate(0, 0, variantesList.variantes[currentVariant].angleDelta * Mathf.Sign(Random.Range(-100, 100)));
                }
                else
                {
                    transform.Rotate(0, 0, variantesList.variantes[currentVariant].angleDelta);
                }

                if (!variantesList.variantes[currentVariant].variantes[x].isCollectable)
                {
                    if(variantesList.variantes[currentVariant].variantes[x].isOneSpawn && (oneShot <= 1))
                    {
                        pool.SpawnByID(transform.position, transform.rotation, variantesList.variantes[currentVariant].variantes[x].obstacleId);
                    }
                    else if (!variantesList.variantes[currentVariant].variantes[x].isOneSpawn)
                    {
                        pool.SpawnByID(transform.position, transform.rotation, variantesList.variantes[currentVariant].variantes[x].obstacleId);
                    }
                }
                else
                {
                    if (variantesList.variantes[currentVariant].variantes[x].isRandomSpawn)
                    {
                        // The range yields -80 to 119; 119 of those 200 values are positive, so a
                        // random collectable appears about 59.5% of the time.
                        if (Random.Range(-80, 120) > 0)
                        {
                            pool.SpawnByID(collectablePosition.position, collectablePosition.rotation, variantesList.variantes[currentVariant].variantes[x].obstacleId);
                        }
                    }
                    else
                    {
                        pool.SpawnByID(collectablePosition.position, collectablePosition.rotation, variantesList.variantes[currentVariant].variantes[x].obstacleId);
                    }
                }

                // The wait is spawnTime × this entry's fraction, for example 2 s × 0.25 = 0.5 s.
                yield return new WaitForSeconds(variantesList.variantes[currentVariant].spawnTime * variantesList.variantes[currentVariant].variantes[x].spawnTimeBetween);
                // This subtracts the bare fraction from time: with spawnTime 2 and two entries of
                // 0.25, the pass waits 0.5 s twice, time ends at 1.5, and a full cycle lasts 2.5
                // s.
                time -= variantesList.variantes[variant].variantes[x].spawnTimeBetween;

                x++;
            }

            yield return new WaitForSeconds(time);
            variant = currentVariant;
            oneShot++;
        }
    }

    private System.Collections.IEnumerator SpawnVariantes()
    {
        while (true)
        {
            // The wait uses the pattern that is current when it starts.
            yield return new WaitForSeconds(variantesList.variantes[currentVariant].nextVariantTime);

            oneShot = 0;

            if(currentLevel == Level.Classic)
            {
                // Classic alternates between pattern 1 and the others: any other pattern is
                // followed by 1, and 1 is followed by nextVariant, which then advances past 1.
                // With four patterns from 0, the order is 0, 1, 2, 1, 3, 1, 0, 1, 2.
                if(currentVariant != 1)
                {
                    currentVariant = 1;
                }
                else
                {
                    currentVariant = nextVariant;
                    nextVariant++;
                }

                if (nextVariant == 1)
                {
                    nextVariant++;
                }
            }
            else if(currentLevel == Level.Energy || 
                    currentLevel == Level.Accuracy ||
                    currentLevel == Level.Racing)
            {
                // Other levels step through patterns in order, wrapping to 0 below. For Infinity
                // neither branch runs, so the pattern stays fixed.
                currentVariant++;
                nextVariant++;
            }

            if (currentVariant >= variantesList.variantes.Length)
            {
                currentVariant = 0;
            }

            if(nextVariant >= variantesList.variantes.Length)
            {
                nextVariant = 0;
            }
        }
    }

    private System.Collections.IEnumerator StopSpawner()
    {
        while (spawnerMove.speed != 0)
        {
            // From 0.6 the speed reaches 0 after about 0.6 s of frames, clamped so it never goes
            // negative.
            spawnerMove.speed = Mathf.Clamp(spawnerMove.speed - Time.deltaTime, 0f, 1f);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    #endregion

    #region Использование публичных функций

    public void StartSpawn()
    {
        // Stopping first means repeated calls never run two Spawn loops at once.
        StopAllCoroutines();
        oneShot = 0;

        if(nextVariant >= variantesList.variantes.Length)
        {
            nextVariant = 0;
        }

        StartCoroutine(Spawn());

        if(currentLevel == Level.Classic)
        {
            spawnerMove.speed = 0.6f;
            StartCoroutine(SpawnVariantes());
        }
        else if(currentLevel == Level.Energy || 
                currentLevel == Level.Accuracy ||
                currentLevel == Level.Racing)
        {
            StartCoroutine(SpawnVariantes());
        }
    }

    public void StopSpawn(bool isStopped)
    {
        // This also cancels an earlier StopSpawner.
        StopAllCoroutines();

        // PlayerController passes true only after a fuel-out; a death clears objects while the
        // spawner keeps its speed.
        if (isStopped)
        {
            StartCoroutine(StopSpawner());
        }

        DespawnAllObjects();
    }

    private void DespawnAllObjects()
    {
        foreach(Transform child in objectsParent)
        {
            // Only active children are returned, so objects already in the pool are not queued
            // again.
            if(child.gameObject.activeSelf)
                pool.Despawn(child.gameObject);
        }
    }

    #endregion
}
