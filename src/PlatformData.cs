/// <summary>
/// Holds the game's platform settings as public static fields: feature switches, the store choice,
/// app and service identifiers, purchasable product ids, a public key, and leaderboard and
/// achievement ids. None of the fields is const or readonly, so any code may reassign them while
/// the game runs, and the values written here are only their starting defaults. Nothing is checked
/// on assignment, so an empty or placeholder identifier stays as it is until other code replaces
/// it. Related settings are grouped under short section comments.
/// </summary>
public class PlatformData
{
    /// <summary>
    /// The two flags start as true. Being plain static fields, they hold one shared value for the
    /// whole process, so a change made by any caller is seen everywhere.
    /// </summary>
    public static bool EnableNotifications = true;
    public static bool EnableMoreGames = true;

    // Store Link
    public static eStore Store = eStore.GooglePlay;
    public static string StoreLink = "";

    // IAP
    public static bool EnableIAPs = true;

    // Leaderboards
    public static bool EnableLeaderboards = true;

    // Achievements
    public static bool EnableAchievements = true;

    // Cloud Save
    public static bool EnableCloud = true;

    /// <summary>
    /// These per-platform app ids and service keys are plain strings with no validation. The code
    /// here never reads them and passes them to nothing.
    /// </summary>
    public static string AndroidAppID = "YOUR_ANDROID_APP_ID";
    public static string IOSAppID = "YOUR_IOS_APP_ID";
    public static string UWPAppID = "";
    public static string AppLovin_SdkKey = "YOUR_APPLOVIN_SDK_KEY";
    public static string ChartboostAppID = "YOUR_CHARTBOOST_APP_ID";
    public static string ChartboostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
    public static string AdColony_AppVersion = "1.0.0";
    public static string AdColony_AppID = "YOUR_ADCOLONY_APP_ID";
    public static string FlurryApiKey = "YOUR_FLURRY_API_KEY";
    public static string UnityAdAppID = "YOUR_UNITY_ADS_APP_ID";

    // Facebook
    public static bool EnableFacebook = true;

    /// <summary>
    /// There are 26 product identifiers, and every one of them starts with the same prefix. The
    /// array instance is mutable, so callers can replace its elements in place as well as swap the
    /// whole field. An index into this array must lie between 0 and 25.
    /// </summary>
    public static string[] IAPs = new string[] {
        "zz.gcz.gold_pack_1",
        "zz.gcz.gold_pack_2",
        "zz.gcz.gold_pack_3",
        "zz.gcz.gold_pack_4",
        "zz.gcz.coin_pack_1",
        "zz.gcz.coin_pack_2",
        "zz.gcz.coin_pack_3",
        "zz.gcz.coin_pack_4",
        "zz.gcz.noads",
        "zz.gcz.offer_mix_pack_1",
        "zz.gcz.offer_mix_pack_2",
        "zz.gcz.offer_mix_pack_3",
        "zz.gcz.offer_vehicle_pack_mustang",
        "zz.gcz.offer_vehicle_pack_hotrod",
        "zz.gcz.offer_vehicle_pack_pickup",
        "zz.gcz.offer_vehicle_pack_camaro",
        "zz.gcz.offer_vehicle_pack_pickup_early",
        "zz.gcz.doublecash_timer_1",
        "zz.gcz.doublecash_timer_2",
        "zz.gcz.permanent_pack",
        "zz.gcz.bundle.tier10",
        "zz.gcz.bundle.tier20",
        "zz.gcz.bundle.tier25",
        "zz.gcz.bundle.tier35",
        "zz.gcz.bundle.tier50",
        "zz.gcz.bundle.tier100" };

    public static string PublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAhQBfZ1zWsdjddEjQrqfsBUjqxeUmik9PuIg95Ub8iks92gyfKupDEIfjonObbI4ZOfbt/R5d2uE0lkVd5NWb13xwl6CBf1DUGVw5q6GaVpIqfgX0y32BSKFyYHKYkp734lhYz+jhvlw1C/9ToYDdjNi0F6AigzANLmCEdg2ZCCQa5K3kn327jeryBWsp2+09bd8PFAyvxbnsWpFqrgcWjP9k7jmNAAr9kki6l0wmJJ/kx1c6jKZD2l16VrEK2/eK1Z4NclRYyQERMzVxGb8JoXnadPZzrIwYeaUdjFvfbnssNXg6Uvr91oMayTBl99qHiz9V5yHZKA4uLokiSpDIfQIDAQAB";

    /// <summary>
    /// There are four leaderboard ids, so an index into this array must lie between 0 and 3.
    /// </summary>
    public static string[] Leaderboards = new string[] {
        "CgkI3Yi6j_gQEAIQSQ",
        "CgkI3Yi6j_gQEAIQSg",
        "CgkI3Yi6j_gQEAIQSw",
        "CgkI3Yi6j_gQEAIQTA"
    };

