/*
 * Gives the attached particle system its own copy of an atlas material, cropped to one sprite's
 * cell.
 */
using UnityEngine;

public class ZZSpriteParticle : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void Set(ZZSpriteData.eZZSprite sprite, ZZSpriteData.eZZSpriteRenderMode renderMode) {

		ZZSpriteData data = ZZSpriteData.GetData (sprite);
		Material mat;
		// Sprite ids come in blocks of 100 per atlas, so id 205 picks atlas 2.
		int atlas = ((int)sprite)/100;
		mat = Instantiate(Resources.Load("AtlasMaterials/" + renderMode.ToString() + "/" + ZZSpriteData.atlases[atlas], typeof(Material))) as Material;
		mat.mainTextureScale = data.tiling;
		// Rows count down from the top. With tiling (0.25, 0.25) and coord (1, 2), the offset is x
		// = 0.5 and y = 1 - 0.5 = 0.5.
		mat.mainTextureOffset = new Vector2 (data.tiling.x * data.coord.y, 1 - (data.tiling.y * data.coord.x + data.tiling.y));

		ParticleSystem ps = (ParticleSystem)this.GetComponent<ParticleSystem>();
		ParticleSystemRenderer psr = ((ParticleSystem)ps).GetComponent<ParticleSystemRenderer>();
		psr.material = mat;
	}
}
