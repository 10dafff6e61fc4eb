using DraraLix.Core;
using UnityEngine;

/// <summary>
/// Holds the texture skins, the one in use, and draws new ones for the reward screen.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public static SkinManager Instance;

    public System.Action<TextureSkin> OnNewTextureSkinApplied;
    public System.Action<TextureSkin> OnNewTextureSkinEarned;

    [SerializeField]
    private TextureSkin[] textureSkins;

    [SerializeField]
    private Texture[] textureAtlases;

    [SerializeField]
    private int skinPrice = 100;

    [SerializeField]
    private int currentTextureSkinIndex;

    public int SkinPrice { get { return skinPrice; } }
    public int CurrentTextureSkinIndex { get { return currentTextureSkinIndex; } }

    private void Awake()
    {
        Instance = this;
    }

    public void ApplyTextureSkin(int index)
    {
        currentTextureSkinIndex = index;
        if (OnNewTextureSkinApplied != null)
            OnNewTextureSkinApplied(textureSkins[index]);
    }

    /// <summary>
    /// The drawn skin is announced both as a skin and, on EventContainer, as its index.
    /// </summary>
    public TextureSkin GetRandomTextureSkin()
    {
        int index = Random.Range(0, textureSkins.Length);
        TextureSkin skin = textureSkins[index];
        Debug.Log("Texture skin drawn: " + index);

        if (OnNewTextureSkinEarned != null)
            OnNewTextureSkinEarned(skin);

        if (EventContainer.Instance.OnNewSkinEarned != null)
            EventContainer.Instance.OnNewSkinEarned(index);

        return skin;
    }

    public TextureSkin GetTextureSkin(int index)
    {
        return textureSkins[index];
    }

    public Texture GetTextureAtlas(int index)
    {
        return textureAtlases[index];
    }
}
