/*
 * Shapes read by JsonUtility from a localization file: an object whose localizedItems array holds
 * key and value pairs, which LocalizationController copies into its dictionary.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationData
{
    [SerializeField]
    private LocalizationItem[] localizedItems;

    public LocalizationItem[] LocalizedItems
    {
        get { return localizedItems; }
        set { localizedItems = value; }
    }
}

[System.Serializable]
public class LocalizationItem
{
    [SerializeField]
    private string key;
    [SerializeField]
    private string value;

    public string Key
    {
        get { return key; }
        set { key = value; }
    }

    public string Value
    {
        get { return value; }
        set { this.value = value; }
    }
}
