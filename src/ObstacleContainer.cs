/*
 * Holds the inspector-filled list of obstacle prefabs as a scene singleton and hands out either a
 * random entry or one by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleContainer : MonoBehaviour {

    public static ObstacleContainer Instance;

    [SerializeField]
    List<BaseObstacle> obstacles;

    public void Awake()
    {
        Instance = this;
    }
	
    public BaseObstacle GetRandomObstacle()
    {
        // Unity's integer Random.Range excludes the upper bound, giving 0 to Count-1; an empty
        // list yields 0 and the indexer throws.
        int number = UnityEngine.Random.Range(0, obstacles.Count);
        return obstacles[number];
    }

    /// <summary>
    /// No bounds check: an index outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public BaseObstacle GetSpecificObstacle(int index)
    {
        return obstacles[index];
    }
}
