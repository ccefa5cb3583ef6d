using System;
using System.Collections;
using UnityEngine;
using Xunit;

// The plugin layer as PluginManager builds it: purchases (store stand-in, receipt check on the
// server stand-in) and ads, with CGame's own handlers attached.
public class PluginTests
{
	int succeeded, failed;

	public PluginTests()
	{
		Scenes.Reset();
		Scenes.Garage();
		PluginManager.iap.OnPurchaseSuccess += iap => succeeded++;
		PluginManager.iap.OnPurchaseFailed += (iap, error) => failed++;
	}

	[Fact]
	public void APurchaseTheStoreAnswersUnpaidGrantsNothing()
	{
		int gold = User.Params[RewardType.gold];

		PluginManager.iap.PurchaseProduct(eIAP.gold_pack_1);
		Host.Step();

		Assert.Equal(1, failed);
		Assert.Equal(0, succeeded);
		Assert.Equal(gold, User.Params[RewardType.gold]);
	}

	[Fact]
	public void APaidPurchaseTheServerRefusesGrantsNothing()
	{
		int gold = User.Params[RewardType.gold];

		Billing.MarkPaid(PlatformData.IAPs[(int)eIAP.gold_pack_1]);
		PluginManager.iap.PurchaseProduct(eIAP.gold_pack_1);
		Scenes.StepUntil(() => failed == 1);

		Assert.True(User.IsCheater);   // the server's answer: not valid
		Assert.Equal(0, succeeded);
		Assert.Equal(gold, User.Params[RewardType.gold]);
	}

	[Fact]
	public void AFailureReportedAfterTheServersSuccessChangesNothing()
	{
		string receipt = null;
		PluginManager.iap.ValidateReceiptMethod = (r, s) => receipt = r;
		Billing.MarkPaid(PlatformData.IAPs[(int)eIAP.gold_pack_1]);
		PluginManager.iap.PurchaseProduct(eIAP.gold_pack_1);
		Assert.Contains(PlatformData.IAPs[(int)eIAP.gold_pack_1], receipt);
		Assert.Equal(0, succeeded);

		// As CGame does when the server says valid but its receipt cannot be read.
		PluginManager.iap.OnReceiptValidationSuccessful();
		PluginManager.iap.OnReceiptValidationFailed();
		Assert.Equal(1, succeeded);
		Assert.Equal(0, failed);

		// CGame consumed the pack on the grant, so a restore finds nothing to validate again.
		receipt = null;
		PluginManager.iap.RestorePurchase();
		Assert.Null(receipt);
	}

	[Fact]
	public void ARestoreDoesNotGrantTheHeldPermanentPackAgain()
	{
		int sent = 0;
		PluginManager.iap.ValidateReceiptMethod = (r, s) => sent++;
		Billing.MarkPaid(PlatformData.IAPs[(int)eIAP.permanent_pack]);
		PluginManager.iap.PurchaseProduct(eIAP.permanent_pack);
		PluginManager.iap.OnReceiptValidationSuccessful();
		Host.Step();
		Assert.True(User.HasIAP(eIAP.permanent_pack));

		PluginManager.iap.RestorePurchase();

		Assert.Equal(1, sent);
		Assert.Equal(1, succeeded);
	}

	[Fact]
	public void ARewardedVideoWatchedToTheEndPaysOnce()
	{
		int finished = 0, rewards = 0;
		PluginManager.ads.OnVideoFinished += () => finished++;
		CGame.LastVideoAction = () => Reward(() => rewards++);

		Assert.True(PluginManager.ads.HasCachedRewardedVideo());
		PluginManager.ads.ShowRewardedVideo();
		Host.Step();

		Assert.Equal(1, finished);
		Assert.Equal(1, rewards);
	}

	static IEnumerator Reward(Action pay)
	{
		pay();
		yield break;
	}

	[Fact]
	public void NoInterstitialIsShownOnceNoAdsIsOwned()
	{
		Assert.True(PluginManager.ads.ShowVideoInterstitial());

		// The grant that a validated no-ads purchase runs.
		CGame.Instance.OnIAPPurchasedGeneral(eIAP.noAds);
		Host.Step();

		Assert.True(User.HasIAP_NoAds);
		Assert.False(PluginManager.ads.ShowVideoInterstitial());
	}
}
