/*
 * Checks the start and login flow: reading the phone number at start, the warnings for a wrong
 * number, no number or no server, login from a new device, the registered one or another one,
 * password login on iOS, and registering an unknown number. Each test opens a Run, drives taps and
 * field settings through Do, waits with Until, then asserts on UIController panels and texts and
 * on GameManager, ChallengeInfo and TourneyInfo state.
 */
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void StartReadsTheNumberRestoresThePushIdAndStartsFirebase()
    {
        using (Run run = new Run())
        {
            // Saved before Started so that start-up finds a push id and copies it to
            // GameManager.PUSH_ID.
            PlayerPrefs.SetString("PUSH_ID", "P1");
            run.Started();
            Assert.Equal("P1", GameManager.PUSH_ID);
            Assert.Equal(Run.Me, GameManager.MSISDN);
            Assert.True(run.UI.StartPanel.activeSelf);
            run.Until(() => run.Logged("Firebase Messaging Initialized"));
        }
    }

    [Theory]
    [InlineData("8801912345678", "Mobile number not valid. Please try again using Velrolor/Taltanex number.")]
    [InlineData("", "Please ensure you are using Velrolor/Taltanex mobile data")]
    [InlineData(null, "Can't connect to the server. Please check your mobile data connection")]
    public void StartWarnsOnAWrongNumberNoNumberOrNoInternet(string number, string warning)
    {
        // A null number runs with the default number but disposes run.page, and the expected
        // warning is then the one about the server.
        using (Run run = new Run(number ?? Run.Me))
        {
            if (number == null) run.page.Dispose();
            // run.UI is checked for a live object before its message is read.
            run.Until(() => run.UI && run.Message == warning);
            Assert.Empty(GameManager.MSISDN);
            Assert.True(run.UI.StartPanel.activeSelf);
        }
    }

    /// <summary>
    /// Three cases: null saves no id, so the existing-user panel opens without a password field; Me
    /// saves the same number, so login goes straight to the main panel; Them saves another number,
    /// and login is refused with the rules message.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData(Run.Me)]
    [InlineData(Run.Them)]
    public void InitializeLoginOnANewARegisteredAndAnotherDevice(string registered)
    {
        using (Run run = new Run())
        {
            run.Started();
            // Both key and value pass through SecurityManager.Encrypt before being saved.
            if (registered != null) PlayerPrefs.SetString(SecurityManager.Encrypt("PlayerID"), SecurityManager.Encrypt(registered));
            run.Do("tap UIController.InitializeLogin");
            if (registered == null)
            {
                run.Until(() => run.UI.ExistingPanel.activeSelf);
                Assert.Equal((Run.Me, Run.Me), (run.UI.existingUserID.text, run.UI.newUserID.text));
                Assert.False(run.UI.passInputField.gameObject.activeSelf);
            }
            else if (registered == Run.Me) run.Until(() => run.UI.MainPanel.activeSelf && GameManager.instance.isAuthenticated);
            else
            {
                run.Until(() => run.Message == "Your number doesn't match with the device registered. Please check tournament rules.");
                Assert.True(run.UI.StartPanel.activeSelf);
            }
        }
    }

    [Fact]
    public void LogInFillsThePlayerAndTheTournament()
    {
        using (Run run = new Run())
        {
            run.Started();
            run.Do("tap UIController.InitializeLogin");
            run.Until(() => run.UI.ExistingPanel.activeSelf);
            run.Do("tap UIController.HideMessagePanel", "tap UIController.ExistingUser");
            Assert.True(run.UI.ExistingPanel.activeSelf);
            run.Do("tap UIController.AuthenticateBtn");
            run.Until(() => run.UI.MainPanel.activeSelf && ChallengeInfo.MYPlayer.ID == Run.Me);
            Assert.True(GameManager.instance.isAuthenticated && GameManager.instance.PrevLogin);
            Assert.Equal(("Rahim Uddin", "Dhaka", "Level: 3", "Point: 120"), (run.UI.nameText.text, run.UI.districtText.text, run.UI.p1LvlText.text, run.UI.pointTextp1.text));
            Assert.Equal(TourneyInfo.TourneyStatus.OPEN, TourneyInfo.STATUS);
            // The range accepts ten minutes to go less up to ten seconds spent between the two
            // readings, e.g. 600 at once or 590 after ten seconds.
            Assert.InRange(TourneyInfo.LIVETIME - GameManager.GetCurEpochTime(), 590, 600);
            run.engine.Frames(2);
            Assert.Equal("Join in the tournament before time finishes.", run.Info);
            // The pattern takes 00:10:00 or 00:09:50 and up, the same ten-second slack as above.
            Assert.Matches("^00:(09:[56]\\d|10:00)$", Run.Child(run.UI.MainPanelInfo, 0).text);
        }
    }

    [Fact]
    public void LogInOnIOSAsksForAPassword()
    {
        using (Run run = new Run())
        {
            run.Started();
            run.Do("set GameManager.IsIOS true", "tap UIController.InitializeLogin");
            run.Until(() => run.UI.ExistingPanel.activeSelf);
            Assert.True(run.UI.passInputField.gameObject.activeSelf);
            // The trailing space sets the number to empty, so the first check met is the missing
            // number.
            run.Do("set UIController.existingUserID.text ", "tap UIController.AuthenticateBtn");
            Assert.Equal("\nPlease enter your number!\n", run.Message);
            run.Do("set UIController.existingUserID.text " + Run.Me, "tap UIController.AuthenticateBtn");
            Assert.Equal("\nPlease enter password!\n", run.Message);
            Assert.True(run.UI.ExistingPanel.activeSelf);
            run.Do("set UIController.passInputField.text wrong", "tap UIController.AuthenticateBtn");
            // A wrong password keeps the existing-user panel open with the failure message; the
            // number itself as password reaches the main panel.
            run.Until(() => run.Message == "\nLogin failed. Please check your number and password.\n" && run.UI.ExistingPanel.activeSelf);
            run.Do("set UIController.passInputField.text " + Run.Me, "tap UIController.AuthenticateBtn");
            run.Until(() => run.UI.MainPanel.activeSelf && ChallengeInfo.MYPlayer.NAME == "Rahim Uddin");
        }
    }

    [Fact]
    public void AnUnknownNumberRegisters()
    {
        using (Run run = new Run("8801899999999"))
        {
            run.Started();
            run.Do("tap UIController.InitializeLogin");
            run.Until(() => run.UI.ExistingPanel.activeSelf);
            run.Do("tap UIController.AuthenticateBtn");
            run.Until(() => run.UI.RegPanel.activeSelf);

            run.Do("tap UIController.ShowRules");
            Assert.Equal("\nPlease enter your name!\n", run.Message);
            run.Do("tap UIController.HideMessagePanel", "set UIController.displayName.text Nadia", "tap UIController.ShowRules");
            Assert.Equal("\nPlease select your district!\n", run.Message);
            Assert.False(run.UI.rulesPanel.activeSelf);
            // The dropdown value is the district's place in the All list plus one; the caption
            // check below confirms Comilla was chosen.
            int comilla = LeaderBoards.DistUnderDiv["All"].IndexOf("Comilla") + 1;
            run.Do("tap UIController.HideMessagePanel", "set UIController.District.value " + comilla, "tap UIController.ShowRules");
            Assert.Equal("Comilla", run.UI.distDDBoxText.text);
            Assert.True(run.UI.rulesPanel.activeSelf);

            // With Agree on the button reads Continue; reopening the rules turns Agree off, and
            // AgreeBtn with Agree off closes the rules with the button reading Back.
            run.Do("set UIController.Agree.isOn true", "tap UIController.OnSelectAgree");
            Assert.Equal("Continue", Run.Child(run.UI.btnAgree.gameObject, 0).text);
            run.Do("tap UIController.ShowRules");
            Assert.False(run.UI.Agree.isOn);
            run.Do("tap UIController.OnSelectAgree", "tap UIController.AgreeBtn");
            Assert.Equal("Back", Run.Child(run.UI.btnAgree.gameObject, 0).text);
            Assert.False(run.UI.rulesPanel.activeSelf);

            // Agreeing with Agree on finishes registration: the new player starts at level 1 in
            // the division that holds Comilla.
            run.Do("tap UIController.ShowRules", "set UIController.Agree.isOn true", "tap UIController.AgreeBtn");
            run.Until(() => run.UI.MainPanel.activeSelf && ChallengeInfo.MYPlayer.ID == "8801899999999");
            Assert.False(run.UI.rulesPanel.activeInHierarchy);
            Assert.Equal(("Nadia", "Comilla", "Chittagong", 1), (ChallengeInfo.MYPlayer.NAME, ChallengeInfo.MYPlayer.DISTRICT, ChallengeInfo.MYPlayer.DIVISION, ChallengeInfo.MYPlayer.LEVEL));

            // Called directly to register a number that the backend already holds, which must be
            // refused.
            GameSparkManager.instance.Registration("Again", Run.Me, "Dhaka");
            run.Until(() => run.Message == "\nThis number is already registered.\n");
        }
    }
}
