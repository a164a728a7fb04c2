/*
 * Keeps one persistent manager that runs login. It looks up the player's number from a lookup
 * endpoint, checks connectivity and moves an auth state, and every change of that state is pushed
 * straight to the UI controller. The web requests run as coroutines that hand their results back
 * through callbacks, so InitLoginScene, Authenticate and Registration act only inside those
 * callbacks. A server time is set from milliseconds and a thread-pool timer moves it forward each
 * second under a lock. Static helpers turn epoch seconds into countdown and date strings, and the
 * Firebase messaging handlers store the push token and log incoming messages.
 */
using System.Collections;
using System.Collections.Generic; //For Key Value Par
using System.Text.RegularExpressions; // for remove white spaces from string
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using System.Timers;

using Firebase;
using Firebase.Messaging;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Moves serverDateTime forward once a second. It is created again by each SetServerTime and
    /// stopped on pause or disable.
    /// </summary>
    private Timer masterTimer;

    public static GameManager instance;
    public DateTime serverDateTime;
    /// <summary>
    /// Guards serverDateTime, because the timer's Elapsed handler runs on a thread-pool thread
    /// while Unity code reads the value on the main thread.
    /// </summary>
    private readonly object serverTimeLock = new object();

    public UIController uiControl;
    public GameObject Gamespark;
    public cgChessBoardScript chessScript;

    public bool ConnectedToInternet, GSInternet;
    public bool PrevLogin;
    public bool isAuthenticated;
    public bool showCertificate;

    public AuthState authState;

    /// <summary>
    /// Static, so any code can read them without going through the instance. An empty value means
    /// the number or token is not known yet.
    /// </summary>
    public static string MSISDN = string.Empty, PUSH_ID = string.Empty;

    public bool SecurityEnabled, IsIOS;
    [SerializeField] private bool iOS_live;
    
    

    /// <summary>
    /// The Unix epoch in UTC, used as the base for every conversion to and from seconds in this
    /// class.
    /// </summary>
    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private string topic = "VelrolorChessMaster";
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    private int countOTP = 5;

    #region UnityFunctions
    /// <summary>
    /// Pausing stops the clock timer, so server time stays frozen until SetServerTime runs again.
    /// On resume, an authenticated player gets fresh data and the authenticated UI. Otherwise the
    /// login scene goes back to start, and the tournament scene falls back to the login scene.
    /// </summary>
    void OnApplicationPause(bool isGamePause)
    {
        if (isGamePause)
        {
            if (masterTimer != null)
            {
                masterTimer.Stop();
                masterTimer.Dispose();
            }
            Debug.Log("Paused");
        }
        else
        {
            if (isAuthenticated)
            {
                GameSparkManager.instance.GetLatestData(); //Get Latest User Data

                ChangeState(AuthState.authenticated);

                Debug.Log("Focused");
            }
            else
            {
                if (uiControl)
                {
                    if(uiControl.IsCurrentScene("LoginScene"))
                    {
                        ChangeState(AuthState.start);
                    }
                    else if(uiControl.IsCurrentScene("Tournament"))
                        uiControl.LoadScene("LoginScene");
                }                    

                Debug.Log("Not Authenticated");
            }
        }
    }

    void Awake()
    {
        // The first instance is kept across scene loads. Any later copy destroys itself and
        // returns, so Start and Update never run twice.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    // Use this for initialization
    void Start()
    {
        LeaderBoards.PopulateDistUnderDiv();

        // The number is looked up at start only in live mode. With security off, the lookup result
        // is ignored and the fixed value below is stored instead.
        if (get_liveState())
        {
            CheckMSISDN((msisdn, error) =>
            {
                if (SecurityEnabled)
                {
                    if (!string.IsNullOrEmpty(msisdn))
                    {
                        if (numberValidation(msisdn))
                        {
                            MSISDN = msisdn;
                        }
                        else
                        {
                            uiControl.SetMessage("Warning", "Mobile number not valid. Please try again using Velrolor/Taltanex number.");
                            ChangeState(AuthState.start);
                        }
                    }
                    else if (!string.IsNullOrEmpty(error))
                    {
                        uiControl.SetMessage("Warning", error);
                        ChangeState(AuthState.start);
                    }
                }
                else
                {
                    
                    msisdn = "01801";
                    MSISDN = msisdn;
                }
            });
        }

        // Restores the token saved by OnTokenReceived, so PUSH_ID is known before Firebase
        // delivers a new one.
        if (UnityEngine.PlayerPrefs.HasKey("PUSH_ID"))
        {
            PUSH_ID = UnityEngine.PlayerPrefs.GetString("PUSH_ID");
        }

        // The continuation runs off the main thread. Messaging handlers are hooked only when the
        // dependencies report Available.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError(
                  "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (uiControl.IsCurrentScene("LoginScene"))
            {
                // The exit prompt appears only in states where no request is pending, so loading,
                // otp and nationalTourney ignore the back key.
                if (authState == AuthState.start ||
                authState == AuthState.authenticated ||
                authState == AuthState.newReg ||
                authState == AuthState.existing)
                {
                    uiControl.SetMessage("Warning", "\nDo you want to exit the game?\n", 0);
                }
            }
        }
    }
    #endregion

    #region LiveState

    public void set_iOS_liveState()
    {
        // When no value is stored yet, the flag defaults to false and 0 is saved, so later calls
        // find the key.
        if (SecurityManager.HasKeyValue("IOS_LIVE"))
        {
            iOS_live = SecurityManager.RetrieveInt("IOS_LIVE") == 1;
        }
        else
        {
            iOS_live = false;
            SecurityManager.SaveInt("IOS_LIVE", 0);
        }
    }

    /// <summary>
    /// True on every non-iOS platform. On iOS it is true only when the stored live flag is set.
    /// </summary>
    public bool get_liveState()
    {
        return iOS_live || !IsIOS;
    }

    public bool get_iOS_liveState()
    {
        return iOS_live;
    }

    #endregion

    #region VALIDATIONS

    /// <summary>
    /// Accepts only 13-character numbers that start with one of two five-character prefixes, and
    /// only in live mode. The length check runs first, so Substring never sees a string shorter
    /// than five. For example, a 12-character number returns false straight away.
    /// </summary>
    private bool numberValidation(string msisdn)
    {
        if(get_liveState())
        {
            if (msisdn.Length == 13)
            {
                if (msisdn.Substring(0, 5) == "88018" || msisdn.Substring(0, 5) == "88016")
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    public void StartMultiGame()
    {
        chessScript.StartMulti();
    }

    #region AUTH STATE

    /// <summary>
    /// Every change of state refreshes the UI at once through CheckAuthState.
    /// </summary>
    public void ChangeState(AuthState auth)
    {
        authState = auth;
        CheckAuthState();
    }

    /// <summary>
    /// Maps the current state to a single UI call. The start state also clears isAuthenticated, so
    /// a later resume or login goes through authentication again.
    /// </summary>
    public void CheckAuthState()
    {
        if (authState == AuthState.newReg)
        {
            uiControl.AuthStateNewReg();
        }
        else if (authState == AuthState.authenticated)
        {
            uiControl.AuthStateAuthorised();
        }
        else if (authState == AuthState.otp)
        {
            uiControl.AuthStateOTP();
        }
        else if (authState == AuthState.loading)
        {
            uiControl.AuthStateLoading();
        }
        else if (authState == AuthState.existing)
        {
            uiControl.AuthStateExisting();
        }
        else if (authState == AuthState.nationalTourney)
        {
            uiControl.NatTourStateAuthorised();

            // In the login scene, the name labels move apart only when an opponent name is
            // present. Otherwise they gather at the centre.
            if(uiControl.IsCurrentScene("LoginScene"))
            {
                if(string.IsNullOrEmpty(ChallengeInfo.ENEMYPLAYER.NAME))
                {
                    uiControl.refference.HidePlayerNameAnim();
                }
                else
                {
                    uiControl.refference.showPlayerNameAnim();
                }
            }
        }
        else if (authState == AuthState.start) //when the game first loaded
        {
            uiControl.AuthStateStart();
            isAuthenticated = false;
        }
    }

    #endregion

    #region

    /// <summary>
    /// Shows loading, then in live mode starts the number lookup if no number is known yet. Right
    /// after, it starts the connectivity check. Both coroutines begin in the same frame and neither
    /// waits for the other. The connectivity callback decides the final state: a stored player ID
    /// that matches the number authenticates, a mismatch returns to start, and no stored ID or a
    /// non-secure mode goes to existing.
    /// </summary>
    public void InitLoginScene()
    {
        Gamespark.SetActive(true);
        ChangeState(AuthState.loading);

        if(get_liveState())
        {
            if (string.IsNullOrEmpty(MSISDN))
            {
                CheckMSISDN((msisdn, error) =>
                {
                    if (SecurityEnabled)
                    {
                        if (!string.IsNullOrEmpty(msisdn))
                        {
                            if (numberValidation(msisdn))
                            {
                                MSISDN = msisdn;
                            }
                            else
                            {
                                uiControl.SetMessage("Warning", "Mobile number not valid. Please try again using Velrolor/Taltanex number.");
                                ChangeState(AuthState.start);
                            }
                        }
                        else if (!string.IsNullOrEmpty(error))
                        {
                            uiControl.SetMessage("Warning", error);
                            ChangeState(AuthState.start);
                        }
                    }
                });
            }
            else
            {
                ChangeState(AuthState.existing);
            }
        }
        

        CheckInternetConnection((hasInternet) =>
        {
            if (!hasInternet)
            {
                uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data");
                ChangeState(AuthState.start);
            }
            else
            {
                // In secure live mode, an empty MSISDN at this point means no valid number has
                // been stored by either lookup, so login cannot go on.
                if (string.IsNullOrEmpty(MSISDN) && get_liveState() && SecurityEnabled)
                {
                    uiControl.SetMessage("Warning", "Sorry, we could not find your number. Please try again.");
                    ChangeState(AuthState.start);
                }
                else
                {
                    if (!isAuthenticated)
                    {
                        if (SecurityEnabled)
                        {
                            if(get_liveState())
                            {
                                // Authenticate and Registration store both the key and the value
                                // through SecurityManager.Encrypt. The key is encrypted the same
                                // way here to find the entry, and the value is decrypted to
                                // compare it with the looked-up number.
                                if (UnityEngine.PlayerPrefs.HasKey(SecurityManager.Encrypt("PlayerID")))
                                {
                                    ChangeState(AuthState.loading);
                                    string tmpText = UnityEngine.PlayerPrefs.GetString(SecurityManager.Encrypt("PlayerID"));
                                    if (SecurityManager.Decrypt(tmpText) == MSISDN)
                                    {
                                        uiControl.existingUserID.text = SecurityManager.Decrypt(tmpText);
                                        GameSparkManager.instance.Authenticate(SecurityManager.Decrypt(tmpText));
                                    }
                                    else //No Same Device
                                    {
                                        uiControl.SetMessage("Warning", "Your number doesn't match with the device registered. Please check tournament rules.");
                                        ChangeState(AuthState.start);
                                    }
                                }
                                else //New Device
                                {
                                    ChangeState(AuthState.existing);
                                    uiControl.newUserID.text = MSISDN;
                                    uiControl.existingUserID.text = MSISDN;
                                }
                            }
                            else
                            {
                                ChangeState(AuthState.existing);
                            }
                        }
                        else //Already Exists in Local
                        {
                            ChangeState(AuthState.existing);
                        }
                    }
                    else
                    {
                        ChangeState(AuthState.authenticated);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Stores the ID before authenticating, so the next InitLoginScene on this device can compare
    /// it with the looked-up number. Nothing is stored when the connectivity check fails.
    /// </summary>
    public void Authenticate(string userID)
    {
        CheckInternetConnection((hasInternet) =>
        {
            if (!hasInternet)
            {
                uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data");
                ChangeState(AuthState.start);
            }
            else
            {
                UnityEngine.PlayerPrefs.SetString(SecurityManager.Encrypt("PlayerID"), SecurityManager.Encrypt(userID));
                ChangeState(AuthState.loading);
                GameSparkManager.instance.Authenticate(userID);
            }
        });
    }

    /// <summary>
    /// Same flow as the single-argument overload. Only the ID is stored; the password is passed
    /// straight on.
    /// </summary>
    public void Authenticate(string userID, string pass)
    {
        CheckInternetConnection((hasInternet) =>
        {
            if (!hasInternet)
            {
                uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data");
                ChangeState(AuthState.start);
            }
            else
            {
                UnityEngine.PlayerPrefs.SetString(SecurityManager.Encrypt("PlayerID"), SecurityManager.Encrypt(userID));
                ChangeState(AuthState.loading);
                GameSparkManager.instance.Authenticate(userID, pass);
            }
        });
    }

    /// <summary>
    /// The ID is stored the same way as in Authenticate. Note that the arguments are passed on in a
    /// different order: display name, ID, division.
    /// </summary>
    public void Registration(string userID, string division, string displayName)
    {
        CheckInternetConnection((hasInternet) =>
        {
            if (!hasInternet)
            {
                uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data");
                ChangeState(AuthState.start);
            }
            else
            {
                UnityEngine.PlayerPrefs.SetString(SecurityManager.Encrypt("PlayerID"), SecurityManager.Encrypt(userID));
                ChangeState(AuthState.loading);

                GameSparkManager.instance.Registration(displayName, userID, division);
            }
        });
    }
    #endregion

    public void CheckInternetConnection(Action<bool> netCallback)
    {
        StartCoroutine(CheckInternetConnectivity(netCallback));
    }

    /// <summary>
    /// In secure live mode, a connection counts only if the lookup endpoint answers and its reply
    /// contains a number; that path also updates the login fields and, for a valid number, MSISDN.
    /// In every other mode, any successful request to a public site counts. Either way, the
    /// callback runs exactly once with the updated ConnectedToInternet.
    /// </summary>
    IEnumerator CheckInternetConnectivity(Action<bool> callback)
    {
        yield return new WaitForEndOfFrame();

        string msisdn = string.Empty;

        if (SecurityEnabled && get_liveState()) //we will try to check if the number is registered in robituurna list
        {
            using (WWW www = new WWW("in.billing-lookup.example/listparams"))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    msisdn = GetMSISDN(www.text);
                    if (msisdn == string.Empty)
                    {
                        if (ConnectedToInternet)
                        {
                            ConnectedToInternet = false;
                        }
                    }
                    else
                    {
                        if (!ConnectedToInternet)
                        {
                            ConnectedToInternet = true;
                        }

                        // An invalid number still marks the connection as up and fills the login
                        // fields, but MSISDN keeps its previous value.
                        if (numberValidation(msisdn))
                        {
                            MSISDN = msisdn;
                        }

                        if (uiControl.IsCurrentScene("LoginScene"))
                        {
                            uiControl.newUserID.text = msisdn;
                            uiControl.existingUserID.text = msisdn;
                        }
                    }
                }
                else
                {
                    if (ConnectedToInternet)
                    {
                        ConnectedToInternet = false;
                    }
                }

                callback(ConnectedToInternet);
            }
        }
        else
        {
            using (WWW www = new WWW("http://google.com"))
            {
                yield return www;

                if (www.error != null)
                {
                    if (ConnectedToInternet)
                    {
                        ConnectedToInternet = false;
                    }
                }
                else
                {
                    if (!ConnectedToInternet)
                    {
                        ConnectedToInternet = true;
                    }
                }

                callback(ConnectedToInternet);
            }
        }
    }

    #region SERVERTIME
    public static long GetCurEpochTime()
    {
        // Removes the six hours that SetServerTime adds. For example, serverTime 1000000 ms gives
        // serverDateTime of epoch plus 1000 s plus 6 h, so this returns 1000 plus any seconds
        // ticked since.
        return (long)(instance.GetCurTime().AddHours(-6).Subtract(epoch)).TotalSeconds;
    }

    /// <summary>
    /// For example, secs 90061 gives 1 day, leaving 3661. That gives "01:" for hours, leaving 61,
    /// which gives "01:" for minutes and "01" for seconds. With showHour the result is "1 day
    /// 01:01:01", otherwise "01:01", since that form drops days and hours.
    /// </summary>
    public static string GetCountdownFromSeconds(long secs, bool showHour = false)
    {
        string GetDayCount = "", // d formate
            GetHoursCount = "",     // hh formate
            GetMinCount = "",       // mm formate
            GetReadableSec = "";    //ss format

        GetDayCount = secs / 86400 > 0 ? (secs / 86400).ToString() + " day " : "";
        // The second pass replaces the singular label once there are two or more days.
        GetDayCount = secs / 86400 > 1 ? (secs / 86400).ToString() + " days " : GetDayCount;

        secs = secs % 86400;

        GetHoursCount = (secs / 3600 > 9 ? (secs / 3600).ToString() : "0" + (secs / 3600).ToString()) + ":";

        secs = secs % 3600;

        GetMinCount = (secs / 60 > 9 ? (secs / 60).ToString() : "0" + (secs / 60).ToString()) + ":";

        secs = secs % 60;

        GetReadableSec = secs > 9 ? secs.ToString() : "0" + secs.ToString();

        if (showHour)
        {
            return GetDayCount + GetHoursCount + GetMinCount + GetReadableSec; //Hour
        }

        return GetMinCount + GetReadableSec; //Minutes
    }

    public static string GetLocalDateTimeFromLong(long secs) {
        // Applies the same six-hour shift used for server time, formatted with the current
        // culture's long date and long time patterns.
        return epoch.AddSeconds(secs).AddHours(6).ToLongDateString() + " " + epoch.AddSeconds(secs).AddHours(6).ToLongTimeString();
    }

    public static long GetEpochSeconds(DateTime theTime)
    {
        // The DateTime's Kind is not checked. The value is measured against the epoch as it
        // stands.
        return (long)(theTime - epoch).TotalSeconds;
    }

    #endregion

    #region CHESS POINT

    public static void SetChesspoint(int whiteVal, int blackVal)
    {
        // Each side's value is 100 minus the opposing colour's value, floored at 0. For example,
        // when playing white with blackVal 30 and whiteVal 120, MYPlayer gets 70 and ENEMYPLAYER
        // gets 0.
        if(GameSparkManager.instance.isWhite)
        {
            ChallengeInfo.MYPlayer.CP = 100 - blackVal <= 0 ? 0 : 100 - blackVal;
            ChallengeInfo.ENEMYPLAYER.CP = 100 - whiteVal <= 0 ? 0 : 100 - whiteVal;
        }
        else
        {
            ChallengeInfo.MYPlayer.CP = 100 - whiteVal <= 0 ? 0 : 100 - whiteVal;
            ChallengeInfo.ENEMYPLAYER.CP = 100 - blackVal <= 0 ? 0 : 100 - blackVal;
        }
    }

    #endregion

    public void BackToMainMenu()
    {
        uiControl.LoadScene("LoginScene");
    }

    #region Robituurna_Check
    public void CheckMSISDN(Action<string, string> theCallback)
    {
        StartCoroutine(CoGetMSISDN(theCallback));
    }

    /// <summary>
    /// Calls back exactly once: with a number and an empty error, or with an empty number and a
    /// message. Unlike the connectivity check, it stores nothing itself.
    /// </summary>
    IEnumerator CoGetMSISDN(Action<string, string> theCallback)
    {
        string msisdn = string.Empty;
        using (WWW www = new WWW("in.billing-lookup.example/listparams"))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                msisdn = GetMSISDN(www.text);
                if (msisdn == string.Empty)
                {
                    theCallback("", "Please ensure you are using Velrolor/Taltanex mobile data");
                }
                else
                {
                    theCallback(msisdn, "");
                }
            }
            else //Can't Connect to VelrolorTuurna Server, could be an error
            {
                theCallback("", "Can't connect to the server. Please check your mobile data connection");
            }
        }
    }

    private string GetMSISDN(string txt)
    {
        // Splits the reply into lines, then each line on ':' or '>>'. It returns the fourth piece
        // of the first line whose second piece is msisdn, ignoring case. For example,
        // "a:msisdn:b:123" splits into a, msisdn, b, 123 and returns 123. The result is empty when
        // no line matches.
        string[] array = Regex.Split(txt.Trim(), "\n");

        string[] delimiterChars = { ":", ">>" };

        string msisdn = string.Empty;

        for (int i = 0; i < array.Length; i++)
        {
            string[] words = array[i].Trim().Split(delimiterChars, StringSplitOptions.None);

            if (words.Length > 3 && words[1].Trim().ToLower() == "msisdn")
            {
                msisdn = words[3].Trim();

                return msisdn;
            }
        }
        return string.Empty;
    }
    #endregion

    #region SERVER TIME

    public long getDateTime(long serverTime)
    {
        // Integer division drops the milliseconds, so 1500 returns 1 and 999 returns 0.
        return GetEpochSeconds(epoch.AddSeconds(serverTime / 1000));
    }

    public void SetServerTime(long serverTime)
    {
        // Milliseconds become whole seconds, shifted by six hours. The value is stored under the
        // lock, then the ticker restarts so the time keeps moving forward from this point.
        DateTime localDate = epoch.AddSeconds(serverTime / 1000).AddHours(6);
        lock (serverTimeLock)
        {
            serverDateTime = localDate;
        }
        startTimerThread();
    }

    private void startTimerThread()
    {
        // The previous timer is unhooked and stopped first, so two timers never move the clock
        // forward at the same time.
        if (masterTimer != null)
        {
            masterTimer.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
            masterTimer.Stop();
        }

        masterTimer = new System.Timers.Timer(1000);
        // Hook up the Elapsed event for the timer. 
        masterTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
        masterTimer.AutoReset = true;
        masterTimer.Enabled = true;
    }

    private void OnTimedEvent(object source, ElapsedEventArgs e)
    {
        // Runs on a thread-pool thread. Each tick adds exactly one second, so the clock is only as
        // accurate as the timer's intervals.
        lock (serverTimeLock)
        {
            serverDateTime = serverDateTime.AddSeconds(1);
        }
    }

    public DateTime GetCurTime()
    {
        lock (serverTimeLock)
        {
            return serverDateTime;
        }
    }
    #endregion

    public void OnDisable()
    {    
        // Stops the clock here as well as on pause, so the time stays frozen until SetServerTime
        // is called again.
        if (masterTimer != null)
        {
            masterTimer.Stop();
            masterTimer.Dispose();
        }
    }


    #region Firebase

    void InitializeFirebase()
    {
        // Runs only once the dependency check reports Available. OnDestroy removes these same
        // handlers.
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;

        Debug.Log("Firebase Messaging Initialized");
    }

    public void OnDestroy()
    {
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
    }


    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        // Saved under PUSH_ID, so Start can restore the token on the next launch.
        PlayerPrefs.SetString("PUSH_ID", token.Token);
        PUSH_ID = token.Token;
        Debug.Log("Received Registration Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        // Only logs the message's sender, notification, link and data. Nothing else in this class
        // reacts to it.
        Debug.Log("Received a new message from: " + e.Message.From);
        var notification = e.Message.Notification;
        if (notification != null)
        {
            Debug.Log("title: " + notification.Title);
            Debug.Log("body: " + notification.Body);
        }

        if (e.Message.From.Length > 0)
            Debug.Log("from: " + e.Message.From);
        if (e.Message.Link != null)
        {
            Debug.Log("link: " + e.Message.Link.ToString());
        }
        if (e.Message.Data.Count > 0)
        {
            Debug.Log("data:");
            foreach (KeyValuePair<string, string> iter in e.Message.Data)
            {
                Debug.Log("  " + iter.Key + ": " + iter.Value);
            }
        }
    }
    #endregion
    /// <summary>
    /// start is 0 and the rest follow in order. CheckAuthState handles every value.
    /// </summary>
    public enum AuthState
    {
        start = 0,
        newReg,
        existing,
        otp,
        authenticated,

        loading,
        nationalTourney,
    }
}
