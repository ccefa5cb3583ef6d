/*
 * Lazily builds, on first read of CharacterInfos, a static list holding one entry (eCharacterId.me
 * at tier1); later reads return that same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDatas : MonoBehaviour 
{
    private static List<CharacterInfo> _characterInfos = null;

    public static List<CharacterInfo> CharacterInfos
    {
        get
        {
            if (_characterInfos == null)
            {
                _characterInfos = new List<CharacterInfo>();
                _characterInfos.Add(new CharacterInfo(eCharacterId.me, eTier.tier1, "Me", 0));
            }

            return _characterInfos;
        }
    }
}
