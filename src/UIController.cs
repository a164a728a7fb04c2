/*
 * Drives the panels, labels and buttons of the LoginScene, Practice and Tournament scenes from the
 * static ChallengeInfo and TourneyInfo state and the GameManager and GameSparkManager singletons.
 * Start registers the instance as GameManager.instance.uiControl, which is how this code reaches
 * itself from callbacks, and then sets up whichever scene is active. FixedUpdate reads the shared
 * static state again on every physics step and rewrites the countdowns, button availability and
 * info messages, so the screen follows state changes without events. The AuthState methods each
 * show one login panel and hide the others they list. The leaderboard, dead-piece, message-box and
 * certificate methods reach their Text objects by fixed child indices, so the scene hierarchy
 * order must match those indices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using System.Collections;
using EasyMobile;
using GameSparks.RT;

/// <summary>
/// Attached to a scene object in each scene. Several fields are left unassigned in scenes that lack
/// them, so methods shared between scenes check some references before using them.
/// </summary>
public class UIController : MonoBehaviour
{
    #region CONTROLLER VARIABLES
    /// <summary>
    /// Panel roots assigned in the scene. MatchCountDownPanel and WDeadPcsPanel are tested for null
    /// before use because their methods may run in a layout that lacks them.
    /// </summary>
    public GameObject RegPanel, ExistingPanel, OTPPanel, StartPanel, MainPanel, LoadingPanel, NatTourPanel, MatchCountDownPanel, LeaderboardPanel, rulesPanel, ConPrblmPanel, CertificatePanel, WDeadPcsPanel, BDeadPcsPanel, MessagePanel;
    /// <summary>
    /// Child 0 holds the countdown Text and child 1 holds the message Text. Start caches both only
    /// in LoginScene, so the main-panel methods depend on that setup.
    /// </summary>
    public GameObject MainPanelInfo;
    public GameObject LBPlayerList;

    public InputField newUserID, existingUserID, displayName, OTPCode, passInputField;
    /// <summary>
    /// distDDBoxText is the visible label of the district dropdown. FixedUpdate recolours it by
    /// comparing its text with the placeholder string.
    /// </summary>
    public Text nameText, districtText, matchInfoText, matchCountText, p1NameText, p2NameText, matchCountDownTxt, FinishText, TurnText, distDDBoxText;
    public Text cpTextp1, cpTextp2;
    public Text pointTextp1, pointTextp2;
    public Text p1TimerTxt, p2TimerTxt, p1LvlText;
    public Text matchEndTimerTxt;
    public Text logoTitleTxt;
    public Text p1CrtfktName, p1CrtfktMsg, p1CrtfktDisDiv;

    public Dropdown District;
    public Toggle Agree;
    public Image logoImage;
    public Image cfImage;
    public Sprite logoVelrolor, logoNC;

    public Button btnMainPanelPlayTourney, btnChalPlay;
    public Button btnAgree;
    public Button btnCertificate, btnShareCertificate, btnDownloadCertificate;

    public Sprite whiteTurnSprite, blackTurnSprite, myTurnSprite;

    /// <summary>
    /// Written by SetTurnTimerText. It becomes true when the local player may move and that side's
    /// turn deadline has passed, and false while time remains.
    /// </summary>
    public bool myTimeOut;

    public Anim refference;
    public Dropdown divDropdownLB, distDropdownLB;

    /// <summary>
    /// ShowCertificate reads index 0 for district, 1 for divisional and 2 for national, so the
    /// array needs at least three sprites.
    /// </summary>
    public Sprite[] cfSprites;
    /// <summary>
    /// Filled by SetLocalPlayerColors. SetLocalPlayerTurnUI shows the intended sprites only after
    /// that call has run.
    /// </summary>
    private Sprite localPlayerImg, opponentPlayerImg;
    /// <summary>
    /// Start caches these only in the Tournament scene, as the nearest Image on each text or its
    /// parents. SetLocalPlayerTurnUI runs only in that scene for this reason.
    /// </summary>
    private Image cpBGp1, cpBGp2, timeBGp1, timeBGp2;
    private Text mainPanelInfoCount;
    private Text mainPanelInfoText;
    private long unixTimestamp;
    /// <summary>
    /// Each holds a target epoch value minus GameManager.GetCurEpochTime(). A result of zero or
    /// below means the target has been reached.
    /// </summary>
    private long tourneyTime, matchStartCountdown, chalStartCountdown, matchEndCountdown, blackTurnCD, whiteTurnCD;
    private int count = 5;
    #endregion

    #region START
    /// <summary>
    /// Runs once per scene load. The scene name decides which setup runs, and the shared calls
    /// after the branches then run in every scene.
    /// </summary>
    void Start()
    {
        // Set first, so the internet-check callback and every later GameManager.instance.uiControl
        // call resolve to this instance of the scene.
        GameManager.instance.uiControl = this;

        // Only the login scene follows the system sleep setting. Practice and Tournament keep the
        // screen awake during play.
        if (SceneManager.GetActiveScene().name == "LoginScene") {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;

            mainPanelInfoCount = MainPanelInfo.transform.GetChild(0).GetComponent<Text>();
            mainPanelInfoText = MainPanelInfo.transform.GetChild(1).GetComponent<Text>();

            // When security is enabled and get_liveState reports true, both phone-number fields
            // are locked. Otherwise they can be typed in.
            if(GameManager.instance.SecurityEnabled && GameManager.instance.get_liveState())
            {
                newUserID.interactable = false;
                existingUserID.interactable = false;
            }
            else
            {
                newUserID.interactable = true;
                existingUserID.interactable = true;
            }

            // Taken case by case, the password field is visible only on iOS with security enabled
            // and the iOS live state off. Every other combination hides it. AuthStateExisting and
            // AuthenticateBtn use the same chain, so a change here must be repeated there.
            if (GameManager.instance.get_iOS_liveState() && GameManager.instance.IsIOS) {
                passInputField.gameObject.SetActive(false);
            }
            else if(GameManager.instance.SecurityEnabled && !GameManager.instance.IsIOS) 
            {
                passInputField.gameObject.SetActive(false);
            }
            else if(GameManager.instance.SecurityEnabled && GameManager.instance.IsIOS)
            {
                passInputField.gameObject.SetActive(true);
            }
            else
            {
                passInputField.gameObject.SetActive(false);
            }

            // Picks the first panel from the cached isAuthenticated flag, before the asynchronous
            // connection check below has answered.
            if(GameManager.instance.isAuthenticated)
            {
                GameManager.instance.ChangeState(GameManager.AuthState.authenticated);
            }
            else
            {
                GameManager.instance.ChangeState(GameManager.AuthState.start);
            }

            // If a previous login exists but GSInternet is false, the connection-problem panel
            // opens on top.
            if(GameManager.instance.PrevLogin && !GameManager.instance.GSInternet)
            {
                GameManager.instance.uiControl.ConPrblmPanel.SetActive(true);
            }

            // The callback may run after Start has returned. With no internet it warns an
            // authenticated user and then clears isAuthenticated. With internet it repeats the
            // panel choice made above.
            GameManager.instance.CheckInternetConnection((bool hasInternet) => {
                if(!hasInternet)
                {
                    if(GameManager.instance.isAuthenticated)
                    {
                        GameManager.instance.uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data.");
                    }
                    GameManager.instance.isAuthenticated = false;
                }
                else
                {
                    if(GameManager.instance.isAuthenticated)
                    {
                        GameManager.instance.ChangeState(GameManager.AuthState.authenticated);
                    }
                    else
                    {
                        GameManager.instance.ChangeState(GameManager.AuthState.start);
                    }
                }
            });
            
        } else if (SceneManager.GetActiveScene().name == "Practice") {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        } else if (SceneManager.GetActiveScene().name == "Tournament") {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            cpBGp1 = cpTextp1.transform.GetComponentInParent<Image>();
            cpBGp2 = cpTextp2.transform.GetComponentInParent<Image>();

            timeBGp1 = p1TimerTxt.transform.GetComponentInParent<Image>();
            timeBGp2 = p2TimerTxt.transform.GetComponentInParent<Image>();

            // A challenge already marked running starts at once. Otherwise the pre-match countdown
            // panel opens, and FixedUpdate keeps refreshing its text.
            if (GameSparkManager.instance.chalRunning) {
                StartMultiGame();
            } else {
                ShowMatchCountPanel();
            }
        }

        ChallengeInfo.DebugChallenge();
        SetPlayerNames();
        SetUIInfo();

        // The opponent-name animation is shown only when ChallengeInfo holds a non-empty enemy
        // name. COMPLETE and unknown states in SetUIInfo clear that name.
        if (SceneManager.GetActiveScene().name == "LoginScene") {
            //Show/hide enemy player name
            if (!string.IsNullOrEmpty(ChallengeInfo.ENEMYPLAYER.NAME)) {
                refference.showPlayerNameAnim();
            } else {
                refference.HidePlayerNameAnim();
            }
        }
        
    }
    #endregion

    #region UPDATE
    /// <summary>
    /// Polls the shared state on each fixed step instead of reacting to events. Every countdown is
    /// recomputed from the current epoch time, so no timer value carries over between steps.
    /// </summary>
    void FixedUpdate() {

        // In Tournament the start countdown is refreshed whatever the state. Only RUNNING also
        // sets chalRunning and drives the match-end and turn clocks.
        if (SceneManager.GetActiveScene().name == "Tournament") {
            SetCP();
            SetMatchCountDownText(ChallengeInfo.STARTDATE);
            if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.ISSUED) {
                SetMatchCountDownText(ChallengeInfo.STARTDATE);
            } else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.WAITING) {
                SetMatchCountDownText(ChallengeInfo.STARTDATE);
            } else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.COMPLETE) {
                SetMatchCountDownText(ChallengeInfo.STARTDATE);
            } else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.RUNNING) {
                GameSparkManager.instance.chalRunning = true;
                SetMatchCountDownText(ChallengeInfo.STARTDATE);
                SetMatchEndTimerCountDownText(ChallengeInfo.ENDDATE);
                // The turn times are divided by 1000 here because SetTurnTimerText compares them
                // with ChallengeInfo.ENDDATE and subtracts the current epoch time. After the
                // division they must be on that same scale.
                SetTurnTimerText(ChallengeInfo.TURNTIMEINFO.whiteTime/1000, ChallengeInfo.TURNTIMEINFO.blackTime/1000);
            }
        } else if (SceneManager.GetActiveScene().name == "LoginScene" && !ChallengeInfo.MYPlayer.NATCHAMP) {
            if (TourneyInfo.STATUS == TourneyInfo.TourneyStatus.LIVE) {
                // In a live tournament, the time to EXPDATE is shown only for a player who has
                // joined and is not out, and only while the challenge is ISSUED or WAITING.
                if (ChallengeInfo.MYPlayer.JOIN && !ChallengeInfo.MYPlayer.OUT) {
                    if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.ISSUED) {
                        SetMatchTimeText(ChallengeInfo.EXPDATE);
                    } else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.WAITING) {
                        SetMatchTimeText(ChallengeInfo.EXPDATE);
                    }
                }
            } else if (TourneyInfo.STATUS == TourneyInfo.TourneyStatus.OPEN) {
                // While the tournament is OPEN, the main panel counts down to LIVETIME.
                // SetMainPanelCountdown switches the status to LIVE once the difference reaches
                // zero.
                tourneyTime = TourneyInfo.LIVETIME;
                SetMainPanelCountdown(tourneyTime - GameManager.GetCurEpochTime());
            }
        }

        SetUIInfo();

        // Greys the dropdown label while it still shows the placeholder, the same text Validation
        // rejects as no district chosen.
        if(distDDBoxText.text=="Select your district")
        {
            distDDBoxText.color = new Color(0.7f, 0.7f, 0.7f, 1f);
        }
        else
        {
            distDDBoxText.color = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
    }
    #endregion

    #region UI SET FUNCTIONS
    /// <summary>
    /// Called from Start and from every FixedUpdate, so it must give the same result when repeated.
    /// It sets button states and messages only from ChallengeInfo and TourneyInfo and keeps no
    /// state of its own.
    /// </summary>
    public void SetUIInfo() {

        if (SceneManager.GetActiveScene().name == "Tournament") {
            SetPlayerNames();
            SetCP();
        } else if (SceneManager.GetActiveScene().name == "LoginScene") {
            SetLvl();
            SetPoint();
            // A national champion is handled before any status check. The tournament button is
            // enabled and the challenge button disabled whatever TourneyInfo says.
            if(ChallengeInfo.MYPlayer.NATCHAMP) {
                btnMainPanelPlayTourney.interactable = true;
                btnChalPlay.interactable = false;
            }else if (TourneyInfo.STATUS == TourneyInfo.TourneyStatus.LIVE) {
                // In a LIVE tournament only joined players get match controls. A player who has
                // not joined just sees that registration is over, and the buttons keep their
                // earlier state.
                if (ChallengeInfo.MYPlayer.JOIN) {
                    if (ChallengeInfo.MYPlayer.OUT) {
                        btnChalPlay.interactable = false;
                        SetPlayerNames();
                        btnMainPanelPlayTourney.interactable = false;
                        SetMainPanelInfoMsg("You have lost the match and you are out of the tournament.");
                        // The game-over text is chosen by comparing the local player's ID with
                        // WINNER_ID: the winner message on a match, the loser message otherwise.
                        SetMatchInfoText(ChallengeInfo.MYPlayer.ID==ChallengeInfo.WINNER_ID?ChallengeInfo.GAMEOVER_MSG_W:ChallengeInfo.GAMEOVER_MSG_L);
                    } else {
                        SetMainPanelInfoMsg("Tournament is live.");
                        btnMainPanelPlayTourney.interactable = true;
                        // In the live branch the challenge button is enabled only for WAITING and
                        // RUNNING. ISSUED, COMPLETE and any other state disable it.
                        if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.ISSUED) {
                            btnChalPlay.interactable = false;
                            SetPlayerNames();
                        } else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.WAITING) {
                            btnChalPlay.interactable = true;
                            SetPlayerNames();
                            SetMatchInfoText("Please press the play button immediately.\nOtherwise you will be disqualified.");
                        } else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.COMPLETE) {
                            btnChalPlay.interactable = false;
                            SetPlayerNames();
                            SetMatchInfoText("Please wait for your next match.");
                            // Clearing the enemy name also makes Start hide the name animation on
                            // a later LoginScene load, because that check tests for an empty name.
                            ChallengeInfo.ENEMYPLAYER.NAME = string.Empty;
                            if (GameManager.instance.uiControl.IsCurrentScene("LoginScene")) {
                                GameManager.instance.uiControl.refference.HidePlayerNameAnim();
                            }
                        } else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.RUNNING) {
                            GameSparkManager.instance.chalRunning = true;
                            btnChalPlay.interactable = true;
                            SetPlayerNames();
                            SetMatchInfoText("Your match is already going on!!!");
                        } else {
                            btnChalPlay.interactable = false;
                            SetPlayerNames();
                            SetMatchInfoText("Please wait for your next match.");
                            ChallengeInfo.ENEMYPLAYER.NAME = string.Empty;
                            if (GameManager.instance.uiControl.IsCurrentScene("LoginScene")) {
                                GameManager.instance.uiControl.refference.HidePlayerNameAnim();
                            }
                        }
                    }
                } else {
                    SetMainPanelInfoMsg("Sorry, the registration period is over.");
                }
            } else if (TourneyInfo.STATUS == TourneyInfo.TourneyStatus.OPEN) {
                // While OPEN, the tournament button stays disabled for everyone. Only players who
                // have not joined also lose the challenge button here.
                if (!ChallengeInfo.MYPlayer.JOIN) {
                    btnMainPanelPlayTourney.interactable = false;
                    btnChalPlay.interactable = false;
                    SetMainPanelInfoMsg("Join in the tournament before time finishes.");
                } else {
                    btnMainPanelPlayTourney.interactable = false;
                    SetMainPanelInfoMsg("You have joined the tournament.\nTournament begins in...");
                }
            } else if (TourneyInfo.STATUS == TourneyInfo.TourneyStatus.FINISHED) {
                // After the tournament finishes, the challenge button is disabled for all players.
                // The tournament button stays enabled only for players who are not out.
                if (ChallengeInfo.MYPlayer.OUT) {
                    SetMainPanelInfoMsg("You have lost the match and you are out of the tournament.");
                    btnMainPanelPlayTourney.interactable = false;
                } else {
                    SetMainPanelInfoMsg("Tournament is over.");
                    SetMatchInfoText("Tournament is over.");
                    btnMainPanelPlayTourney.interactable = true;
                }
                btnChalPlay.interactable = false;
            } else {
                // Any other status, such as none open, disables both buttons and appends the
                // winner or loser message, chosen as in the live branch.
                btnMainPanelPlayTourney.interactable = false;
                btnChalPlay.interactable = false;
                SetMainPanelInfoMsg("No tournament is currently open to join.\n" + ((ChallengeInfo.MYPlayer.ID == ChallengeInfo.WINNER_ID)?ChallengeInfo.GAMEOVER_MSG_W:ChallengeInfo.GAMEOVER_MSG_L));
               
            }

            // This is the only place the certificate button's object is activated, and nothing
            // here deactivates it. Once any champion flag has been true, it stays visible for the
            // scene's lifetime.
            if (ChallengeInfo.MYPlayer.DISCHAMP || ChallengeInfo.MYPlayer.DIVCHAMP || ChallengeInfo.MYPlayer.NATCHAMP) {
                btnCertificate.gameObject.SetActive(true);
            }
        }
    }

    void SetLvl () {
        p1LvlText.text = "Level: " + ChallengeInfo.MYPlayer.LEVEL;
    }

    /// <summary>
    /// cpTextp2 is checked because the opponent label may be unassigned. cpTextp1 is written
    /// without a check and must exist wherever this runs.
    /// </summary>
    void SetCP() {

        cpTextp1.text = "CP: " + ChallengeInfo.MYPlayer.CP;
        if (cpTextp2) {
            cpTextp2.text = "CP: " + ChallengeInfo.ENEMYPLAYER.CP;
        }
    }

    /// <summary>
    /// Same pattern as SetCP: pointTextp1 is required, and the opponent label is written only when
    /// assigned.
    /// </summary>
    void SetPoint()
    {
        pointTextp1.text = "Point: " + ChallengeInfo.MYPlayer.POINT;
        if (pointTextp2)
        {
            pointTextp2.text = "Point: " + ChallengeInfo.ENEMYPLAYER.POINT;
        }
    }

    /// <summary>
    /// Each label is written only if assigned, so one method serves both the login and tournament
    /// layouts, which assign different subsets of these Texts.
    /// </summary>
    public void SetPlayerNames() {
        if (p1NameText) {
            p1NameText.text = ChallengeInfo.MYPlayer.NAME;
        }
        if (p2NameText) {
            p2NameText.text = ChallengeInfo.ENEMYPLAYER.NAME;
        }
        if (nameText) {
            nameText.text = ChallengeInfo.MYPlayer.NAME;
        }
        if (districtText) {
            districtText.text = ChallengeInfo.MYPlayer.DISTRICT;
        }
    }
    /// <summary>
    /// Limits the animation call to LoginScene, the only scene where this code uses refference.
    /// </summary>
    public void showPlayerNameAnim()
    {
        if(SceneManager.GetActiveScene().name=="LoginScene")
        {
            refference.showPlayerNameAnim();   
        }
    }

    #endregion

    #region AUTH BUTTON FUNCTIONS

    public void InitializeLogin()
    {
         GameManager.instance.InitLoginScene();
    }

    /// <summary>
    /// Unlike the other AuthState methods, this one leaves logoImage.sprite as it is.
    /// </summary>
    public void AuthStateStart()
    {
        LoadingPanel.SetActive(false);
        RegPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        OTPPanel.SetActive(false);
        MainPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        StartPanel.SetActive(true);
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        
    }
    
    public void AuthStateNewReg()
    {
        LoadingPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        OTPPanel.SetActive(false);
        MainPanel.SetActive(false);
        StartPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        RegPanel.SetActive(true);
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        logoImage.sprite = logoVelrolor;
    }

    /// <summary>
    /// If GameManager.showCertificate is set, the certificate panel replaces the main panel
    /// straight after the main panel is shown.
    /// </summary>
    public void AuthStateAuthorised()
    {
        LoadingPanel.SetActive(false);
        RegPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        OTPPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        StartPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        MainPanel.SetActive(true);
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        logoImage.sprite = logoVelrolor;
        if(GameManager.instance.showCertificate)
        {
            ShowCertificate();
        }
    }

    public void AuthStateOTP()
    {
        LoadingPanel.SetActive(false);
        RegPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        StartPanel.SetActive(false);
        MainPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        OTPPanel.SetActive(true);
        logoImage.sprite = logoVelrolor;
    }

    /// <summary>
    /// Also hides the logo and title, so the loading panel is the only thing shown.
    /// </summary>
    public void AuthStateLoading()
    {
        RegPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        OTPPanel.SetActive(false);
        StartPanel.SetActive(false);
        MainPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        LoadingPanel.SetActive(true);
        logoImage.gameObject.SetActive(false);
        logoTitleTxt.gameObject.SetActive(false);
        logoImage.sprite = logoVelrolor;
    }

    /// <summary>
    /// Repeats the password-field rule from Start each time the existing-user panel opens.
    /// </summary>
    public void AuthStateExisting()
    {
        LoadingPanel.SetActive(false);
        RegPanel.SetActive(false);
        OTPPanel.SetActive(false);
        StartPanel.SetActive(false);
        MainPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        ExistingPanel.SetActive(true);
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        logoImage.sprite = logoVelrolor;

        if(GameManager.instance.get_iOS_liveState() && GameManager.instance.IsIOS) {
            passInputField.gameObject.SetActive(false);
        }
        else if(GameManager.instance.SecurityEnabled && !GameManager.instance.IsIOS) 
        {
                passInputField.gameObject.SetActive(false);
        }
        else if(GameManager.instance.SecurityEnabled && GameManager.instance.IsIOS)
        {
                passInputField.gameObject.SetActive(true);
        }
        else
        {
            passInputField.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The only panel switch that changes the logo to logoNC. The other AuthState methods, except
    /// AuthStateStart, set logoVelrolor again.
    /// </summary>
    public void NatTourStateAuthorised()
    {
        LoadingPanel.SetActive(false);
        RegPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        OTPPanel.SetActive(false);
        StartPanel.SetActive(false);
        MainPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        NatTourPanel.SetActive(true);
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        logoImage.sprite = logoNC;
    }

    /// <summary>
    /// One button serves two purposes. With the toggle on it goes on to registration, otherwise it
    /// closes the rules. OnSelectAgree keeps the button's label in step with the toggle.
    /// </summary>
    public void AgreeBtn() {
        if (Agree.isOn) {
            RegistrationBtn();
        } else {
            HideRules();
        }
    }
    /// <summary>
    /// Enters the loading state first. Only in the security-enabled iOS case, which is also the
    /// case that shows the password field, are both inputs checked and the password passed on.
    /// There an empty number or password warns and returns to the existing-user state. Every other
    /// case authenticates with the number alone.
    /// </summary>
    public void AuthenticateBtn()
    {
        GameManager.instance.ChangeState(GameManager.AuthState.loading);

        if (GameManager.instance.get_iOS_liveState() && GameManager.instance.IsIOS) {
            GameManager.instance.Authenticate(existingUserID.text);
        }
        else if(GameManager.instance.SecurityEnabled && !GameManager.instance.IsIOS) 
        {
            GameManager.instance.Authenticate(existingUserID.text);
        }
        else if(GameManager.instance.SecurityEnabled && GameManager.instance.IsIOS)
        {
            if (string.IsNullOrEmpty(existingUserID.text)) {
                SetMessage("Warning", "\nPlease enter your number!\n");
                GameManager.instance.ChangeState(GameManager.AuthState.existing);
            } else if(string.IsNullOrEmpty(passInputField.text)) {
                SetMessage("Warning", "\nPlease enter password!\n");
                GameManager.instance.ChangeState(GameManager.AuthState.existing);
            } else {
                GameManager.instance.Authenticate(existingUserID.text, passInputField.text);
            }
        }
        else
        {
            GameManager.instance.Authenticate(existingUserID.text);
        }
    }

    /// <summary>
    /// The district is the text of the selected dropdown option. Validation must pass before the
    /// loading state and GameManager.Registration start, so a rejected form stays on screen with a
    /// warning.
    /// </summary>
    public void RegistrationBtn() {
        if (Validation(District.options[District.value].text, displayName.text)) {
            GameManager.instance.ChangeState(GameManager.AuthState.loading);
            GameManager.instance.Registration(newUserID.text, District.options[District.value].text, displayName.text);
        }
    }

    /// <summary>
    /// Passes through the loading state and then ends on the existing-user panel. Without
    /// ConnectedToInternet it returns to start with a warning instead.
    /// </summary>
    public void ExistingUser() {
        GameManager.instance.ChangeState(GameManager.AuthState.loading);
        if(!GameManager.instance.ConnectedToInternet)
        {
            GameManager.instance.uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data.");
            GameManager.instance.ChangeState(GameManager.AuthState.start);
        }
        else
        {
            GameManager.instance.ChangeState(GameManager.AuthState.existing);
        }
    }

    /// <summary>
    /// PlayerPrefs.DeleteAll removes every saved key of the app, not only login data.
    /// </summary>
    public void ClearPlayerPref() {
        PlayerPrefs.DeleteAll();
    }

    #endregion

    #region BUTTON FUNCTIONS

    /// <summary>
    /// Only Tournament is gated by the asynchronous internet check. It loads inside the callback,
    /// so code after this call cannot assume the scene has changed.
    /// </summary>
    public void LoadScene(string sceneName) {
        if (sceneName == "Tournament") {
            GameManager.instance.CheckInternetConnection((bool hasInternet) => {
                if (!hasInternet) {
                    GameManager.instance.uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data.");
                    GameManager.instance.ChangeState(GameManager.AuthState.start);
                } else {
                    SceneManager.LoadScene(sceneName);
                }
            });
        } else {
            SceneManager.LoadScene(sceneName);
        }
    }

    public void JoinTournament() {
        GameSparkManager.instance.JoinTournament();
    }

    /// <summary>
    /// Relies on the cached GSInternet flag rather than a fresh check. On failure it warns and
    /// falls back to the start state.
    /// </summary>
    public void ShowTournamentPanel()
    {
        GameManager.instance.ChangeState(GameManager.AuthState.loading);

        if(!GameManager.instance.GSInternet)
        {
            GameManager.instance.uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data.");
            GameManager.instance.ChangeState(GameManager.AuthState.start);
        }
        else
        {
            GameManager.instance.ChangeState(GameManager.AuthState.nationalTourney);
        }
    }
    
    /// <summary>
    /// After the state change, showCertificate is cleared, so later state changes no longer open
    /// the certificate from AuthStateAuthorised.
    /// </summary>
    public void ShowMainPanel()
    {
        GameManager.instance.ChangeState(GameManager.AuthState.loading);

        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);

        if(!GameManager.instance.GSInternet)
        {
            GameManager.instance.uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data.");
            GameManager.instance.ChangeState(GameManager.AuthState.start);
        }
        else
        {
            GameManager.instance.ChangeState(GameManager.AuthState.authenticated);
            if(GameManager.instance.showCertificate)
            {
                GameManager.instance.showCertificate = false;
            }
        }
    }

    public void BackToMainMenu() {
        GameManager.instance.BackToMainMenu();
    }

    public void TestEvent()
    {
        GameSparkManager.instance.TestEvent();
    }
    #endregion

    #region MESSAGE
    /// <summary>
    /// The message panel is addressed by child index. Under child 0, the title is at 0/0, the body
    /// at 1 and the buttons at 2. This overload hides the second button and labels the first OK.
    /// </summary>
    public void SetMessage(string title, string message)
    {
        MessagePanel.SetActive(true);
        MessagePanel.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = title;
        MessagePanel.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = message;
        MessagePanel.transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(false);
        MessagePanel.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text="OK";

        if(IsCurrentScene("LoginScene"))
        {
            refference.ShowMsgBox();
        }
    }

    /// <summary>
    /// Shows both buttons. Type 0 relabels the first button Cancel. Any other type leaves that
    /// label as it is, which may still be the OK written by the two-argument overload.
    /// </summary>
    public void SetMessage(string title, string message, int type)
    {
        MessagePanel.SetActive(true);
        MessagePanel.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = title;
        MessagePanel.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = message;
        MessagePanel.transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);

        switch(type)
        {
            case 0:
            MessagePanel.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text="Cancel";
            break;

            default:
            break;
        }

        if(IsCurrentScene("LoginScene"))
        {
            refference.ShowMsgBox();
        }
    }


    /// <summary>
    /// Closes the panel. In LoginScene it also tells refference to hide the message box, mirroring
    /// the show call in SetMessage.
    /// </summary>
    public void HideMessagePanel()
    {
        MessagePanel.SetActive(false);

        if(IsCurrentScene("LoginScene"))
        {
            refference.HideMsgBox();
        }
    }
    #endregion

    #region VALIDATION

    /// <summary>
    /// The name is checked before the district, so an empty name is reported even when the district
    /// is also unset. The district test is an exact match on the dropdown's placeholder text.
    /// </summary>
    bool Validation(string div, string name) {
        if (string.IsNullOrEmpty(name)) {
            SetMessage("Warning", "\nPlease enter your name!\n");
            return false;
        }
        if (div == "Select your district") {
            SetMessage("Warning", "\nPlease select your district!\n");
            return false;
        }
        return true;
    }

    #endregion

    #region LOGIN SCENE RELATED
    /// <summary>
    /// For a positive countdown, GetCountdownFromSeconds formats it and the message reads To Go. At
    /// zero or below the count text is cleared and TourneyInfo is set to LIVE, so the SetUIInfo
    /// that FixedUpdate calls next already takes the LIVE branch.
    /// </summary>
    public void SetMainPanelCountdown(long countdown) {
        if (countdown <= 0) {
            mainPanelInfoCount.text = string.Empty;
            SetMainPanelInfoMsg("Tournament is live!!!");
            TourneyInfo.SETSTATUS("LIVE");
        } else {
            mainPanelInfoCount.text = GameManager.GetCountdownFromSeconds(countdown, true);
            SetMainPanelInfoMsg("To Go");
        }
    }

    /// <summary>
    /// Resets the button label on every call, before any champion branch changes it. Champion flags
    /// then replace the caller's message in priority order: national, divisional, district. A
    /// divisional or district champion who is out gets the matching out message instead.
    /// </summary>
    public void SetMainPanelInfoMsg(string msg) {
        btnMainPanelPlayTourney.transform.GetChild(0).GetComponent<Text>().text = "District Championship";
        if(ChallengeInfo.MYPlayer.NATCHAMP) {
            msg = "Congratulations!!!\n You are the National Champion!!!";
        }else if(ChallengeInfo.MYPlayer.DIVCHAMP) {
            if(ChallengeInfo.MYPlayer.OUT) {
                msg = "You are out of the National Tournament.";
            }else{
                msg = "Congratulations!!! You are the champion of "+ChallengeInfo.MYPlayer.DIVISION+" division.\n You are now at the National Stage.";
            }
            btnMainPanelPlayTourney.transform.GetChild(0).GetComponent<Text>().text = "National Championship";
        }else if(ChallengeInfo.MYPlayer.DISCHAMP) {
            if(ChallengeInfo.MYPlayer.OUT) {
                msg = "You are out of the Divisional Tournament.";
            }else{
                msg = "Congratulations!!! You are the champion of "+ChallengeInfo.MYPlayer.DISTRICT+" district.\n You are now at the Divisional Stage.";
            }
            btnMainPanelPlayTourney.transform.GetChild(0).GetComponent<Text>().text = "Divisional Championship";
        }
        mainPanelInfoText.text = msg;
    }


    /// <summary>
    /// Example: with EXPDATE 500 and current epoch time 440, the difference is 60, so the countdown
    /// is shown with the match time. At 500 or later the countdown clears, and WAITING shows the
    /// imminent-start text while other states keep the match time.
    /// </summary>
    public void SetMatchTimeText(long expTime) {
        chalStartCountdown = expTime - GameManager.GetCurEpochTime();
        if (chalStartCountdown <= 0) {
            matchCountText.text = string.Empty;
            if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.WAITING) {
                matchInfoText.text = "Your match will begin shortly!!!";
            } else {
                matchInfoText.text = "Match Time: " + GameManager.GetLocalDateTimeFromLong(expTime);
            }
        } else {
            matchCountText.text = GameManager.GetCountdownFromSeconds(chalStartCountdown, true);
            matchInfoText.text = "Match Time: " + GameManager.GetLocalDateTimeFromLong(expTime);
        }
    }

    /// <summary>
    /// Champion flags override the text: a national champion always, a divisional or district
    /// champion only when not out. A champion who is out keeps the caller's text.
    /// </summary>
    public void SetMatchInfoText(string info) {
        if(ChallengeInfo.MYPlayer.NATCHAMP) {
            info = "Congratulations!!!\n You are the National Champion!!!";
        }else if(ChallengeInfo.MYPlayer.DIVCHAMP) {
            if(ChallengeInfo.MYPlayer.OUT) {
            }else{
                info = "Please wait for your next match.";
            }
        }else if(ChallengeInfo.MYPlayer.DISCHAMP) {
            if(ChallengeInfo.MYPlayer.OUT) {
            }else{
                info = "Please wait for your next match.";
            }
        }
        matchInfoText.text = info;
    }
    #endregion

    #region TOURNAMENT SCENE
    public void ShowMatchCountPanel() {
        MatchCountDownPanel.SetActive(true);
    }

    public void HideMatchCountPanel() {
        MatchCountDownPanel.SetActive(false);
    }

    /// <summary>
    /// Does nothing when MatchCountDownPanel is unassigned, so FixedUpdate can call it in any
    /// state. Once the start time has passed, the text switches to the preparing message.
    /// </summary>
    public void SetMatchCountDownText(long startTime) {
        if (MatchCountDownPanel) {
            matchStartCountdown = startTime - GameManager.GetCurEpochTime();
            if (matchStartCountdown <= 0) {
                matchCountDownTxt.text = "Preparing your match...";
            } else {
                matchCountDownTxt.text = GameManager.GetCountdownFromSeconds(matchStartCountdown, true);
            }
        }
    }
    public void SetTurnTimerText(long whiteTimer, long blackTimer) {
        // Caps each turn deadline at the match end so the turn clock never shows more than the match
        // has left.
        if (whiteTimer > ChallengeInfo.ENDDATE) {
            whiteTimer = ChallengeInfo.ENDDATE;
        }
        if (blackTimer > ChallengeInfo.ENDDATE) {
            blackTimer = ChallengeInfo.ENDDATE;
        }
        // Example: a whiteTimer of 1000 with current epoch time 940 gives whiteTurnCD 60, which is
        // shown as remaining time. At 1000 or later the value is zero or less and the 00:00 branch
        // runs.
        whiteTurnCD = whiteTimer - GameManager.GetCurEpochTime();
        blackTurnCD = blackTimer - GameManager.GetCurEpochTime();

        // playerCanMove decides which label is the running clock. When the local player can move,
        // p1 shows the side to move and p2 is fixed at 02:00. Otherwise p2 runs and p1 shows the
        // fixed text.
        if (GameManager.instance.chessScript.playerCanMove) {
            if (GameManager.instance.chessScript.whiteTurnToMove) {
                if (whiteTurnCD > 0) {

                    p1TimerTxt.text = "Time: " + GameManager.GetCountdownFromSeconds(whiteTurnCD);
                    myTimeOut = false;
                    TurnText.text = "YOUR TURN";
                } else {
                    p1TimerTxt.text = "Time: 00:00";
                    // myTimeOut is written only while the local player can move. In the opponent
                    // branch below it keeps whatever value it last had.
                    myTimeOut = true;

                    TurnText.text = string.Empty;
                }
                p2TimerTxt.text = "Time: 02:00";
            } else {
                if (blackTurnCD > 0) {

                    p1TimerTxt.text = "Time: " + GameManager.GetCountdownFromSeconds(blackTurnCD);
                    myTimeOut = false;
                    TurnText.text = "YOUR TURN";
                } else {
                    p1TimerTxt.text = "Time: 00:00";
                    myTimeOut = true;
                    TurnText.text = string.Empty;
                }
                p2TimerTxt.text = "Time: 02:00";
            }
        } else {
            TurnText.text = string.Empty;
            if (GameManager.instance.chessScript.whiteTurnToMove) {
                if (whiteTurnCD > 0) {

                    p2TimerTxt.text = "Time: " + GameManager.GetCountdownFromSeconds(whiteTurnCD);
                } else {
                    p2TimerTxt.text = "Time: 00:00";
                }
                p1TimerTxt.text = "Time: 02:00";
            } else {
                if (blackTurnCD > 0) {

                    p2TimerTxt.text = "Time: " + GameManager.GetCountdownFromSeconds(blackTurnCD);
                } else {
                    p2TimerTxt.text = "Time: 00:00";
                }
                p1TimerTxt.text = "Time: 02:00";
            }
        }




    }

    /// <summary>
    /// At or past endTimer the clock reads 00:00 and the finishing message appears. Before that the
    /// message is cleared each step.
    /// </summary>
    public void SetMatchEndTimerCountDownText(long endTimer) {
        matchEndCountdown = endTimer - GameManager.GetCurEpochTime();
        if (matchEndCountdown <= 0) {
            matchEndTimerTxt.text = "00:00";
            FinishText.text = "Finishing match...";
        } else {
            matchEndTimerTxt.text = GameManager.GetCountdownFromSeconds(matchEndCountdown);
            FinishText.text = string.Empty;
        }
    }

    /// <summary>
    /// Acts only in Tournament, where Start cached the background Images. The side whose turn it is
    /// gets myTurnSprite behind its timer, and the other side gets the colour sprite chosen in
    /// SetLocalPlayerColors. The text colours set here replace those from SetLocalPlayerColors.
    /// </summary>
    public void SetLocalPlayerTurnUI(bool isLocalPlayerTurn) {
        if (SceneManager.GetActiveScene().name == "Tournament") {
        if (isLocalPlayerTurn) {
                cpBGp1.sprite = localPlayerImg;
                timeBGp1.sprite = myTurnSprite;
                cpBGp2.sprite = opponentPlayerImg;
                timeBGp2.sprite = opponentPlayerImg;

                if (GameSparkManager.instance.isWhite) {
                    p1TimerTxt.color = Color.white;
                    p2TimerTxt.color = Color.white;
                } else {
                    p1TimerTxt.color = Color.white;
                    p2TimerTxt.color = Color.grey;
                }
            }  
            else {
                cpBGp2.sprite = opponentPlayerImg;
                timeBGp2.sprite = myTurnSprite;
                cpBGp1.sprite = localPlayerImg;
                timeBGp1.sprite = localPlayerImg;
                if (GameSparkManager.instance.isWhite) {
                    p1TimerTxt.color = Color.grey;
                    p2TimerTxt.color = Color.white;
                } else {
                    p1TimerTxt.color = Color.white;
                    p2TimerTxt.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// The local player is always shown as p1. If the local player is white, p1 gets the white
    /// sprite and black text, and p2 the black sprite and white text. If the local player is black,
    /// these are swapped.
    /// </summary>
    public void SetLocalPlayerColors(bool isLocalWhite) {

        if (isLocalWhite) {
            localPlayerImg = whiteTurnSprite;
            opponentPlayerImg = blackTurnSprite;
            p1TimerTxt.color = Color.black;
            cpTextp1.color = Color.black;
            p2TimerTxt.color = Color.white;
            cpTextp2.color = Color.white;
        }
        else {
            localPlayerImg = blackTurnSprite;
            opponentPlayerImg = whiteTurnSprite;
            p1TimerTxt.color = Color.white;
            cpTextp1.color = Color.white;
            p2TimerTxt.color = Color.black;
            cpTextp2.color = Color.black;
        }
    }

    /// <summary>
    /// GameManager.StartMultiGame runs only when MatchCountDownPanel is assigned, and the panel is
    /// hidden before the game starts.
    /// </summary>
    public void StartMultiGame() {
        if (MatchCountDownPanel) {
            HideMatchCountPanel();
            GameManager.instance.StartMultiGame();
        }
    }

    /// <summary>
    /// Logs the message and forwards it to chessScript only in Tournament, the scene where
    /// GameManager.chessScript is used by this code.
    /// </summary>
    public void HardcoreGameOver(string msg) {
        Debug.LogError("HardcoreGameOver: " + msg);
        if (SceneManager.GetActiveScene().name == "Tournament") {
            GameManager.instance.chessScript.HardcoreGameOver(msg);
        }
    }
    /// <summary>
    /// Same forwarding as HardcoreGameOver, passing the won value through unchanged.
    /// </summary>
    public void HardcoreGameOver_2(string msg, int won) {
        Debug.LogError("HardcoreGameOver_2: " + msg);
        if (SceneManager.GetActiveScene().name == "Tournament") {
            GameManager.instance.chessScript.HardcoreGameOver_2(msg, won);
        }
    }
    #endregion

    # region LEADERBOARD
    /// <summary>
    /// Hides the logo, enters the loading state and requests data for the currently selected
    /// division. That request also rebuilds the district list.
    /// </summary>
    public void ShowLeaderboard() {
        logoImage.gameObject.SetActive(false);
        logoTitleTxt.gameObject.SetActive(false);
        GameManager.instance.ChangeState(GameManager.AuthState.loading);
        GetLeaderboardDataDiv(divDropdownLB);
    }

    /// <summary>
    /// Differs from HideLeaderboard only in leaving the GameManager state unchanged.
    /// </summary>
    public void HideLeaderboardOnConnectionBack() {
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        LeaderboardPanel.SetActive(false);
    }
    
    public void HideLeaderboard() {
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        LeaderboardPanel.SetActive(false);
        GameManager.instance.ChangeState(GameManager.AuthState.nationalTourney);
    }

    /// <summary>
    /// The dropdown index selects the division key given to PopulateDistDropdown, with index 0
    /// meaning All. An index above 8 leaves the district list as it was. The board is then fetched
    /// from the current values of both dropdowns.
    /// </summary>
    public void GetLeaderboardDataDiv(Dropdown change) {
        switch(change.value) {
            case 0:
                PopulateDistDropdown("All", 0);
            break;
            case 1:
                PopulateDistDropdown("Dhaka", 1);
            break;
            case 2:
                PopulateDistDropdown("Chittagong", 2);
            break;
            case 3:
                PopulateDistDropdown("Rajshahi", 3);
            break;
            case 4:
                PopulateDistDropdown("Khulna", 4);
            break;
            case 5:
                PopulateDistDropdown("Barisal", 5);
            break;
            case 6:
                PopulateDistDropdown("Sylhet", 6);
            break;
            case 7:
                PopulateDistDropdown("Mymensingh", 7);
            break;
            case 8:
                PopulateDistDropdown("Rangpur", 8);
            break;
        }
        PopulateLeaderboard(divDropdownLB, distDropdownLB);
    }

    /// <summary>
    /// Rebuilds the district list as All followed by the entries that LeaderBoards.DistUnderDiv
    /// holds for divName, so every key used in GetLeaderboardDataDiv must exist there.
    /// </summary>
    void PopulateDistDropdown(string divName, int value) {
        List<string> newDistData = new List<string>();
        newDistData.Add("All");
        newDistData.AddRange(LeaderBoards.DistUnderDiv[divName]);
        distDropdownLB.ClearOptions();
        distDropdownLB.AddOptions(newDistData);
    }

    /// <summary>
    /// A district change keeps the division list and only fetches the board again.
    /// </summary>
    public void GetLeaderboardDataDist(Dropdown change) {
        PopulateLeaderboard(divDropdownLB, distDropdownLB);
    }

    /// <summary>
    /// A chosen district (index above 0) takes priority over the division. Example: division index
    /// 2 with district index 0 gives DIV_LB.Div. plus the division text. Any district index above 0
    /// gives DIST_LB.Dist. plus the district text, and both at 0 give NAT_LB.
    /// </summary>
    void PopulateLeaderboard(Dropdown divDD, Dropdown distDD) {
        if(divDD.value>0) {
            if(distDD.value>0) {
                GetLBData("DIST_LB.Dist."+distDD.options[distDD.value].text);
            }else{
                GetLBData("DIV_LB.Div."+divDD.options[divDD.value].text);
            }
        }else {
            if(distDD.value>0) {
                GetLBData("DIST_LB.Dist."+distDD.options[distDD.value].text);
            }else {
                GetLBData("NAT_LB");
            }
        }
    }

    /// <summary>
    /// Without GSInternet it warns and returns to the start state. Otherwise it clears the old
    /// rows, asks GameSparkManager for the board and shows the leaderboard panel in place of the
    /// tournament panel. The rows are filled by ShowLeaderboardData.
    /// </summary>
    void GetLBData(string div) {
        if(!GameManager.instance.GSInternet)
        {
            GameManager.instance.uiControl.SetMessage("Internet", "Please ensure you are using Velrolor/Taltanex mobile data.");
            GameManager.instance.ChangeState(GameManager.AuthState.start);
        }
        else
        {
            ClearAllLBData();
            Debug.LogError("LBID: " + div);
            GameSparkManager.instance.GetDivLeaderboardData(div);
            GameManager.instance.ChangeState(GameManager.AuthState.nationalTourney);
            LeaderboardPanel.SetActive(true);
            NatTourPanel.SetActive(false);
            logoImage.gameObject.SetActive(false);
            logoTitleTxt.gameObject.SetActive(false);
        }
    }

    void ClearAllLBData() {
        Transform ChildPanel;
        Text rank, uname, score;
        // Child 0 of LBPlayerList is skipped. Each later row holds rank, name and score Texts as
        // children 0 to 2.
        for (int i = 1; i < LBPlayerList.transform.childCount; i++) {
            ChildPanel = LBPlayerList.transform.GetChild(i);
            rank = ChildPanel.GetChild(0).GetComponent<Text>();
            uname = ChildPanel.GetChild(1).GetComponent<Text>();
            score = ChildPanel.GetChild(2).GetComponent<Text>();
            rank.text = "";
            uname.text = "";
            score.text = "";
        }
    }

    /// <summary>
    /// Entry i goes into row i+1, matching ClearAllLBData's skip of child 0. The list must not hold
    /// more entries than there are rows after child 0, or GetChild is asked for an index out of
    /// range.
    /// </summary>
    public void ShowLeaderboardData(List<LBEntry> plList) {
        Transform ChildPanel;
        Text rank, uname, score;
        for(int i=0;i<plList.Count;i++) {
            ChildPanel = LBPlayerList.transform.GetChild(i+1);
            rank = ChildPanel.GetChild(0).GetComponent<Text>();
            uname = ChildPanel.GetChild(1).GetComponent<Text>();
            score = ChildPanel.GetChild(2).GetComponent<Text>();
            rank.text = plList[i].rank.ToString();
            uname.text = plList[i].userName;
            score.text = plList[i].Score.ToString();
        }
    }
    #endregion

    #region DEAD PIECES
    /// <summary>
    /// Rebuilds both captured-piece panels from scratch: every slot is hidden, then each code in
    /// dcp re-enables its slot. Positive codes are white and negative codes black. Pawns, knights,
    /// bishops and rooks show a count, queens show no count, and 0, 6, -6 or other codes show
    /// nothing. Example: [1, 1, -3] shows the white pawn slot with 2 and the black knight slot with
    /// 1.
    /// </summary>
    public void SetDeadPiecesUI(List<sbyte> dcp) {
        int wpc, wnc, wbc, wrc, bpc, bnc, bbc, brc;
        wpc = wnc = wbc = wrc = bpc = bnc = bbc = brc = 0;
        if (WDeadPcsPanel != null) {
            // Loops over the white panel's child count and uses the same index on the black panel,
            // so both panels need the same number of children.
            for (int i = 0; i < WDeadPcsPanel.transform.childCount; i ++) {
                if (WDeadPcsPanel.transform.GetChild(i).gameObject.activeSelf) {
                    WDeadPcsPanel.transform.GetChild(i).gameObject.SetActive(false);
                }
                if (BDeadPcsPanel.transform.GetChild(i).gameObject.activeSelf) {
                    BDeadPcsPanel.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        for (int i = 0; i < dcp.Count; i ++) {
            switch(dcp[i]){
                case 5://W Queen
                    WDeadPcsPanel.transform.GetChild(4).gameObject.SetActive(true);
                break;
                case 4://W Bishop
                    wbc ++;
                    WDeadPcsPanel.transform.GetChild(2).gameObject.SetActive(true);
                    WDeadPcsPanel.transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().text = wbc.ToString();
                break;
                case 3://W Knight
                    wnc ++;
                    WDeadPcsPanel.transform.GetChild(1).gameObject.SetActive(true);
                    WDeadPcsPanel.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = wnc.ToString();
                break;
                case 2://W Rook
                    wrc ++;
                    WDeadPcsPanel.transform.GetChild(3).gameObject.SetActive(true);
                    WDeadPcsPanel.transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = wrc.ToString();
                break;
                case 1://W Pawn
                    wpc ++;
                    WDeadPcsPanel.transform.GetChild(0).gameObject.SetActive(true);
                    WDeadPcsPanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = wpc.ToString();
                break;
                case -1://B Pawn
                    bpc ++;
                    BDeadPcsPanel.transform.GetChild(0).gameObject.SetActive(true);
                    BDeadPcsPanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = bpc.ToString();
                break;
                case -2://B Rook
                    brc ++;
                    BDeadPcsPanel.transform.GetChild(3).gameObject.SetActive(true);
                    BDeadPcsPanel.transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = brc.ToString();
                break;
                case -3://B Knight
                    bnc ++;
                    BDeadPcsPanel.transform.GetChild(1).gameObject.SetActive(true);
                    BDeadPcsPanel.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = bnc.ToString();
                break;
                case -4://B Bishop
                    bbc ++;
                    BDeadPcsPanel.transform.GetChild(2).gameObject.SetActive(true);
                    BDeadPcsPanel.transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().text = bbc.ToString();
                break;
                case -5://B Queen
                    BDeadPcsPanel.transform.GetChild(4).gameObject.SetActive(true);
                break;
                case 6:
                break;
                case 0:
                break;
                case -6:
                break;
                default:
                break;
            }
        }
    }
    #endregion

    #region CONNECTION PROBLEM
    /// <summary>
    /// Writes only the Text at child 1 of the connection-problem panel and does not change whether
    /// the panel is shown.
    /// </summary>
    public void SetConPrblmText(string msg) {
        ConPrblmPanel.transform.GetChild(1).GetComponent<Text>().text = msg;
    }
    #endregion

    #region RULES

    /// <summary>
    /// Keeps the agree button's label in step with the toggle, matching what AgreeBtn will do when
    /// pressed.
    /// </summary>
    public void OnSelectAgree()
    {
        if(Agree.isOn)
        {
            btnAgree.transform.GetChild(0).GetComponent<Text>().text = "Continue";
        }
        else
        {
            btnAgree.transform.GetChild(0).GetComponent<Text>().text = "Back";
        }
    }

    /// <summary>
    /// Runs the same Validation as registration before opening the rules. The Toggle at child 2 is
    /// reset to off every time, so it must be ticked again before continuing.
    /// </summary>
    public void ShowRules()
    {
        if(Validation(District.options[District.value].text, displayName.text))
        {
            rulesPanel.SetActive(true);
            rulesPanel.transform.GetChild(2).GetComponent<Toggle>().isOn = false;
        }
    }

    public void HideRules()
    {
        rulesPanel.SetActive(false);
    }

    #endregion

    public void Exit()
    {
        Application.Quit();
    }

    #region CERTIFICATE

     /// <summary>
     /// The highest champion flag picks the certificate sprite and place text, in the order
     /// national, divisional, district. With no flag set, the image is hidden, all texts are
     /// cleared and share and download are disabled. The logo is hidden so it does not overlap the
     /// certificate.
     /// </summary>
     public void ShowCertificate()
     {
        LoadingPanel.SetActive(false);
        RegPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        OTPPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        StartPanel.SetActive(false);
        MainPanel.SetActive(false);
        logoImage.gameObject.SetActive(false);
        logoTitleTxt.gameObject.SetActive(false);
        CertificatePanel.SetActive(true);
        cfImage.gameObject.SetActive(true);

        btnShareCertificate.interactable = true;
        btnDownloadCertificate.interactable = true;

        p1CrtfktName.text = ChallengeInfo.MYPlayer.NAME;

        string champType = string.Empty;

        if(ChallengeInfo.MYPlayer.NATCHAMP)
        {
            champType = "National Champion";
            cfImage.sprite = cfSprites[2];
            cfImage.gameObject.SetActive(true);
            p1CrtfktDisDiv.text = string.Empty;
            p1CrtfktMsg.text = string.Empty;
        }
        else if(ChallengeInfo.MYPlayer.DIVCHAMP)
        {
            champType = "Divisional Champion";
            cfImage.sprite = cfSprites[1];
            cfImage.gameObject.SetActive(true);
            p1CrtfktDisDiv.text = LeaderBoards.GetDisDivBanglaName(ChallengeInfo.MYPlayer.DIVISION);
            p1CrtfktMsg.text = LeaderBoards.GetDisDivBanglaName(ChallengeInfo.MYPlayer.DIVISION) + " wefv‡Mi";
        }
        else if(ChallengeInfo.MYPlayer.DISCHAMP)
        {
            champType = "District Champion";
            cfImage.sprite = cfSprites[0];
            cfImage.gameObject.SetActive(true);
            p1CrtfktDisDiv.text = LeaderBoards.GetDisDivBanglaName(ChallengeInfo.MYPlayer.DISTRICT);
            p1CrtfktMsg.text = LeaderBoards.GetDisDivBanglaName(ChallengeInfo.MYPlayer.DISTRICT) + " †Rjvi";
        }
        else
        {
            cfImage.gameObject.SetActive(false);
            p1CrtfktDisDiv.text = string.Empty;
            p1CrtfktMsg.text = string.Empty;
            p1CrtfktName.text = string.Empty;
            btnShareCertificate.interactable = false;
            btnDownloadCertificate.interactable = false;
        }
    }

     /// <summary>
     /// Returns to the main panel directly, without a GameManager state change, and leaves
     /// showCertificate as it is.
     /// </summary>
     public void HideCertificate()
     {
        LoadingPanel.SetActive(false);
        RegPanel.SetActive(false);
        ExistingPanel.SetActive(false);
        OTPPanel.SetActive(false);
        NatTourPanel.SetActive(false);
        StartPanel.SetActive(false);
        CertificatePanel.SetActive(false);
        logoImage.gameObject.SetActive(true);
        logoTitleTxt.gameObject.SetActive(true);
        MainPanel.SetActive(true);
    }

    #endregion

    public bool IsCurrentScene(string sceneName)
    {
        if(SceneManager.GetActiveScene().name==sceneName)
        {
            return true;
        }
        return false;
    }

    public void ShowCurTime(Text txt)
    {
        txt.text = GameManager.instance.GetCurTime().ToString();
    }
    #region SHARE/DOWNLOAD
     public void ShareCertificate()
     {
         StartCoroutine(CertificateSharing());
     }

    /// <summary>
    /// Waits for the end of the frame so the rendered frame is complete before the screen region is
    /// captured.
    /// </summary>
    IEnumerator CertificateSharing()
    {
        yield return new WaitForEndOfFrame();
 
        // The capture box comes from the image's anchors scaled to screen pixels, so it covers the
        // image only when the image is sized by its anchors.
        float startX = cfImage.rectTransform.anchorMin.x*Screen.width;
        float startY = cfImage.rectTransform.anchorMin.y*Screen.height;
        float width = (cfImage.rectTransform.anchorMax.x*Screen.width)-startX;
        float height = (cfImage.rectTransform.anchorMax.y*Screen.height)-startY;

        // Height is replaced by width times 0.712, and the box is moved by half the difference so
        // it stays centred. Example: a 1000 by 900 anchor box gives height 712 and startY rises by
        // 94. The box is then moved in by 2 pixels and shrunk by 2.
        float heightOrg = width*0.712f;
        startY += (height-heightOrg)/2.0f; 
        height = heightOrg;

        startX += 2.0f;
        startY += 2.0f;
        width -= 2.0f;
        height -= 2.0f;

        // The file name follows the same champion priority as ShowCertificate. With no flag set it
        // stays empty.
        string champ = string.Empty;
        if (ChallengeInfo.MYPlayer.NATCHAMP) {
            champ = "NationalChampionCertificate";
        }else if (ChallengeInfo.MYPlayer.DIVCHAMP) {
            champ = "DivisionalChampionCertificate";
        }else if (ChallengeInfo.MYPlayer.DISCHAMP) {
            champ = "DistrictChampionCertificate";
        }
        MobileNativeShare.ShareScreenshot(startX, startY, width, height, champ, string.Empty, string.Empty);
    }

    public void DownloadCertificate()
    {
        StartCoroutine(CertificateDownload());
    }

    /// <summary>
    /// Computes the same capture box as CertificateSharing, so a change to either must be copied to
    /// the other. The saved message appears as soon as SaveScreenshot returns.
    /// </summary>
    IEnumerator CertificateDownload()
    {
        yield return new WaitForEndOfFrame();
 
        float startX = cfImage.rectTransform.anchorMin.x*Screen.width;
        float startY = cfImage.rectTransform.anchorMin.y*Screen.height;
        float width = (cfImage.rectTransform.anchorMax.x*Screen.width)-startX;
        float height = (cfImage.rectTransform.anchorMax.y*Screen.height)-startY;

        float heightOrg = width*0.712f;
        startY += (height-heightOrg)/2.0f; 

        height = heightOrg;

        startX += 2.0f;
        startY += 2.0f;
        width -= 2.0f;
        height -= 2.0f;

        string champ = string.Empty;
        if (ChallengeInfo.MYPlayer.NATCHAMP) {
            champ = "NationalChampionCertificate";
        }else if (ChallengeInfo.MYPlayer.DIVCHAMP) {
            champ = "DivisionalChampionCertificate";
        }else if (ChallengeInfo.MYPlayer.DISCHAMP) {
            champ = "DistrictChampionCertificate";
        }
        MobileNativeShare.SaveScreenshot(startX, startY, width, height, champ);

        GameManager.instance.uiControl.SetMessage("Message", "Certificate saved in your camera image folder.");
    }
    #endregion
}
