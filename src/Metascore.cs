/*
 * Keeps the per-event metascore rewards and adds them to the user's metascore points. The first
 * read of Instance parses the semicolon-separated balance string into a table keyed by eMetascore
 * position. If parsing fails, it swaps in the default balance string, saves it and parses again.
 * AddPoints then looks up the reward for an event type, scales it and adds it to the user's total.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class Metascore 
{
	private static Metascore instance;

	/// <summary>
	/// This initializer runs before Instance is first read, so the first parse uses the saved
	/// balance string.
	/// </summary>
	public static string balanceString = CGame.GetBalanceString(CGame.eBalanceType.metascore);

	public static Metascore Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Metascore();

                // load balance
                if (!LoadMetascoreDatas())
                {
                    // use default balance if loading failed
                    balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.metascore);
                    // The default string is saved before the retry, so later sessions start from a
                    // value that parses.
                    CGame.SaveBalanceString(CGame.eBalanceType.metascore, balanceString);
                    LoadMetascoreDatas();
                }

				instance.Init();
			}

			return instance;
		}
	}

	private static Dictionary<eMetascore, float> metascoreRewards;

    /// <summary>
    /// Each token's position becomes its enum key. For example, "1.5;2" maps (eMetascore)0 to 1.5
    /// and (eMetascore)1 to 2. A trailing ';' yields an empty token, which fails TryParse and
    /// returns false. Entries added before a bad token stay in the table.
    /// </summary>
    public static bool LoadMetascoreDatas()
    {
        // parse tokens
        string[] tokens = balanceString.Trim().Split(new[] { ';' });
        if (tokens != null)
        {
            metascoreRewards = new Dictionary<eMetascore, float>();
            int idx = 0;
            foreach (var token in tokens)
            {
                if (token == null)
                    return false;
                // A malformed token makes loading fail.
                float metascore;
                if (!float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out metascore))
                    return false;
                metascoreRewards.Add((eMetascore)idx, metascore);
                idx++;
            }
        }

        return true;
    }

	public void Init ()
	{
		
	}

	public void AddPoints(eMetascore type, float multiplier = 1f)
	{
		// This throws KeyNotFoundException when type's index is past the last parsed token.
		User.MetascorePoints += metascoreRewards[type] * multiplier;
	}
}
