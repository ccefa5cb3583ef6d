/// <summary>
/// What a social service offers the game; each adapter sets it once in Init.
/// </summary>
public class FeatureMatrix
{
    public bool leaderboards;
    public bool achievements;
    public bool cloudSave;
    public bool friends;
    public bool share;

    public FeatureMatrix(bool leaderboards, bool achievements, bool cloudSave, bool friends, bool share)
    {
        this.leaderboards = leaderboards;
        this.achievements = achievements;
        this.cloudSave = cloudSave;
        this.friends = friends;
        this.share = share;
    }
}
