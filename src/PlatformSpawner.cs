using System.Collections.Generic;
using DraraLix.Core;
using UnityEngine;

/// <summary>
/// Holds the run's platforms by index: the scene's first ones, then copies of the prefab, each
/// with an obstacle, spawned so that one always waits ahead of Slippy.
/// </summary>
public class PlatformSpawner : MonoBehaviour
{
    public static PlatformSpawner Instance;

    [SerializeField]
    private List<Platform> platforms;

    [SerializeField]
    private PlatformBase[] firstPlatformBases;

    [SerializeField]
    private GameObject platformPrefab;

    [SerializeField]
    private Vector3 platformSpacing = new Vector3(0, 0, 4);

    private int obstacleCount;

    public List<Platform> Platforms { get { return platforms; } }
    public PlatformBase[] FirstPlatformBases { get { return firstPlatformBases; } }
    public int ObstacleCount { get { return obstacleCount; } }

    private void Awake()
    {
        Instance = this;
        // Subscribed in Awake, before Slippy subscribes in Start, so Slippy holds its first
        // platform again (a restart clears it) by the time it spawns on it.
        EventContainer.Instance.OnGameStart += OnGameStart;
        RestartManager.Instance.OnRestart += OnRestart;
    }

    private void Update()
    {
        while (platforms.Count - 1 <= Slippy.Instance.CurrentPlatformIndex)
        {
            SpawnPlatform();
        }
    }

    /// <summary>
    /// The obstacle sits halfway between the last platform and the new one.
    /// </summary>
    private void SpawnPlatform()
    {
        Vector3 lastPosition = platforms[platforms.Count - 1].transform.position;
        GameObject platformObj = Instantiate(platformPrefab, lastPosition + platformSpacing, platformPrefab.transform.rotation);

        BaseObstacle obstacle = ObstacleContainer.Instance.GetRandomObstacle();
        GameObject obstacleObj = Instantiate(obstacle.gameObject, lastPosition + platformSpacing * 0.5f, obstacle.transform.rotation);
        obstacleObj.transform.SetParent(platformObj.transform);
        obstacleCount++;

        platforms.Add(platformObj.GetComponent<Platform>());
    }

    /// <summary>
    /// A start base goes away once Slippy has landed two platforms past it, after its lights have
    /// flickered off.
    /// </summary>
    public void CheckForBaseDestruction()
    {
        for (int i = 0; i < firstPlatformBases.Length; i++)
        {
            if (Slippy.Instance.CurrentPlatformIndex > i + 1)
            {
                firstPlatformBases[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnGameStart()
    {
        Slippy.Instance.ToggleFollowJumpPoint(platforms[0]);
    }

    private void OnRestart()
    {
        for (int i = 0; i < firstPlatformBases.Length; i++)
        {
            firstPlatformBases[i].gameObject.SetActive(true);
        }
    }
}
