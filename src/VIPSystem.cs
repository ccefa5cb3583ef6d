/*
 * Tracks the player's VIP tier from their stored VIP points and exposes that tier's bonuses. Tiers
 * and point settings are parsed from a balance string into the shared static levels list. The
 * Instance getter creates the single object; if parsing fails, it saves the default balance string
 * and parses that instead, then computes the current tier. SetPoints and AddPoints change
 * User.VIPPoints and recompute the tier, and OnLevelUp is raised only when the tier number rises.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class VIPSystem
{
    /// <summary>
    /// One tier: its number, the points needed to reach it, and its bonuses. Armor and fuel are
    /// flat amounts; the rest are multipliers where 1 means no bonus, as ToString shows.
    /// </summary>
    public class VIPLevel
    {
        public int level;
        public float pointRequirement;

        public int armorBonus;
        public float fuelBonus;
        public float cashBonus;
        public float collisionReductionBonus;

		public float beastModeTimeBonus;
		public float beastModeFillBonus;
		
		public float comboTimeBonus;

		public float maxSpeedBonus;

		public float explorerMissionTimeBonus;
        public float explorerSuccessChanceBonus;

        public VIPLevel()
        {

        }

        public VIPLevel( int _level, 
                         float pointrequirement, 
                         int _armorBonus, 
                         float _fuelBonus, 
                         float _cashBonus, 
                         float _collisionReductionBonus, 
                         float _beastModeTimeBonus,
                         float _beastModeFillBonus,
		                 float _comboTimeBonus,
                         float _maxSpeedBonus,
                         float _explorerMissionTimeBonus,
                         float _explorerSuccessChanceBonus)
        {
            level = _level;
            pointRequirement = pointrequirement;
            armorBonus = _armorBonus;
            fuelBonus = _fuelBonus;
            cashBonus = _cashBonus;
            collisionReductionBonus = _collisionReductionBonus;
			beastModeTimeBonus = _beastModeTimeBonus;
			beastModeFillBonus = _beastModeFillBonus;
			comboTimeBonus = _comboTimeBonus;
			maxSpeedBonus = _maxSpeedBonus;
			explorerMissionTimeBonus = _explorerMissionTimeBonus;
            explorerSuccessChanceBonus = _explorerSuccessChanceBonus;
        }

        /// <summary>
        /// Lists only bonuses above their neutral value, one per line, each ending in a newline, so
        /// a tier with no bonuses gives an empty string. Multipliers show as percentages: cashBonus
        /// 1.25 gives "+25% cash".
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;

            if (armorBonus > 0)
                result += string.Format("+{0} armor", Util.Colorize(armorBonus, 2)) + "\n";
            if (fuelBonus > 0f)
                result += string.Format("+{0} fuel", Util.Colorize(fuelBonus, 2)) + "\n";
            if (cashBonus > 1)
                result += string.Format("+{0}% cash", Util.Colorize(Mathf.RoundToInt((cashBonus - 1) * 100), 2)) + "\n";
            if (collisionReductionBonus > 1)
                result += string.Format("+{0}% collision reduction", Util.Colorize(Mathf.RoundToInt((collisionReductionBonus - 1) * 100), 2)) + "\n";
            if (beastModeTimeBonus > 1f)
                result += string.Format("+{0}% beast mode time", Util.Colorize(Mathf.RoundToInt((beastModeTimeBonus - 1)*100),2)) + "\n";
            if (beastModeFillBonus > 1f)
                result += string.Format("+{0}% beast mode fill speed", Util.Colorize(Mathf.RoundToInt((beastModeFillBonus - 1) * 100), 2)) + "\n";
            if (comboTimeBonus > 1f)
                result += string.Format("+{0}% combo time", Util.Colorize(Mathf.RoundToInt((comboTimeBonus - 1) * 100), 2)) + "\n";
            if (maxSpeedBonus > 1)
                result += string.Format("+{0}% max speed", Util.Colorize(Mathf.RoundToInt((maxSpeedBonus - 1) * 100), 2)) + "\n";
            // This line is worded as a reduction with a minus sign, while its test and arithmetic
            // match the other multiplier lines.
            if (explorerMissionTimeBonus > 1)
                result += string.Format("-{0}% scavenge duration", Util.Colorize(Mathf.RoundToInt((explorerMissionTimeBonus - 1) * 100), 2)) + "\n";
            if (explorerSuccessChanceBonus > 1)
                result += string.Format("+{0}% scavenge success chance", Util.Colorize(Mathf.RoundToInt((explorerSuccessChanceBonus - 1) * 100), 2)) + "\n";

            return result;
        }
    }

    static VIPSystem instance;
    public static Action<int> OnLevelUp;

    /// <summary>
    /// Default values. The four fields after '|' in the balance string replace them, in this order,
    /// when that section parses.
    /// </summary>
    public static float VIP_POINTS_PER_GOLD = 10f;
    public static float VIP_POINTS_TIER_1 = 300f;
    public static float VIP_POINTS_TIER_100 = 500000f;
    public static float VIP_POINTS_REWARDED_VIDEO = 30f;

    /// <summary>
    /// Shared tier table, null until LoadVipSystemDatas runs. UpdateLevel relies on the entries
    /// being in ascending pointRequirement order.
    /// </summary>
    static List<VIPLevel> levels = null;
    
    VIPLevel level;

    /// <summary>
    /// Searches the list for the tier number and returns null when no tier matches. The levels list
    /// must already be loaded.
    /// </summary>
    public static VIPLevel GetVIPLevelInfo(int level)
    {
        for (int i = 0; i < levels.Count; ++i)
        {
            if (levels[i].level == level)
                return levels[i];
        }
        
        return null;
    }

    /// <summary>
    /// Read from the stored balance settings when the class is first initialised. The Instance
    /// getter replaces it with the default when it fails to parse.
    /// </summary>
    public static string balanceString = CGame.GetBalanceString(CGame.eBalanceType.vipSystem);

    public static VIPSystem Instance
    {
        get 
        {
            if (instance == null)
            {
                // instance is assigned before loading, so the Instance.UpdateLevel call at the end
                // of LoadVipSystemDatas reaches this object instead of creating another.
                instance = new VIPSystem();
                if (!LoadVipSystemDatas())
                {
                    balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.vipSystem);
                    CGame.SaveBalanceString(CGame.eBalanceType.vipSystem, balanceString);
					LoadVipSystemDatas();
                }
				instance.Init();
            }
            return instance; 
        }
    }

    public static bool LoadVipSystemDatas()
    {
        // Expected layout is tier entries separated by ';', each with 12 '#' fields, then '|',
        // then 4 '#' fields. A string without '|', or with a field that does not parse, fails the
        // load.
        string[] splittedByVip = balanceString.Trim().Split('|');

        try
        {

        string[] levelsArr = splittedByVip[0].Trim().Split(new char[] { ';' });
        if (levelsArr != null)
        {
            levels = new List<VIPLevel>();
            foreach (string levelCfg in levelsArr)
            {
                string[] cfg = levelCfg.Trim().Split(new char[] { '#' });

                // Entries with at most one field, such as the empty string left by a trailing ';',
                // are skipped. Any other field count besides 12 fails the whole load.
                if (cfg != null && cfg.Length > 1)
                {
                    if (cfg.Length == 12)
                    {
                        int i = 0;

                        VIPLevel vipLevel = new VIPLevel();

                        // Fields are read in a fixed order. Floats parse with the invariant
                        // culture, so '.' is always the decimal mark, while the two int fields use
                        // the current culture.
                        vipLevel.level = int.Parse(cfg[i++]);
                        vipLevel.pointRequirement = float.Parse(cfg[i++], CultureInfo.InvariantCulture);
                        vipLevel.armorBonus = int.Parse(cfg[i++]);
                        vipLevel.fuelBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);
                        vipLevel.cashBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);
                        vipLevel.collisionReductionBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);

                        vipLevel.beastModeTimeBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);
                        vipLevel.beastModeFillBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);
                        vipLevel.comboTimeBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);
                        vipLevel.maxSpeedBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);

                        vipLevel.explorerMissionTimeBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);
                        vipLevel.explorerSuccessChanceBonus = float.Parse(cfg[i++], CultureInfo.InvariantCulture);

                        levels.Add(vipLevel);
                    }
                    else
                        return false;
                }
            }
        }

        // A missing '|' makes this index out of range, and the catch below returns false for that
        // just as it does for any parse error.
        string[] types = splittedByVip[1].Trim().Split(new char[] { '#' });

        if (types != null)
        {
            if (types.Length == 4)
            {
                VIP_POINTS_PER_GOLD = float.Parse(types[0], CultureInfo.InvariantCulture);
                VIP_POINTS_TIER_1 = float.Parse(types[1], CultureInfo.InvariantCulture);
                VIP_POINTS_TIER_100 = float.Parse(types[2], CultureInfo.InvariantCulture);
                VIP_POINTS_REWARDED_VIDEO = float.Parse(types[3], CultureInfo.InvariantCulture);
            }
            else 
                return false;
        }

        }
        catch (Exception)
        {
            return false;
        }

        // Recomputes the tier because the thresholds may have changed.
        Instance.UpdateLevel();    

        return true;
    }

    public void Init()
    {
        UpdateLevel();
    }

    /// <summary>
    /// Starts from the first tier and moves up while the next tier's requirement is at or below
    /// User.VIPPoints, stopping at the first tier above it. For example, requirements 0, 300 and
    /// 1000 with 500 points give the second tier. The first tier applies even when the points fall
    /// short of its requirement.
    /// </summary>
    void UpdateLevel()
    {
        int prevLevel = -1;
        if (level != null)
            prevLevel = level.level;

        level = levels[0];
        for (int i = 1; i < levels.Count; ++i)
        {
            if (levels[i].pointRequirement > User.VIPPoints)
                break;
            level = levels[i];
        }

        // A prevLevel of -1 means no tier had been computed yet, so the first computation never
        // raises OnLevelUp. A drop in tier raises nothing either.
        if (prevLevel != -1 && level.level > prevLevel)
        {
            if (OnLevelUp != null)
                OnLevelUp(level.level);
            Debug.Log("VIP System level up " + level.level);
        }
    }

    public void SetPoints(float points)
    {
        User.VIPPoints = points;
        UpdateLevel();
    }

    /// <summary>
    /// Adds to the stored total, shows a notification with the amount truncated to whole points,
    /// then recomputes the tier.
    /// </summary>
    public void AddPoints(float points)
    {
        User.VIPPoints += points;
        GUI_2D.Instance.guiNotification.AddNotificationVIP((int)points);
        GUI_2D.Instance.guiNotification.ShowNotifications();
        UpdateLevel();
    }

    /// <summary>
    /// These properties read the current tier, which is first computed when Instance is first
    /// accessed; before that, level is null.
    /// </summary>
    public int Level
    {
        get { return level.level; }
    }

    public float PointRequirement
    {
        get { return level.pointRequirement; }
    }

    public int ArmorBonus
    {
        get { return level.armorBonus; }
    }

    public float FuelBonus
    {
        get { return level.fuelBonus; }
    }

    public float CashBonus
    {
        get { return level.cashBonus; }
    }

    public float CollisionReductionBonus
    {
        get { return level.collisionReductionBonus; }
    }

    public float BeastModeTimeBonus
    {
        get { return level.beastModeTimeBonus; }
    }

    public float BeastModeFillBonus
    {
        get { return level.beastModeFillBonus; }
    }

    public float ComboTimeBonus
    {
        get { return level.comboTimeBonus; }
    }

    public float MaxSpeedBonus
    {
        get { return level.maxSpeedBonus; }
    }

    public float ExplorerMissionTimeBonus
    {
        get { return level.explorerMissionTimeBonus; }
    }


    public float ExplorerSuccessChance
    {
        get { return level.explorerSuccessChanceBonus; }
    }
}
