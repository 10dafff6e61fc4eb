using UnityEngine;

/// <summary>
/// One player skin: which texture atlas it uses and where in the atlas it sits.
/// </summary>
[System.Serializable]
public class TextureSkin
{
    [SerializeField]
    private int textureAtlasIndex;
    [SerializeField]
    private Vector2 textureAtlasOffset;

    public int TextureAtlasIndex { get { return textureAtlasIndex; } }
    public Vector2 TextureAtlasOffset { get { return textureAtlasOffset; } }
}
