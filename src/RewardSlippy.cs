/*
 * Builds the skin preview that the reward claw carries, for a given skin index.
 */
using UnityEngine;

public class RewardSlippy : MonoBehaviour {

	[SerializeField]
	private MeshRenderer render;

	public void Setup(int skinIndex, Transform parent) {
		TextureSkin skin = SkinManager.Instance.GetTextureSkin(skinIndex);
		// Parenting to the claw makes the model follow the claw's tweens.
		this.transform.SetParent(parent);
		// Setting render.material gives this renderer its own material copy, so the shared
		// material is untouched.
		render.material.mainTexture = SkinManager.Instance.GetTextureAtlas(skin.TextureAtlasIndex);
		render.material.mainTextureOffset = new Vector2(skin.TextureAtlasOffset.x, skin.TextureAtlasOffset.y);
	}
}
