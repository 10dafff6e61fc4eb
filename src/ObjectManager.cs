using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    public static ObjectManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The copy gets the given name, and outlives scene loads when asked.
    /// </summary>
    public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, bool dontDestroyOnLoad, string name)
    {
        GameObject obj = Object.Instantiate(prefab, position, rotation);
        obj.name = name;
        if (dontDestroyOnLoad)
            DontDestroyOnLoad(obj);
        return obj;
    }

    public void Destroy(GameObject obj)
    {
        Object.Destroy(obj);
    }
}
