/*
 * Keeps per-section score lists in memory and in a JSON file, and syncs them with a remote service
 * through HTTP GET requests whose query is encrypted with CryptographyManager. Client calls such
 * as SubmitScore, GetLeaderboard, GetScore and the username setter change the local copy at once
 * and start requests. The WaitForWWW coroutines finish those requests later and report through the
 * onLeaderboardUpdated, onNameUpdated and onError events. A score upload that fails is stored
 * encrypted in PlayerPrefs, and Start sends it again in the next session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One entry of a leaderboard list; JsonConvert reads and writes these public fields both for the
/// local file and for the server's get reply.
/// </summary>
public class LeaderboardValue
{
    public string user;
    public int score;

    public LeaderboardValue(string user, int score)
    {
        this.user = user;
        this.score = score;
    }
}

public class LeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// Only the instance getter assigns this.
    /// </summary>
    protected static LeaderboardManager _instance = null;

    const string PASSW = "YOUR_PASSWORD_HERE";

    CryptographyManager crypto;
    const string URI_SERVICE = "http://highscores.example/highscore.php";
    const string PATH_FILE_LEADERBOARDS_LOCAL = "leaderboards.json";
    const string EMPTY_STRING = "";

    /// <summary>
    /// Maps a section name to its entries. SubmitScore re-sorts a list by score, highest first,
    /// while lists from the server or the file keep the order they arrived in.
    /// </summary>
    Dictionary<string, List<LeaderboardValue>> _leaderboards = new Dictionary<string, List<LeaderboardValue>>();
    /// <summary>
    /// Keys of requests still in flight: the task name for name requests, and action plus section
    /// for score requests, e.g. "get" + "level1" gives "getlevel1". A second request with a key
    /// already listed is dropped.
    /// </summary>
    List<string> _waitingList = new List<string>();
    /// <summary>
    /// Sections whose server list arrived in this session; GetLeaderboard forces a download for any
    /// section not listed here.
    /// </summary>
    List<string> _sectionsUpdatedOnSessions = new List<string>();

    /// <summary>
    /// Null until a name is set or the server returns one; SetUsername appends " [offline]" until
    /// the server replies.
    /// </summary>
    string _username = null;


    /* EVENTS */
    public event Action<string> onLeaderboardUpdated;
    public event Action<string> onNameUpdated;
    public event Action<string> onError;
    /* EVENTS */


    #region Getters / Setters
    public static LeaderboardManager instance
    {
        // On first use, creates a persistent GameObject carrying the manager. AddComponent runs
        // Awake at once, so the local file is already loaded when the getter returns.
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                _instance = go.AddComponent<LeaderboardManager>();
                DontDestroyOnLoad(go);
                go.name = "LeaderBoardManager";
            }
            return _instance;
        }
    }

    public string username
    {
        get
        {
            // While no name is held in memory, returns the name saved in PlayerPrefs, or "Noname"
            // if none is saved. Assigning a name goes through SetUsername, which sends it to the
            // server.
            if (string.IsNullOrEmpty(_username))
            {
                if (PlayerPrefs.HasKey("Name"))
                {
                    return PlayerPrefs.GetString("Name");
                }
                else
                {
                    return "Noname";
                }

            }
            return _username;
        }

        set { SetUsername(value); }
    }

    /// <summary>
    /// Full path of the local JSON cache under Application.persistentDataPath.
    /// </summary>
    string _path_file_leaderboards { get { return Application.persistentDataPath + "/" + PATH_FILE_LEADERBOARDS_LOCAL; } }

    #endregion


    #region Unity Behaviour

    void Awake()
    {
        crypto = new CryptographyManager();
        // Creates the crypto object before Start or any request needs it. The file is loaded here
        // so that calls made before Start already see the saved scores.
        LoadData();
    }

    void Start()
    {
        GetUsernameServer();

        // A failed upload is stored as "section%url", and splitting at the first '%' recovers both
        // parts, so section names must not contain '%'. The key is deleted before the resend, and
        // the set handler stores it again if this try fails too.
        if (PlayerPrefs.HasKey("unsubmitted"))
        {

            string unsubmitted = GetUnsubmitted();
            string section = unsubmitted.Substring(0, unsubmitted.IndexOf('%'));
            string url = unsubmitted.Substring(unsubmitted.IndexOf('%') + 1);

            PlayerPrefs.DeleteKey("unsubmitted");

            StartCoroutine(WaitForWWW(new WWW(url), section, "set"));

        }
    }

    #endregion



    #region Client API

    /// <summary>
    /// Handles three cases. An unknown section gets a one-entry list, which is sent and then
    /// downloaded in full. A new user in a known section is added, sorted and sent. An existing
    /// entry is only raised: with 120 stored, submitting 90 does nothing, while submitting 150
    /// updates, sends, re-sorts and saves. The server identifies the player by device id, while the
    /// local list matches entries by the current username.
    /// </summary>
    public void SubmitScore(string section, int score)
    {
        if (_leaderboards.ContainsKey(section))
        {
            if (_leaderboards[section].FirstOrDefault(s => s.user == username) != null)
            {
                if (_leaderboards[section].FirstOrDefault(s => s.user == username).score < score)
                {
                    _leaderboards[section].FirstOrDefault(s => s.user == username).score = score;
                    RequestServer("set", section, SystemInfo.deviceUniqueIdentifier, score.ToString());
                    _leaderboards[section] = _leaderboards[section].OrderByDescending(s => s.score).ToList();
                    SaveData();
                }
            }
            else
            {
                _leaderboards[section].Add(new LeaderboardValue(username, score));
                _leaderboards[section] = _leaderboards[section].OrderByDescending(s => s.score).ToList();
                RequestServer("set", section, SystemInfo.deviceUniqueIdentifier, score.ToString());
                SaveData();
            }
        }
        else
        {
            List<LeaderboardValue> l = new List<LeaderboardValue>();
            l.Add(new LeaderboardValue(username, score));
            _leaderboards.Add(section, l);
            RequestServer("set", section, SystemInfo.deviceUniqueIdentifier, score.ToString());
            // Forces a download so that, once the reply arrives, the new section holds the whole
            // server list and not just this one score.
            GetLeaderboard(section, true);
            SaveData();
        }
    }


    /// <summary>
    /// Returns the cached list at once. A download started here finishes later and replaces the
    /// list through HandleServerResponce, so the first call for an uncached section returns null. A
    /// download is forced the first time a section is asked for in a session, and none is started
    /// while the device reports no network.
    /// </summary>
    public List<LeaderboardValue> GetLeaderboard(string section, bool isForceDownload = false)
    {
        if (!_sectionsUpdatedOnSessions.Contains(section))
        {
            isForceDownload = true;
        }

        //If we dont have internet - return what we have
        if (Application.internetReachability == NetworkReachability.NotReachable && isForceDownload)
        {
            isForceDownload = false;
        }

        if(isForceDownload && _sectionsUpdatedOnSessions.Contains(section))
        {
            // Clearing the mark means a later call downloads again if this request fails.
            _sectionsUpdatedOnSessions.Remove(section);
        }

        if (_leaderboards.ContainsKey(section) && !isForceDownload)
        {
            return _leaderboards[section];
        }
        else
        {
            RequestServer("get", section);
        }

        if (_leaderboards.ContainsKey(section))
        {
            return _leaderboards[section];
        }
        return null;
    }

    /// <summary>
    /// Replaces the whole in-memory dictionary with the file's contents, or with an empty one when
    /// the file does not exist.
    /// </summary>
    public void LoadData()
    {
        if (File.Exists(_path_file_leaderboards))
        {
            _leaderboards = JsonConvert.DeserializeObject<Dictionary<string, List<LeaderboardValue>>>(File.ReadAllText(_path_file_leaderboards));
        }
        else
        {
            _leaderboards = new Dictionary<string, List<LeaderboardValue>>();
        }
    }

    public void SaveData()
    {
        // Writes every section to the file, replacing its previous contents.
        File.WriteAllText(_path_file_leaderboards, JsonConvert.SerializeObject(_leaderboards));
    }

    public void LogAllLeaderboards()
    {
        Debug.Log("= = = CURRENT LEADERBOARDS: = = = ");
        for (int i = 0; i < _leaderboards.Count; i++)
        {
            List<LeaderboardValue> L = _leaderboards[_leaderboards.Keys.ElementAt<string>(i)];
            Debug.Log("=======>" + _leaderboards.Keys.ElementAt<string>(i) + " <============");
            for (int j = 0; j < L.Count; j++)
            {
                Debug.Log(" = " + L[j].user + "  " + L[j].score);
            }
        }
    }

    #endregion
    /// <summary>
    /// Builds the plain query and leaves out deviceId, score and q when they are empty, then sends
    /// it encrypted as the request parameter. The game name is the product name in lower case with
    /// spaces turned into underscores, e.g. "Dino Run" becomes "dino_run".
    /// </summary>
    void RequestServer(string action, string section = "", string deviceId = "", string score = "", string quantity = "")
    {
        string str = "action=" + action + "&game=" + Application.productName.ToLower().Replace(' ', '_') + "&section=" + section + (string.IsNullOrEmpty(deviceId) ? string.Empty : "&deviceId=" + deviceId) + (string.IsNullOrEmpty(score) ? string.Empty : "&score=" + score) + (string.IsNullOrEmpty(quantity) ? string.Empty : "&q=" + quantity);
        str = URI_SERVICE + "?request=" + crypto.EncryptString(str, PASSW);
        WWW www = new WWW(str);
        StartCoroutine(WaitForWWW(www, section, action));
    }

    /// <summary>
    /// Sends again a name that was saved but never confirmed; SetUsername does not skip it, because
    /// _username is still null when Start calls this. Otherwise asks the server which name belongs
    /// to this device.
    /// </summary>
    void GetUsernameServer()
    {
        if (PlayerPrefs.HasKey("NameNotSubmited") && PlayerPrefs.HasKey("Name"))
        {
            SetUsername(PlayerPrefs.GetString("Name"));
        }
        else
        {
            string REQUEST_URI = "action=getname&deviceId=" + SystemInfo.deviceUniqueIdentifier;
            REQUEST_URI = URI_SERVICE + "?request=" + crypto.EncryptString(REQUEST_URI, PASSW);
            Debug.Log(REQUEST_URI);
            WWW www = new WWW(REQUEST_URI);
            StartCoroutine(WaitForWWW(www, "getname"));
        }
    }

    /// <summary>
    /// Sends the name, saves it with a pending flag and shows it with " [offline]" at once. The
    /// name reply handler removes the flag and the suffix when the server answers.
    /// </summary>
    void SetUsername(string name)
    {
        if (name == _username)
        {
            return;
        }

        string REQUEST_URI = "action=setname&deviceId=" + SystemInfo.deviceUniqueIdentifier + "&user=" + name;
        REQUEST_URI = URI_SERVICE + "?request=" + crypto.EncryptString(REQUEST_URI, PASSW);
        Debug.Log(REQUEST_URI);
        WWW www = new WWW(REQUEST_URI);

        PlayerPrefs.SetString("Name", name);
        PlayerPrefs.SetInt("NameNotSubmited", 1);

        _username = name + " [offline]";

        if (onNameUpdated != null)
            onNameUpdated(name + " [offline]");

        StartCoroutine(WaitForWWW(www, "setname"));
    }

    /// <summary>
    /// Finishes getname and setname requests. A reply that decrypts without the word "error" is
    /// taken as the device's name: it is stored and the pending flag is removed. A failure is only
    /// reported and never retried, so the pending flag stays for the next GetUsernameServer.
    /// </summary>
    IEnumerator WaitForWWW(WWW www, string taskname, int tryCount = 0)
    {
        if (_waitingList.Contains(taskname))//Do not start 100% identical operations
        { }
        else
        {

            _waitingList.Add(taskname);


            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                //Server is not responding by some reason
                Debug.Log("(Leaderboards) Error: " + www.error);
                if (onError != null)
                {
                    onError("Error: " + www.error);
                }
            }
            else
            {
                //Server responsed but may be with error
                string data = www.text.Trim();
                string json = crypto.DecryptString(data, PASSW);
                if (json.ToLower().Contains("error"))//Server replied an error (it may be just text "error" because decrypt failed)
                {
                    Debug.Log("(Leaderboards) ERROR: Server error: " + json);
                    if (onError != null)
                    {
                        onError("Error: " + json);
                    }
                }
                else
                {
                    if (PlayerPrefs.HasKey("NameNotSubmited"))
                    {
                        PlayerPrefs.DeleteKey("NameNotSubmited");
                    }
                    _username = json;
                    PlayerPrefs.SetString("Name", json);
                    if (onNameUpdated != null)
                        onNameUpdated(_username);
                }
            }

            _waitingList.Remove(taskname);
        }
    }

    /// <summary>
    /// Finishes score requests. A transport error is retried with the same URL after one second.
    /// tryCount runs from 0 to 5, so there are up to five retries, six tries in all, before onError
    /// fires. Every failed set also stores its URL as the pending upload.
    /// </summary>
    IEnumerator WaitForWWW(WWW www, string section, string action, int tryCount = 0)
    {
        if (_waitingList.Contains(action + section))//Do not start 100% identical operations
        { }
        else
        {
            _waitingList.Add(action + section);

            yield return www;

            // Removing the key before any retry keeps the retry coroutine from being dropped by
            // the duplicate check.
            _waitingList.Remove(action + section);

            if (www.error != null)
            {
                //Server is not responding by some reason
                if (tryCount < 5)
                {
                    Debug.Log("(Leaderboards) ERROR: " + www.error + ". Trying again...");
                    yield return new WaitForSeconds(1);
                    StartCoroutine(WaitForWWW(new WWW(www.url), section, action, ++tryCount));
                    if (action == "set")
                    {
                        SetUnsubmitted(section + "%" + www.url);
                    }
                }
                else
                {
                    Debug.Log("(Leaderboards) ERROR: " + www.error);
                    if (onError != null)
                    {
                        onError("Error: " + www.error);
                    }
                    if (action == "set")
                    {
                        SetUnsubmitted(section + "%" + www.url);
                    }
                }
            }
            else
            {
                //Server responsed but may be with error
                string data = System.Text.Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3).Trim();
                // The reply's first three bytes are dropped before it is decrypted. Any result
                // containing "error", in any letter case, counts as a failure.
                string json = crypto.DecryptString(data, PASSW);
                if (json.ToLower().Contains("error"))//Server replied an error (it may be just text "error" because decrypt failed)
                {
                    Debug.Log("(Leaderboards) ERROR: Server error: " + json);
                    if (onError != null)
                    {
                        onError("Error: " + json);
                    }
                }
                else
                {
                    // Only get replies carry data. A good set reply clears the stored pending
                    // upload only when that upload has the same section and URL.
                    if (action == "get")
                    {
                        // Cuts off everything before the first '[', leaving the JSON array.
                        int startIndex = json.IndexOf("[");
                        json = json.Substring(startIndex);
                        HandleServerResponce(json, action, section);
                    }
                    else if (action == "set" && PlayerPrefs.HasKey("unsubmitted") && GetUnsubmitted() == section + "%" + www.url)
                    {
                        // A retry got through: the copy kept for the next session is not needed.
                        PlayerPrefs.DeleteKey("unsubmitted");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up a user's score in the cached list, for the current username by default. It may
    /// start a download, and returns 0 when the section or the user is not cached.
    /// </summary>
    public int GetScore(string section, string name = "")
    {
        if (string.IsNullOrEmpty(name))
        {
            name = username;
        }

        List<LeaderboardValue> lb = GetLeaderboard(section);
        if (lb == null)
        {
            return 0;
        }

        List<LeaderboardValue> playerValue = lb.Where(n => n.user == name).ToList();
        if (playerValue.Count > 0)
        {
            return playerValue[0].score;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A get reply replaces the section's list as a whole, marks the section as fresh for this
    /// session, notifies listeners and saves the file.
    /// </summary>
    void HandleServerResponce(string json, string action, string section)
    {
        switch (action)
        {
            case "get":
                List<LeaderboardValue> l = JsonConvert.DeserializeObject<List<LeaderboardValue>>(json);

                if (_leaderboards.ContainsKey(section))
                {
                    _leaderboards[section] = l;
                }
                else
                {
                    _leaderboards.Add(section, l);
                }

                _sectionsUpdatedOnSessions.Add(section);

                if (onLeaderboardUpdated != null)
                {
                    onLeaderboardUpdated(section);
                }

                SaveData();

                break;
            case "set":
                /* GOOD RESPONCE = make nothing */
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// Keeps the pending upload encrypted with the same key as the server traffic. Only one is
    /// kept, so a newer failure overwrites an older one.
    /// </summary>
    void SetUnsubmitted(string str)
    {
        PlayerPrefs.SetString("unsubmitted", crypto.EncryptString(str, PASSW));
    }
    string GetUnsubmitted()
    {
        return crypto.DecryptString(PlayerPrefs.GetString("unsubmitted"), PASSW);
    }

}
