/*
 * Holds a sequence of dialogue lines and collects the distinct characters that speak them, in
 * order of first appearance.
 */
using System.Collections.Generic;

public class Story3D
{
    public List<Story3DText> Texts;
    public List<eCharacterId> CharacterIds = new List<eCharacterId>();

    public Story3D(List<Story3DText> texts)
    {
        Texts = texts;

        for (int i = 0; i < Texts.Count; i++)
        {
            if (!CharacterIds.Contains(Texts[i].CharacterId))
                CharacterIds.Add(Texts[i].CharacterId);
        }
    }
}
