/*
 * Looks up its CharacterInfo by id in Awake; Info stays null if nothing matches.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
	public eCharacterId CharacterId;
	public Sprite CharacterPic;

	public CharacterInfo Info;

	public void Awake ()
	{
		Info = CharacterInfo.GetCharacterInfo(CharacterId);
	}
}