    /// <summary>
    /// There are 75 achievement ids, so an index into this array must lie between 0 and 74. The ids
    /// are listed in their declared order.
    /// </summary>
    public static string[] Achievements = new string[] {
        "CgkI3Yi6j_gQEAIQAA",
        "CgkI3Yi6j_gQEAIQAQ",
        "CgkI3Yi6j_gQEAIQAg",
        "CgkI3Yi6j_gQEAIQAw",
        "CgkI3Yi6j_gQEAIQBA",
        "CgkI3Yi6j_gQEAIQBQ",
        "CgkI3Yi6j_gQEAIQBg",
        "CgkI3Yi6j_gQEAIQBw",
        "CgkI3Yi6j_gQEAIQCA",
        "CgkI3Yi6j_gQEAIQCQ",
        "CgkI3Yi6j_gQEAIQCg",
        "CgkI3Yi6j_gQEAIQCw",
        "CgkI3Yi6j_gQEAIQDA",
        "CgkI3Yi6j_gQEAIQDQ",
        "CgkI3Yi6j_gQEAIQDg",
        "CgkI3Yi6j_gQEAIQDw",
        "CgkI3Yi6j_gQEAIQEA",
        "CgkI3Yi6j_gQEAIQEQ",
        "CgkI3Yi6j_gQEAIQEg",
        "CgkI3Yi6j_gQEAIQEw",
        "CgkI3Yi6j_gQEAIQFA",
        "CgkI3Yi6j_gQEAIQFQ",
        "CgkI3Yi6j_gQEAIQFg",
        "CgkI3Yi6j_gQEAIQFw",
        "CgkI3Yi6j_gQEAIQGA",
        "CgkI3Yi6j_gQEAIQGQ",
        "CgkI3Yi6j_gQEAIQGg",
        "CgkI3Yi6j_gQEAIQGw",
        "CgkI3Yi6j_gQEAIQHA",
        "CgkI3Yi6j_gQEAIQHQ",
        "CgkI3Yi6j_gQEAIQHg",
        "CgkI3Yi6j_gQEAIQHw",
        "CgkI3Yi6j_gQEAIQIA",
        "CgkI3Yi6j_gQEAIQIQ",
        "CgkI3Yi6j_gQEAIQIg",
        "CgkI3Yi6j_gQEAIQIw",
        "CgkI3Yi6j_gQEAIQJA",
        "CgkI3Yi6j_gQEAIQJQ",
        "CgkI3Yi6j_gQEAIQJg",
        "CgkI3Yi6j_gQEAIQJw",
        "CgkI3Yi6j_gQEAIQKA",
        "CgkI3Yi6j_gQEAIQKQ",
        "CgkI3Yi6j_gQEAIQKg",
        "CgkI3Yi6j_gQEAIQKw",
        "CgkI3Yi6j_gQEAIQLA",
        "CgkI3Yi6j_gQEAIQLQ",
        "CgkI3Yi6j_gQEAIQLg",
        "CgkI3Yi6j_gQEAIQLw",
        "CgkI3Yi6j_gQEAIQMA",
        "CgkI3Yi6j_gQEAIQMQ",
        "CgkI3Yi6j_gQEAIQMg",
        "CgkI3Yi6j_gQEAIQMw",
        "CgkI3Yi6j_gQEAIQNA",
        "CgkI3Yi6j_gQEAIQNQ",
        "CgkI3Yi6j_gQEAIQNg",
        "CgkI3Yi6j_gQEAIQNw",
        "CgkI3Yi6j_gQEAIQOA",
        "CgkI3Yi6j_gQEAIQOQ",
        "CgkI3Yi6j_gQEAIQOg",
        "CgkI3Yi6j_gQEAIQOw",
        "CgkI3Yi6j_gQEAIQPA",
        "CgkI3Yi6j_gQEAIQPQ",
        "CgkI3Yi6j_gQEAIQPg",
        "CgkI3Yi6j_gQEAIQPw",
        "CgkI3Yi6j_gQEAIQQA",
        "CgkI3Yi6j_gQEAIQQQ",
        "CgkI3Yi6j_gQEAIQQg",
        "CgkI3Yi6j_gQEAIQQw",
        "CgkI3Yi6j_gQEAIQRA",
        "CgkI3Yi6j_gQEAIQRQ",
        "CgkI3Yi6j_gQEAIQRg",
        "CgkI3Yi6j_gQEAIQRw",
        "CgkI3Yi6j_gQEAIQTQ",
        "CgkI3Yi6j_gQEAIQTg",
        "CgkI3Yi6j_gQEAIQTw"
    };
}
