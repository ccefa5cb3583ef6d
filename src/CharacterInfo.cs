/// <summary>
/// Static description of a character, holding its id, tier, name and unlock level, found by linear
/// search of CharacterDatas.CharacterInfos.
/// </summary>
public class CharacterInfo
{
	public eCharacterId ID;
	public eTier Tier;
	public string Name;
	public int RequiredLevelId;

	public CharacterInfo (eCharacterId id, eTier tier, string name, int requiredLevelId)
	{
		ID = id;
		Tier = tier;
		Name = name;
		RequiredLevelId = requiredLevelId;
	}

	public static CharacterInfo GetCharacterInfo(eCharacterId characterId)
	{
		for (int i = 0; i < CharacterDatas.CharacterInfos.Count; ++i)
			if (CharacterDatas.CharacterInfos[i] != null && CharacterDatas.CharacterInfos[i].ID == characterId)
				return CharacterDatas.CharacterInfos[i];
		
		return null;
	}
	
	/// <summary>
	/// RequiredLevelId 0 means always unlocked; otherwise that level in this tier must be
	/// completed.
	/// </summary>
	public bool IsUnlocked()
	{
		return (RequiredLevelId == 0 || User.IsLevelCompleted (Tier, RequiredLevelId));
	}
}
