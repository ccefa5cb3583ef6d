/*
 * Serializable display settings for one weapon collection: colours and a sprite.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponCollectionData
{
	public eWeaponCollection id;

	public Color 	nameColor;

	public Color 	bgColor;
	public ZZSpriteData.eZZSprite spriteId;
}
