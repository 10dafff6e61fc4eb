/*
 * Serializable record of one achievement's name, id and step count, filled in the Unity inspector
 * and read through getters whose setters are private.
 */
using UnityEngine;

[System.Serializable]
public class AchievementData
{
    [SerializeField]
    private string name;
    [SerializeField]
    private string id;
    [SerializeField]
    private int steps;

    public string Id{
        get { return id; }
        private set { id = value; }
    }
    public int Steps{
        get { return steps; }
        private set { steps = value; }
    }
    public string Name
    {
        get { return name; }
        private set { name = value; }
    }
}
