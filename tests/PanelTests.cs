/*
 * Checks two screens: the champion certificate, whose sprite, name, place and message text depend
 * on which champion flag the player has, and the message panel with its plain OK or its exit
 * question. Tests drive a logged-in or started Run and read texts through Run.Child along child
 * index paths.
 */
using UnityEngine;
using Xunit;

public class PanelTests
{
    [Fact]
    public void CertificateOfEachChampionLevel()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            // The tournament is set FINISHED with the player a divisional champion, which must
            // show the certificate in place of the main panel.
            run.World("FINISHED", me: ",\"DIVCHAMP\":true");
            Assert.True(run.UI.CertificatePanel.activeSelf && !run.UI.MainPanel.activeSelf && run.UI.btnCertificate.gameObject.activeSelf);
            // By the asserts below sprite 1 is divisional, 2 national and 0 district; the printed
            // name is the first word of the player's name.
            Assert.Equal((run.UI.cfSprites[1], "Rahim"), (run.UI.cfImage.sprite, run.UI.p1CrtfktName.text));
            Assert.Equal(LeaderBoards.GetDisDivBanglaName("Dhaka"), run.UI.p1CrtfktDisDiv.text);

            // One frame is run after the taps so that sharing and saving have logged before the
            // log and the message are read.
            run.Do("tap UIController.ShareCertificate", "tap UIController.DownloadCertificate", "frames 1");
            Assert.True(run.Logged("ShareScreenshot DivisionalChampionCertificate (110, 654.416, 862, 613.168)"));
            Assert.True(run.Logged("SaveScreenshot DivisionalChampionCertificate (110, 654.416, 862, 613.168)"));
            Assert.Equal("Certificate saved in your camera image folder.", run.Message);

            run.Do("tap UIController.HideCertificate");
            Assert.True(run.UI.MainPanel.activeSelf && !run.UI.CertificatePanel.activeSelf);
            run.Do("set ChallengeInfo.MYPlayer.DIVCHAMP false", "set ChallengeInfo.MYPlayer.NATCHAMP true", "tap UIController.ShowCertificate");
            Assert.Equal((run.UI.cfSprites[2], ""), (run.UI.cfImage.sprite, run.UI.p1CrtfktDisDiv.text));
            run.Do("set ChallengeInfo.MYPlayer.NATCHAMP false", "set ChallengeInfo.MYPlayer.DISCHAMP true", "tap UIController.ShowCertificate");
            Assert.Equal(run.UI.cfSprites[0], run.UI.cfImage.sprite);
            Assert.Equal(LeaderBoards.GetDisDivBanglaName("Dhaka") + " \u2020Rjvi", run.UI.p1CrtfktMsg.text);
            run.Do("set ChallengeInfo.MYPlayer.DISCHAMP false", "tap UIController.ShowCertificate");
            Assert.False(run.UI.cfImage.gameObject.activeSelf || run.UI.btnShareCertificate.interactable);
        }
    }

    [Fact]
    public void MessagesAndTheExitQuestion()
    {
        using (Run run = new Run())
        {
            run.Started();
            Transform buttons = run.UI.MessagePanel.transform.GetChild(0).GetChild(2);
            run.Do("tap UIController.SetMessage Title Body");
            Assert.Equal(("Title", "Body", "OK"), (Run.Child(run.UI.MessagePanel, 0, 0, 0).text, run.Message, Run.Child(buttons.gameObject, 0, 0).text));
            Assert.False(buttons.GetChild(1).gameObject.activeSelf);
            // The message box moves in over frames, so the test waits for y to reach 0; hiding it
            // puts it back at -2000 at once.
            run.Until(() => run.UI.refference.messageBox.position.y == 0);

            run.Do("tap UIController.HideMessagePanel");
            Assert.Null(run.Message);
            Assert.Equal(-2000, run.UI.refference.messageBox.position.y);

            // Escape turns the same panel into an exit question: the first button reads Cancel and
            // the second, hidden for a plain message, appears.
            run.Do("key Escape");
            Assert.Equal("\nDo you want to exit the game?\n", run.Message);
            Assert.Equal("Cancel", Run.Child(buttons.gameObject, 0, 0).text);
            Assert.True(buttons.GetChild(1).gameObject.activeSelf);
            run.Do("tap UIController.Exit");
            Assert.True(run.engine.Quit);
        }
    }
}
