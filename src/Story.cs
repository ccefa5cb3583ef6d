/*
 * Pairs a character id with that character's lines of description text.
 */
using System.Collections.Generic;

public class Story
{
    public eCharacterId CharacterId;
    public List<string> Description;
	
    public Story(eCharacterId characterId, List<string> description)
    {
        CharacterId = characterId;
        Description = description;
    }
}
