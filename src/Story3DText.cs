/// <summary>
/// One line of dialogue text tied to the speaking character's id.
/// </summary>
public class Story3DText
{
    public eCharacterId CharacterId;
    public string Text;

    public Story3DText(eCharacterId characterId, string text)
    {
        CharacterId = characterId;
        Text = text;
    }
}
