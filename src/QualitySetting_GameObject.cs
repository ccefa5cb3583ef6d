/// <summary>
/// Activates this object only at quality enableFrom or above, unless enableInTurret is set and the
/// selected level is turret mode.
/// </summary>
public class QualitySetting_GameObject : QualitySetting
{
	public eQuality enableFrom;

	public bool enableInTurret;

	public override void SetQuality(eQuality quality)
	{
		if (enableInTurret && MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId).IsTurretMode)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive((int)quality >= (int)enableFrom);
		}
	}
}
