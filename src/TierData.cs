/*
 * Serializable display settings for one tier: colours, sprites for its active, selected and locked
 * map states, and a localization key that GetName resolves.
 */
using UnityEngine;
using System;

[Serializable]
public class TierData
{
	public eTier 	id;

	public Color 	nameColor;

	public Color 	bgColor;
	public Color 	levelupBadgeParticleColor;

	public ZZSpriteData.eZZSprite spriteId;

	public string	localizeID;

	public ZZSpriteData.eZZSprite map_sprite_active;
	public ZZSpriteData.eZZSprite map_sprite_selected;
	public ZZSpriteData.eZZSprite map_sprite_locked;

	public string GetName()
	{
		return Localization.Localize(localizeID);
	}
}
