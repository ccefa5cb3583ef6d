/*
 * Passes the given sprite id on to the sprite field's Set call.
 */
using UnityEngine;

public class ZZSpriteSetter : MonoBehaviour {

	public ZZSprite sprite;

	public void SetSprite(ZZSpriteData.eZZSprite spriteData)
	{
		sprite.Set(spriteData);
	}
}
