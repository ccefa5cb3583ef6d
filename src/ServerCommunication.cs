/*
 * Sends form-encoded requests to the game server and turns its compressed JSON replies into
 * callbacks and status flags. Callers stage key/value pairs in the shared _params dictionary
 * through AddParams. Login or StartGameRequest then copies them into a WWWForm, appends the
 * p1/p2/p3 fields, sends the form and clears the dictionary. The reply is awaited in
 * WaitForRequest, which runs as a coroutine on CGame.Instance. It decompresses and decodes the
 * body, calls the success or failure callback, and updates HasError, HasNewVersion and the clock
 * offset that GetServerTime reads. ResponseMsg and UserData are plain serializable containers for
 * reply data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class ServerCommunication
{
    public static string URL_game = "http://game-server.example/live/game.php";

    public bool IsLoggedIn = false;
    public bool IsGameplayEnabled = false;

	/// <summary>
	/// Every finished request recomputes this in WaitForRequest, so it reflects only the latest
	/// reply; an empty reply body sets it to false.
	/// </summary>
	public bool HasError = false;

    /// <summary>
    /// Set when a reply's sVersion differs from User.VERSION; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool HasNewVersion = false;

    public static int TEST_BALANCE_ID = 0;

    /// <summary>
    /// Backing field for Instance, created on first access.
    /// </summary>
    static ServerCommunication _serverCommunication;

    /// <summary>
    /// Pending request fields shared by all senders; they stay until the next Login or
    /// StartGameRequest sends them, or until ClearParams runs.
    /// </summary>
    private Dictionary<string, string> _params = new Dictionary<string, string>();

    public static ServerCommunication Instance
    {
        get
        {
            if (_serverCommunication == null)
            {
                _serverCommunication = new ServerCommunication();
            }

            return _serverCommunication;
        }
    }

    /// <summary>
    /// Offset in ticks from the local clock to the server clock; long.MinValue means no reply has
    /// yet carried a nonzero stime, and GetServerTime then returns DateTime.MinValue.
    /// </summary>
    private long serverDiffTimeTicks = long.MinValue;

    public DateTime GetServerTime()
    {
        if (serverDiffTimeTicks == long.MinValue)
            return DateTime.MinValue;

        return DateTime.Now.AddTicks(serverDiffTimeTicks);
    }

    public void ClearParams()
    {
        _params.Clear();
    }

	/// <summary>
	/// A later value replaces an earlier one for the same key, so each key appears once in the sent
	/// form.
	/// </summary>
	public void AddParams(string key, string val)
    {
        if (_params.ContainsKey(key))
        {
            _params[key] = val;
        }
        else
        {
            _params.Add(key, val);
        }
    }

    /// <summary>
    /// Each of the 16 MD5 bytes becomes two lowercase hex digits, so the result is always 32
    /// characters and the final PadLeft never adds anything.
    /// </summary>
    public string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string finalKey = String.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            //Convert the hash bytes to hexadecimal. For example 31-> "1f"
            finalKey = finalKey + Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        //if the key neede to be of length 32 
        string encrpytedString = finalKey.PadLeft(32, '0');

        return encrpytedString;
    }

    /// <summary>
    /// The login fields are added on top of whatever callers already staged, overwriting any staged
    /// values with the same keys.
    /// </summary>
    public void Login()
    {
        AddParams("userID", "" + User.ID);
        AddParams("cv", "" + User.VERSION);
        AddParams("ti", "" + (int)User.GetMaxLevel().tier);
        AddParams("ml", "" + User.GetMaxLevel().levelID);
		AddParams("lb", "" + User.LastBalanceVersion);
        AddParams("cmd", "" + (int)eServerCommand.COMMAND_LOGIN);
        AddParams("tb", "" + ServerCommunication.TEST_BALANCE_ID);

        // p1, p2 and p3 are appended after all staged fields, and each is computed from
        // form.ToString() at the moment it is added.
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> param in _params)
        {
            form.AddField(param.Key, param.Value);
        }
        //pack 1
        form.AddField("p1", form.ToString().Length);

        //pack 2
        form.AddField("p2", form.ToString());

        //pack 3
        form.AddField("p3", Md5Sum(form.ToString()));

        WWW www = new WWW(URL_game, form);
        // Clearing right after the form is built lets new fields be staged while this request is
        // still in flight.
        _params.Clear();

        CGame.Instance.StartCoroutine(WaitForRequest(www, User.OnLoggedIn, User.OnLoggedInFailed));
    }

    public void StartGameRequest(RequestFinished req, Action<string> onFailed)
    {
        // With no user ID (-1), the staged fields are discarded, nothing is sent and neither
        // callback runs.
        if (User.ID != -1)
        {
            Debug.Log("User.id = " + User.ID);
            AddParams("userID", "" + User.ID);
            AddParams("cv", "" + User.VERSION);

            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> param in _params)
            {
                form.AddField(param.Key, param.Value);
            }
            //pack 1
            form.AddField("p1", form.ToString().Length);

            //pack 2
            form.AddField("p2", form.ToString());

            //pack 3
            form.AddField("p3", Md5Sum(form.ToString()));

            WWW www = new WWW(URL_game, form);
            _params.Clear();

            CGame.Instance.StartCoroutine(WaitForRequest(www, req, onFailed));
        }
        else
        {
            _params.Clear();
        }
    }

    /// <summary>
    /// Usually only one of req or onFailed runs per request, but if req itself throws, the catch
    /// below also calls onFailed.
    /// </summary>
    IEnumerator WaitForRequest(WWW www, RequestFinished req, Action<string> onFailed)
    {
        yield return www;

        if(www.error == null)
        {
            Debug.Log("WWW request finished: " + www.text);
            if (www.text != null && www.text.Length > 0)
            {
                try
                {
                    string wwwTxt = Util.DecompressString(www.text);
                    Debug.Log("www = " + wwwTxt);
                    System.Collections.Hashtable jsonData = (System.Collections.Hashtable)MiniJSON.JsonDecode(wwwTxt);
                    if (jsonData != null)
                    {
                        int errorCode = 0;
                        if (jsonData["errorCode"] != null)
                        {
                            // A positive code calls onFailed; a negative code only sets HasError
                            // below, with no callback.
                            errorCode = int.Parse(jsonData["errorCode"].ToString());
                            //Error handler
                            if (errorCode > 0)
                            {
                                if (onFailed != null)
                                    onFailed("error code: " + errorCode);

                                GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
                            }
                        }

                        HasError = errorCode != 0;

                        // req receives userID, the raw data object and errorCode, which is always
                        // 0 here; a reply without userID produces no callback at all.
                        if (!HasError && jsonData["userID"] != null && req != null)
                        {
                            req(new ResponseMsg(int.Parse(jsonData["userID"].ToString()), jsonData["data"], errorCode));
                        }
                        //Set server time if available:
                        if (jsonData["stime"] != null)
                        {
                            int serverTime = int.Parse(jsonData["stime"].ToString());
                            // stime is read as Unix seconds: multiplying by 10,000,000 gives
                            // ticks, and adding the 1970 epoch ticks makes it comparable to
                            // DateTime.Now. Example: a server 30 seconds ahead of the local clock
                            // yields an offset of 300,000,000 ticks. The offset is set after req
                            // has run, so callbacks still see the previous value.
                            if (serverTime != 0)
                                serverDiffTimeTicks = (serverTime * 10000000L) - DateTime.Now.Ticks + new DateTime(1970, 1, 1).Ticks;
                        }

                        if (jsonData["sVersion"] != null)
                        {
                            int newVersion = int.Parse(jsonData["sVersion"].ToString());
                            if (newVersion != User.VERSION)
                                HasNewVersion = true;
                        }
                    }
                    else
                    {
                        HasError = true;
                        GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
                    }
                }
                catch(System.Exception e)
                {
                    Debug.Log("Exception - " + e.ToString());
                    
                    if(onFailed != null)
                        onFailed(e.Message);

                    HasError = true;
                    GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
                }
            }
            else
            {
                // An empty body counts as success but runs neither callback.
                HasError = false;
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);

            if (onFailed != null)
                onFailed(www.error);

            HasError = true;
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
        }


        // Reached on every path, including failures and caught exceptions.
        www.Dispose();
    }
}

[System.Serializable]
public class ResponseMsg
{
    public int userID = -1;
    public object data;
    public int errorCode;   
    public int stime;

    /// <summary>
    /// stime defaults to 0; WaitForRequest never passes it, so server time is only available
    /// through GetServerTime.
    /// </summary>
    public ResponseMsg(int u, object d, int error, int srvTime = 0)
    {
        userID = u;
        data = d;
        errorCode = error;
        stime = srvTime;
    }
}
[System.Serializable]
public class UserData
{
    public int _id;
    public int score;
    public int groupId;
    public string name;
	public int lastScore;
	public int lastRank;
	public int rank;
    public int rewarded;

    public UserData()
    {
        rank = 0;
        lastRank = 0;
        rewarded = 0;
    }

    public UserData(int id,int sc,int ltSc,int rk,int lrk,int gpId,string n)
	{
		this._id = id;
		this.score = sc;
		this.lastScore = ltSc;
		this.rank = rk;
		this.lastRank = lrk;
		this.groupId = gpId;
		this.name = n;
	}

    /// <summary>
    /// Orders by score ascending: scores 10 and 20 give -1, and equal scores give 0.
    /// </summary>
    public int compareTo(UserData data)
    {
        return this.score < data.score ? -1 : ((this.score == data.score) ? 0 : 1);
    }
}
