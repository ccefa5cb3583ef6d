/*
 * Holds the catalog data for each vehicle: tier, unlock cost, displayed stats, stock physics and
 * the fuel and armor upgrade tables. The static constructor reads one shared balance string and
 * then builds the fixed `datas` list. Each instance constructor stores its literal defaults and
 * calls LoadVehicleDatas, which overwrites fields from that string. If the string does not parse,
 * the default balance string is fetched, saved and parsed instead. The static lookups search the
 * finished list, so `balanceString` must be set before any instance is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VehicleDatas 
{
    /// <summary>
    /// Shared by every instance and read by each LoadVehicleDatas call. If one constructor falls
    /// back to the default string, every vehicle built after it parses that default.
    /// </summary>
    public static string balanceString;
    
    public eVehicle vType;
    public eNewFeatureOnLevel newFeature = eNewFeatureOnLevel.none;
    public bool enabled = true;
    public eIAP iapId = eIAP.none;
    /// <summary>
    /// LoadVehicleDatas writes `fuel` and `armor` into this object from the first fuel row and
    /// first armor row that match this vehicle. It must therefore be non-null whenever such rows
    /// exist.
    /// </summary>
    public VehicleParameters stockParameters = null;
    public VehicleParametersSealed stockPhysicsParameter;
    /// <summary>
    /// Replaced by a fresh ItemRequirement each time a purchase row matching this vehicle is
    /// parsed.
    /// </summary>
    public ItemRequirement Requirement = null;
    public eTier tier;
    /// <summary>
    /// Parsed with Int_TryParse into a float, and forced to 0 when USE_TIMER_FOR_VEHICLE_BUY is
    /// off.
    /// </summary>
    public float timer = 0;
    /// <summary>
    /// Only the constructor sets this; the balance string never touches it.
    /// </summary>
    public int earlyUnlockGold = 0;
    public int requiredLevelId = 0;
    /// <summary>
    /// After loading, index 0 holds the placeholder 0 for the stock level. Entry n of the value
    /// list therefore pairs with entry n-1 of the requirement and time lists.
    /// </summary>
    public List<float> fuelUpgradeValues = null,
        fuelUpgradeTimes = null;
    public List<ItemRequirement> fuelUpgradeRequirement = null;
    public List<float> armorUpgradeValues = null,
        armorUpgradeTimes = null;
    public List<ItemRequirement> armorUpgradeRequirement = null;
    /// <summary>
    /// Set only from constructor arguments; LoadVehicleDatas never changes these two display
    /// values.
    /// </summary>
    public int displayedSpeed = 30;
    public int displayedHandling = 50;

    /// <summary>
    /// Set only from a matching purchase row; stays 0 when none matches. GetBestVehicleForTier
    /// compares it between owned vehicles.
    /// </summary>
    public int displayOrder = 0;

    private string _vehicleName = string.Empty;
    /// <summary>
    /// Looks the key stored in _vehicleName up again through Localization on every read, so it
    /// follows a change of language.
    /// </summary>
    public string vehicleName
    {
        get
        {
            return Localization.Localize(_vehicleName);
        }
    }

    /// <summary>
    /// Stores the arguments first and parses after, so balance values override the literals passed
    /// here. Fields that have no balance column keep their argument values.
    /// </summary>
    public VehicleDatas(eVehicle vt,
                        eTier ti, 
                        eNewFeatureOnLevel nf, 
                        bool e,
                        eIAP ii,
                        ItemRequirement req, 
                        int eg, 
                        int re, 
                        string vn, 
                        float t,
                        int diss,
                        int dish,
                        VehicleParameters stp,
                        VehicleParametersSealed phy,
                        List<float> fv,
                        List<float> ft,
                        List<ItemRequirement> fr,
                        List<float> av,
                        List<float> at,
                        List<ItemRequirement> ar)

    {
        vType = vt;
        tier = ti;
        newFeature = nf;
        enabled = e;
        iapId = ii;
        Requirement = req;
        earlyUnlockGold = eg;
        requiredLevelId = re;
        _vehicleName = vn;
        timer = t;
        displayedSpeed = diss;
        displayedHandling = dish;

        stockParameters = stp;
        stockPhysicsParameter = phy;
        fuelUpgradeValues = fv;
        fuelUpgradeTimes = ft;
        fuelUpgradeRequirement = fr;
        armorUpgradeValues = av;
        armorUpgradeTimes = at;
        armorUpgradeRequirement = ar;

        // Returns false only when the string does not split into exactly two '|' sections. The
        // reload after saving the default ignores its own result.
        if (!LoadVehicleDatas())
        {
            // Assigns the static field, so every later vehicle in the static list also parses this
            // default.
            balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.vehicle);
            CGame.SaveBalanceString(CGame.eBalanceType.vehicle, balanceString);
            LoadVehicleDatas();
        }
    }

    /// <summary>
    /// Weights tier by 1000 so tier decides the order first, as long as requiredLevelId stays below
    /// 1000. For example, (int)tier 1 with level 11 gives 1011.
    /// </summary>
    public int GetSortValue()
    {
        return (int)tier * 1000 + requiredLevelId;
    }

    /// <summary>
    /// Parses two sections: purchase rows before '|' and upgrade rows after it. Rows are split on
    /// ';' and fields on '#'. It returns true even when no row matches this vehicle. In that case
    /// the purchase fields keep their previous values, but the upgrade lists are left empty because
    /// they are cleared before the rows are scanned.
    /// </summary>
    public bool LoadVehicleDatas()
    {
        // For example, "a|b" yields two sections and parses, while "a|b|c" or a string with no '|'
        // returns false at the end.
        string[] tmp = balanceString.Trim().Split('|');

        if (tmp != null && tmp.Length == 2)
        {
            // for each vehicles
            char[] separator = new char[1] { ';' };
            // A trailing ';' produces an empty row; its single empty field fails the length check
            // and the row is skipped.
            string[] tmpVeh = tmp[0].Trim().Split(separator);

            if (tmpVeh != null)
            {
                // for each vehicles
                foreach (string veh in tmpVeh)
                {
                    // For each datas sep by '#' in veh
                    string[] tmpVehData = veh.Trim().Split('#');

                    if (tmpVehData != null)
                    {
                        // A row must have exactly 9 fields with a non-empty first field. That
                        // field is compared by exact text with the integer value of vType, so "3"
                        // matches but "03" or "3 " does not. Later matching rows overwrite earlier
                        // ones.
                        int i = 0;
                                                                   // _vType;_tier;_reqID;_priceCrystal;_tokenBronze;_tokenSilver;_tokenGold;_timer;_displayOrder;
                        if (tmpVehData.Length == 9 && tmpVehData[i].Trim() != string.Empty)
                        {
                            // vehType
                            if (tmpVehData[i++] == ((int)this.vType).ToString())
                            {
                                // tier
                                this.tier = (eTier)Util.Int_TryParse(tmpVehData[i++]);

                                // reqlevel
                                this.requiredLevelId = Util.Int_TryParse(tmpVehData[i++]);

                                // Price in one token
                                Requirement = new ItemRequirement();
                                // Parsed even when coin costs are off, so that i still advances
                                // past this column and the token fields stay aligned.
                                int coin = Util.Int_TryParse(tmpVehData[i++]);
                                if (GameDatas.USE_CASH_FOR_VEHICLE_BUY)
                                {
                                    Requirement.Set(RewardType.coin, coin);
                                }
                                else
                                {
                                    Requirement.Set(RewardType.coin, 0);
                                }

                                // Token costs apply whatever the cash flag says; only the coin
                                // cost is zeroed.
                                Requirement.Set(RewardType.token_vehicle_bronze, Util.Int_TryParse(tmpVehData[i++]));
                                Requirement.Set(RewardType.token_vehicle_silver, Util.Int_TryParse(tmpVehData[i++]));
                                Requirement.Set(RewardType.token_vehicle_gold, Util.Int_TryParse(tmpVehData[i++]));

                                // timer
                                this.timer = Util.Int_TryParse(tmpVehData[i++]);
                                // The timer column has already been consumed, so zeroing here
                                // keeps displayOrder at index 8.
                                if (!GameDatas.USE_TIMER_FOR_VEHICLE_BUY)
                                {
                                    this.timer = 0;
                                }

                                // displayOrder
                                this.displayOrder = Util.Int_TryParse(tmpVehData[i++]);												
                            }
                        }
                    }
                }
            }

            // Upgrade section: every row is tagged with a vehicle and an F or A type, and rows are
            // read in string order as successive levels.
            tmpVeh = tmp[1].Trim().Split(separator);

            if (tmpVeh != null)
            {
                // Count the matched fuel rows and armor rows (the armor count is held in `speed`).
                // A count of 0 marks the current row as the stock level.
                int fuel = 0;
                int speed = 0;

                // The existing list, including one passed to the constructor, is cleared and
                // refilled in place rather than replaced, so reloading never appends duplicates.
                if (this.fuelUpgradeValues == null)
                {
                    this.fuelUpgradeValues = new List<float>();
                }

                this.fuelUpgradeValues.Clear();

                if (this.fuelUpgradeRequirement == null)
                {
                    this.fuelUpgradeRequirement = new List<ItemRequirement>();
                }

                this.fuelUpgradeRequirement.Clear();

                if (this.fuelUpgradeTimes == null)
                {
                    this.fuelUpgradeTimes = new List<float>();
                }

                this.fuelUpgradeTimes.Clear();

                // UPGRADE

                if (this.armorUpgradeValues == null)
                {
                    this.armorUpgradeValues = new List<float>();
                }

                this.armorUpgradeValues.Clear();

                if (this.armorUpgradeRequirement == null)
                {
                    this.armorUpgradeRequirement = new List<ItemRequirement>();
                }

                this.armorUpgradeRequirement.Clear();

                if (this.armorUpgradeTimes == null)
                {
                    this.armorUpgradeTimes = new List<float>();
                }

                this.armorUpgradeTimes.Clear();

                // for each vehicles
                foreach (string veh in tmpVeh)
                {
                    // For each datas sep by '#' in veh
                    string[] tmpVehData = veh.Trim().Split('#');

                    if (tmpVehData != null)
                    {
                        // A row needs exactly 8 fields: vehicle, type, coin, bronze, silver, gold,
                        // value and timer. The vehicle field uses the same exact-text match as in
                        // the purchase section.
                        int i = 0;
                        // Stat ; Type ; Lvl1.Req ; Lvl1.Crystal ; Lvl1.TokenBronze ; Lvl1.TokenSilver ; Lvl1.TokenGold ; Lvl1.Base ; NEXT... ; Timer
                        if (tmpVehData.Length == 8 && tmpVehData[i].Trim() != string.Empty)
                        {
                            // vehType
                            if (tmpVehData[i++] == ((int)this.vType).ToString())
                            {
                                // Matched with Contains, and fuel is tested first, so a type
                                // holding both letters counts as fuel. A type with neither letter
                                // is ignored and advances no counter.
                                string type = tmpVehData[i++];

                                // FUEL
                                if (type.Contains("F"))
                                {
                                    // First level is 0 to 1
                                    if (fuel == 0)
                                    {
                                        // Skip all first config levell
                                        i++;
                                        // The four skips pass over the coin and three token costs,
                                        // which the stock level does not use. i goes from 2 to 6,
                                        // so field 6 is read as the stock value and field 7
                                        // (timer) is skipped.
                                        i++;
                                        i++;
                                        i++;

                                        // Fuel
                                        this.stockParameters.fuel = Util.Int_TryParse(tmpVehData[i++]);

                                        // Only a placeholder value is added for the stock level,
                                        // with no requirement or time. Eight fuel rows thus give 8
                                        // values but 7 requirements and 7 times.
                                        this.fuelUpgradeValues.Add(0);

                                        // Timer 
                                        i++;
                                    }
                                    else
                                    {
                                        // Every non-stock fuel row appends exactly one
                                        // requirement, one value and one time, in row order.
                                        ItemRequirement newItemRequirement = new ItemRequirement();

                                        // reqcrys
                                        int coin = Util.Int_TryParse(tmpVehData[i++]);
                                        // Same rule as for purchases: the column is always read,
                                        // but the coin cost is kept only when the upgrade cash
                                        // flag is on.
                                        if (GameDatas.USE_CASH_FOR_VEHICLE_UPGRADE)
                                        {
                                            newItemRequirement.Set(RewardType.coin, coin);
                                        }
                                        else
                                        {
                                            newItemRequirement.Set(RewardType.coin, 0);
                                        }

                                        // reqtokenbronze
                                        newItemRequirement.Set(RewardType.token_vehicle_upgrade_bronze, Util.Int_TryParse(tmpVehData[i++]));

                                        // reqsilver
                                        newItemRequirement.Set(RewardType.token_vehicle_upgrade_silver, Util.Int_TryParse(tmpVehData[i++]));

                                        // reqgold
                                        newItemRequirement.Set(RewardType.token_vehicle_upgrade_gold, Util.Int_TryParse(tmpVehData[i++]));

                                        // Added before the value, but the order within a row does
                                        // not matter; each list only grows by one entry per row.
                                        this.fuelUpgradeRequirement.Add(newItemRequirement);

                                        // Fuel
                                        this.fuelUpgradeValues.Add(Util.Float_TryParse(tmpVehData[i++]));

                                        // Timer
                                        if (GameDatas.USE_TIMER_FOR_VEHICLE_UPGRADE)
                                        {
                                            this.fuelUpgradeTimes.Add(Util.Float_TryParse(tmpVehData[i++]));
                                        }
                                        else
                                        {
                                            // When timers are off, a 0 still fills the slot so the
                                            // time list stays the same length as the requirement
                                            // list.
                                            this.fuelUpgradeTimes.Add(0);
                                            // Skips the unread timer field, keeping i in step with
                                            // the row layout.
                                            i++;
                                        }
                                    }

                                    // Incremented for the stock row too, so the first matching F
                                    // row per load is always treated as stock, whatever it
                                    // contains.
                                    fuel++;
                                }
                                // ARMOR
                                else if (type.Contains("A"))
                                {
                                    // First level is 0 to 1
                                    if (speed == 0)
                                    {
                                        // Skip all first config levell
                                        i++;
                                        // Same layout as the fuel stock row: skip to field 6 for
                                        // the stock armor value, then skip the timer.
                                        i++;
                                        i++;
                                        i++;

                                        // Armor
                                        this.stockParameters.armor = Util.Int_TryParse(tmpVehData[i++]);

                                        // Armor index 0 is likewise a placeholder with no matching
                                        // requirement or time.
                                        this.armorUpgradeValues.Add(0);

                                        // Timer 
                                        i++;
                                    }
                                    else
                                    {
                                        // Every non-stock armor row appends one requirement, one
                                        // value and one time, mirroring the fuel branch.
                                        ItemRequirement newItemRequirement = new ItemRequirement();

                                        // reqcrys
                                        int coin = Util.Int_TryParse(tmpVehData[i++]);
                                        if (GameDatas.USE_CASH_FOR_VEHICLE_UPGRADE)
                                        {
                                            newItemRequirement.Set(RewardType.coin, coin);
                                        }
                                        else
                                        {
                                            newItemRequirement.Set(RewardType.coin, 0);
                                        }

                                        // reqtokenbronze
                                        newItemRequirement.Set(RewardType.token_vehicle_upgrade_bronze, Util.Int_TryParse(tmpVehData[i++]));

                                        // reqsilver
                                        newItemRequirement.Set(RewardType.token_vehicle_upgrade_silver, Util.Int_TryParse(tmpVehData[i++]));

                                        // reqgold
                                        newItemRequirement.Set(RewardType.token_vehicle_upgrade_gold, Util.Int_TryParse(tmpVehData[i++]));

                                        this.armorUpgradeRequirement.Add(newItemRequirement);

                                        // Armor
                                        this.armorUpgradeValues.Add(Util.Float_TryParse(tmpVehData[i++]));

                                        // Timer
                                        if (GameDatas.USE_TIMER_FOR_VEHICLE_UPGRADE)
                                        {
                                            this.armorUpgradeTimes.Add(Util.Float_TryParse(tmpVehData[i++]));
                                        }
                                        else
                                        {
                                            // Appends a 0 time and skips the timer field so the
                                            // lists and index stay aligned.
                                            this.armorUpgradeTimes.Add(0); i++;
                                        }
                                    }

                                    // Despite its name, this counts armor rows; 0 means the next
                                    // armor row is the stock level.
                                    speed++;
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Reached only when the '|' split does not give two sections. The constructor treats
            // this as a cue to load the default string.
            return false;
        }

        return true;
    }

    /// <summary>
    /// A requiredLevelId of 0 gates the vehicle by tier alone. Any other value also needs that
    /// level completed within the vehicle's own tier.
    /// </summary>
    public bool IsUnlocked()
    {
        return User.IsTierAvalilable(tier) && (requiredLevelId == 0 || User.IsLevelCompleted(tier, requiredLevelId));
    }

    /// <summary>
    /// Filled once by the static constructor, in the order written there. Lookups return the first
    /// match in that order.
    /// </summary>
    public static List<VehicleDatas> datas; 

    // INIT
    static VehicleDatas()
    {
        // Has to be read before the list is built, because each instance constructor below parses
        // it straight away.
        balanceString = CGame.GetBalanceString(CGame.eBalanceType.vehicle);

        // Arguments per vehicle: type, tier, feature, enabled, IAP, requirement, early-unlock
        // gold, required level, name key, timer, displayed speed, displayed handling, stock
        // parameters, sealed physics, then fuel values, fuel times, fuel costs, armor values,
        // armor times and armor costs. Tier, required level, timer, requirement and the upgrade
        // lists are replaced from the balance string when it parses. The literals stand only when
        // it has no matching rows, except the upgrade lists, which are emptied whenever the second
        // section exists.
        datas = new List<VehicleDatas>()
        {
            new VehicleDatas(eVehicle.musclecar, eTier.tier1, eNewFeatureOnLevel.none, true, eIAP.none, new ItemRequirement(), 0, 0, "VEHICLE_musclecar_name", 300.0f, 90, 10, new VehicleParameters(0, 0, 2, 24, 75, 4, 9, 5.5f, 0, new List<VehicleExtras>()), 
																											  new VehicleParametersSealed(.7f, 8.5f, .7f, .65f), 
                             new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },													// fuel
				             new List<float>()	{ 120, 180, 360, 540, 1200, 2400, 0, 0 },										// fuelttimer
				             new List<ItemRequirement>() { ItemRequirement.Init(200, 0), ItemRequirement.Init(800, 0), ItemRequirement.Init(1800, 0), 
				                 						   ItemRequirement.Init(3600, 0), ItemRequirement.Init(6500, 0), 
				                 						   ItemRequirement.Init(10000, 0), ItemRequirement.Init(0, 25), ItemRequirement.Init(0,40) },
																											  new List<float>()	{ 0, 1, 2, 3, 4 },															    // armor
				             new List<float>()	{ 120, 360, 600, 900, 1200 },																			 	    // armor timer
				             new List<ItemRequirement>() { ItemRequirement.Init(200, 0), ItemRequirement.Init(1200, 0), ItemRequirement.Init(3000, 0), 
				                 						   ItemRequirement.Init(6000, 0), ItemRequirement.Init(10000, 0)
				                                                 }),

            new VehicleDatas(eVehicle.mustang, eTier.tier1, eNewFeatureOnLevel.car_mustang, true, eIAP.none, new ItemRequirement(), 400, 11, "VEHICLE_mustang_name", 7200.0f, 105, 20, new VehicleParameters(0, .1f, 4, 30, 77, 4, 9.2f, 4.8f, 0, new List<VehicleExtras>(){ new VehicleExtras(eVehicleAbilities.ExtraCash, 50) }), 
                             																                  new VehicleParametersSealed(.8f, 9.3f, .3f, .5f), 
                             new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },																			 	// fuel
                             new List<float>()	{ 540, 900, 1500, 3000, 4800, 6000, 0, 0 },																		// fuelttimer
                             new List<ItemRequirement>() { ItemRequirement.Init(4000, 0), ItemRequirement.Init(8000, 0), ItemRequirement.Init(16000, 0), 
                 						                   ItemRequirement.Init(20000, 0), ItemRequirement.Init(25000, 0), 
                 						                   ItemRequirement.Init(30000, 0), ItemRequirement.Init(0, 80), ItemRequirement.Init(0,110) },
                             															                      new List<float>()	{ 0, 1, 2, 3, 4 },															   	// armor
                             new List<float>()	{ 540, 1500, 2700, 3600, 4800 },																	   	    // armor timer
                             new List<ItemRequirement>() { ItemRequirement.Init(7000, 0), ItemRequirement.Init(15000, 0), ItemRequirement.Init(30000, 0), 
                 						                   ItemRequirement.Init(45000, 0), ItemRequirement.Init(0, 110)
                                                             }),


            new VehicleDatas(eVehicle.hotrod, eTier.tier2, eNewFeatureOnLevel.car_hotrod,  true, eIAP.none, new ItemRequirement(), 750, 26, "VEHICLE_hotrod_name", 12600.0f, 90, 50, new VehicleParameters(0, .5f, 7, 32, 75, 4.5f, 9, 5, .08f, new List<VehicleExtras>(){ new VehicleExtras(eVehicleAbilities.ExtraCash, 50) }), 
                new VehicleParametersSealed(.95f, 11.5f, .1f, 1),
                new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },	// fuel
                new List<float>()	{ 720, 1200, 1800, 3600, 4800, 6000, 0, 0 },	// fuelttimer
                new List<ItemRequirement>() { ItemRequirement.Init(6000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(15000, 0), 
                                              ItemRequirement.Init(25000, 0), ItemRequirement.Init(40000, 0), 
                						      ItemRequirement.Init(60000, 0), ItemRequirement.Init(0, 100), ItemRequirement.Init(0,200) },
                new List<float>()	{ 0, 1, 2, 3 },									// armor
                new List<float>()	{ 900, 2400, 3600, 5400 },						// armor timer
                new List<ItemRequirement>() { ItemRequirement.Init(9000, 0), ItemRequirement.Init(15000, 0), ItemRequirement.Init(30000, 0), 
                                              ItemRequirement.Init(40000, 0)
                                                }),


            new VehicleDatas (eVehicle.hotrod2, eTier.tier2, eNewFeatureOnLevel.car_hotrod2, true, eIAP.none, new ItemRequirement(), 750, 26, "VEHICLE_hotrod2_name", 12600.0f, 90, 50, new VehicleParameters(0, .55f, 7, 34, 79, 6, 9.5f, 4.9f, .08f, new List<VehicleExtras>(){ new VehicleExtras(eVehicleAbilities.ExtraCash, 100) }), 
			                  new VehicleParametersSealed(.95f, 11.5f, .1f, 1),
				// _fuelValues
                new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },				// fuel
                new List<float>()	{ 720, 1200, 1800, 3600, 4800, 6000, 0, 0 },// fuelttimer
                new List<ItemRequirement>() { ItemRequirement.Init(6000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(15000, 0), 
                                              ItemRequirement.Init(25000, 0), ItemRequirement.Init(40000, 0), 
                						      ItemRequirement.Init(60000, 0), ItemRequirement.Init(0, 100), ItemRequirement.Init(0,200) },
                new List<float>()	{ 0, 1, 2, 3 },								// armor
                new List<float>()	{ 900, 2400, 3600, 5400 },					// armor timer
                new List<ItemRequirement>() { ItemRequirement.Init(9000, 0), ItemRequirement.Init(15000, 0), ItemRequirement.Init(30000, 0), 
                                              ItemRequirement.Init(40000, 0)
                                                }),


            new VehicleDatas (eVehicle.camaro, eTier.tier3, eNewFeatureOnLevel.car_camaro,  true, eIAP.none, new ItemRequirement(), 2000, 44, "VEHICLE_camaro_name", 24000.0f, 140, 50,
            new VehicleParameters(0, .4f, 9, 36, 80, 6.5f, 9.5f, 4.3f, 0, new List<VehicleExtras>(){ new VehicleExtras(eVehicleAbilities.ExtraCash, 150) }), 
			                  new VehicleParametersSealed(.95f, 12, 0, .65f),
				// _fuelValues
                new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },	// fuel
                new List<float>()	{ 900, 1500, 2400, 3600, 7200, 10800, 0, 0 },	// fuelttimer
                new List<ItemRequirement>() { ItemRequirement.Init(10000, 0), ItemRequirement.Init(17000, 0), ItemRequirement.Init(30000, 0), 
                                              ItemRequirement.Init(50000, 0), ItemRequirement.Init(80000, 0), 
                						      ItemRequirement.Init(120000, 0), ItemRequirement.Init(0, 100), ItemRequirement.Init(0, 200) },
                new List<float>()	{ 0, 1, 2, 3 },									// armor
                new List<float>()	{ 900, 1500, 2400, 4200 },								// armor timer
                new List<ItemRequirement>() { ItemRequirement.Init(15000, 0), ItemRequirement.Init(25000, 0), ItemRequirement.Init(40000, 0), 
                                              ItemRequirement.Init(60000, 0)
                                                }),


            new VehicleDatas (eVehicle.ferrari, eTier.tier3, eNewFeatureOnLevel.car_ferrari,  true, eIAP.none, new ItemRequirement(), 2000, 44, "VEHICLE_ferrari_name", 24000.0f, 140, 50,
            new VehicleParameters(0, .45f, 9, 38, 84, 7, 9.7f, 4.1f, 0, new List<VehicleExtras>(){ new VehicleExtras(eVehicleAbilities.ExtraCash, 200) }),
			                  new VehicleParametersSealed(.95f, 12, 0, .5f),
                // _fuelValues
                new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },	// fuel
                new List<float>()	{ 900, 1500, 2400, 3600, 7200, 10800, 0, 0 },	// fuelttimer
                new List<ItemRequirement>() { ItemRequirement.Init(10000, 0), ItemRequirement.Init(17000, 0), ItemRequirement.Init(30000, 0), 
                                              ItemRequirement.Init(50000, 0), ItemRequirement.Init(80000, 0), 
                						      ItemRequirement.Init(120000, 0), ItemRequirement.Init(0, 100), ItemRequirement.Init(0, 200) },
                new List<float>()	{ 0, 1, 2, 3 },									// armor
                new List<float>()	{ 900, 1500, 2400, 4200 },								// armor timer
                new List<ItemRequirement>() { ItemRequirement.Init(15000, 0), ItemRequirement.Init(25000, 0), ItemRequirement.Init(40000, 0), 
                                              ItemRequirement.Init(60000, 0)
                                                }),

            new VehicleDatas (eVehicle.pickup, eTier.tier4, eNewFeatureOnLevel.car_pickup,  true, eIAP.none, new ItemRequirement(), 3000, 62, "VEHICLE_pickup_name", 48000.0f, 110, 40,
            new VehicleParameters(0, .25f, 11f, 38, 80, 6f, 9.4f, 2.0f, 0, new List<VehicleExtras>(){ new VehicleExtras(eVehicleAbilities.ExtraCash, 200) }), 
                new VehicleParametersSealed(.95f, 11.5f, .2f, .75f),
                // _fuelValues
            new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },	// fuel
                new List<float>()	{ 600, 1500, 2700, 4800, 7200, 10800, 0, 0 },	// fuelttimer
                new List<ItemRequirement>() { ItemRequirement.Init(5000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(15000, 0), 
                                              ItemRequirement.Init(25000, 0), ItemRequirement.Init(40000, 0), 
                						      ItemRequirement.Init(60000, 0), ItemRequirement.Init(0, 150), ItemRequirement.Init(0, 200) },
            new List<float>()	{ 0, 1, 2, 3 , 4, 5},									// armor
                new List<float>()	{ 540, 1500, 2700, 3600, 0, 0},								// armor timer
                new List<ItemRequirement>() { ItemRequirement.Init(5000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(15000, 0), 
                                              ItemRequirement.Init(25000, 0), ItemRequirement.Init(0, 150), ItemRequirement.Init(0, 200)
                                             }),

            new VehicleDatas (eVehicle.pickup2, eTier.tier4, eNewFeatureOnLevel.car_pickup2,  true, eIAP.none, new ItemRequirement(), 3000, 62, "VEHICLE_pickup2_name", 48000.0f, 110, 40,
            new VehicleParameters(0, .28f, 11f, 40, 85, 7f, 9.4f, 2.0f, 0, new List<VehicleExtras>(){ new VehicleExtras(eVehicleAbilities.ExtraCash, 250) }), 
                new VehicleParametersSealed(.95f, 11.5f, .2f, .75f),
                // _fuelValues
            new List<float>()	{ 0, 2, 4, 6, 8, 10, 12, 16 },	// fuel
                new List<float>()	{ 600, 1500, 2700, 4800, 7200, 10800, 0, 0 },	// fuelttimer
                new List<ItemRequirement>() { ItemRequirement.Init(5000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(15000, 0), 
                                              ItemRequirement.Init(25000, 0), ItemRequirement.Init(40000, 0), 
                						      ItemRequirement.Init(60000, 0), ItemRequirement.Init(0, 150), ItemRequirement.Init(0, 200) },
                new List<float>()	{ 0, 1, 2, 3 , 4, 5},									// armor
                new List<float>()	{ 540, 1500, 2700, 3600, 0, 0},								// armor timer
                new List<ItemRequirement>() { ItemRequirement.Init(5000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(15000, 0), 
                                              ItemRequirement.Init(25000, 0), ItemRequirement.Init(0, 150), ItemRequirement.Init(0, 200)
                                             }),
        };
    }

    // GET DATAS

    public static VehicleDatas GetVehicleDatas(eVehicle vehicleId)
    {
        // Linear scan that returns the first vehicle whose type matches, or null when the list is
        // unset or has no such vehicle.
        if (datas != null)
        {
            foreach (VehicleDatas vd in datas)
            {
                if (vd.vType == vehicleId)
                {
                    return vd;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Picks the owned vehicle with the highest displayOrder in the tier. For example, with A
    /// (order 1, not owned), B (3, owned) and C (2, owned), it starts at A, moves to B since 3 &gt;
    /// 1, then keeps B since 2 &lt; 3. If no vehicle is owned it returns the first one in the tier;
    /// equal orders keep the earlier vehicle.
    /// </summary>
    public static eVehicle GetBestVehicleForTier(eTier tier)
    {
        List<VehicleDatas> list = new List<VehicleDatas>();

        if (datas != null)
        {
            foreach (VehicleDatas vd in datas)
            {
                if (vd.tier == tier)
                {
                    list.Add(vd);
                }
            }
        }

        // Used only when no vehicle in `datas` has the requested tier.
        VehicleDatas bestVehicle = GetVehicleDatas(eVehicle.musclecar);
        if (list.Count > 0)
        {
            // Seeded with the first vehicle of the tier whether or not the user owns it, so an
            // owned vehicle replaces it only with a strictly larger displayOrder.
            bestVehicle = list[0];

            foreach (VehicleDatas vd in list)
            {
                if (User.HasVehicle(vd.vType) && bestVehicle.displayOrder < vd.displayOrder)
                {
                    bestVehicle = vd;
                }
            }
        }

        return bestVehicle.vType;
    }
}
