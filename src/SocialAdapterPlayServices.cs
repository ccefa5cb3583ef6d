/// <summary>
/// Google Play Games adapter, the default one for leaderboards and achievements. The game links no
/// Play Games SDK, so nobody signs in here and the base defaults answer: no user, no progress.
/// </summary>
public class SocialAdapterPlayServices : ISocialAdapter
{
    public override void Init()
    {
        socialType = eSocialAdapter.GooglePlayServices;
    }
}
