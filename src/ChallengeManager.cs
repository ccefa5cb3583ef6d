/*
 * Lazily created singleton. It reports a completed challenge to the server as command 1007 with
 * level and sub-level parameters and only logs the outcome. It also finds local records in
 * User.ChallengeCompletes.
 */
using UnityEngine;

public class ChallengeManager
{
	static ChallengeManager _instance = null;
	
	public static ChallengeManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ChallengeManager();
			}
			
			return _instance;
		}
	}
	
	#region Challenge
	public void AddChallengeCompleted(int levelID, int subLevel)
	{
		// Parameters must be added before StartGameRequest sends the request.
		ServerCommunication.Instance.AddParams ("cmd", "" + 1007);
		ServerCommunication.Instance.AddParams ("l", levelID + "");
		ServerCommunication.Instance.AddParams ("sl", subLevel + "");

		ServerCommunication.Instance.StartGameRequest(OnChallengeCompletedAdded, OnChallengeCompletedAddedFailed);
	}

	void OnChallengeCompletedAdded(ResponseMsg msg)
	{
		Debug.Log ("MESSAGE - OnChallengeCompletedAdded");
	}

	void OnChallengeCompletedAddedFailed(string error)
	{
		Debug.Log ("MESSAGE - OnChallengeCompletedAddedFailed");
	}

	/// <summary>
	/// Returns the first matching record, or null when none matches or the list is null.
	/// </summary>
	public ChallengeComplete GetChallengeComplete(int levelID, int subLevel)
	{
		if (User.ChallengeCompletes != null)
		{
			foreach (ChallengeComplete cc in User.ChallengeCompletes)
			{
				if (cc.LevelID == levelID && cc.SubLevelIdx == subLevel)
				{
					return cc;
				}
			}
		}

		return null;
	}
	#endregion
}
