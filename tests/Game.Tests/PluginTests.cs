using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The plugin layer as PluginManager builds it: purchases (store stand-in, receipt check on the
// server stand-in) and ads, with CGame's own handlers attached.
public class PluginTests : IDisposable
{
	readonly GameServerStandIn server = new GameServerStandIn();
	readonly string oldUrl = ServerCommunication.URL_game;
	int succeeded, failed;

	public PluginTests()
	{
		Host.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("plugin-tests").FullName;
		PlayerPrefs.DeleteAll();
		User.HasIAP_NoAds = User.HasIAP_DoubleCoins = false;
		AdManager.AdsEnabled = true;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Start(port);
		ServerCommunication.URL_game = server.Url;

		// The scene roots CGame needs; its Start subscribes to the managers and sets the receipt check.
		Localization loc = new GameObject("Localization").AddComponent<Localization>();
		loc.languages.Add(new Language { language = Language.eLanguage.USA, Enabled = true });
		new GameObject("GUI_2D").AddComponent<GUI_2D>();
		new GameObject("CGame").AddComponent<CGame>();
		Host.Step();
		PluginManager.iap.OnPurchaseSuccess += iap => succeeded++;
		PluginManager.iap.OnPurchaseFailed += (iap, error) => failed++;
	}

	public void Dispose()
	{
		foreach (string sku in PlatformData.IAPs)
			Billing.Consume(sku);
		AdManager.AdsEnabled = true;
		ServerCommunication.URL_game = oldUrl;
		server.Stop();
	}

	static void StepUntil(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.Elapsed.TotalSeconds < 10)
		{
			Host.Step();
			Thread.Sleep(1);
		}
		Assert.True(done());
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
		ServerCommunication.Instance.Login();
		StepUntil(() => User.ID >= 1);
		int gold = User.Params[RewardType.gold];

		Billing.MarkPaid(PlatformData.IAPs[(int)eIAP.gold_pack_1]);
		PluginManager.iap.PurchaseProduct(eIAP.gold_pack_1);
		StepUntil(() => failed == 1);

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
