/*
 * Presses the buttons of the settings and vote windows and checks the shared state they change.
 * That state is the sound flags, the language, the sign-in and the URLs recorded in
 * Application.OpenedURLs in press order. Press comes from Stations through the static import.
 */
using Facebook.Unity;
using Mimenia.SDK;
using Mimenia.SDK.Config;
using Mimenia.SDK.GUI;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stations;

public class SettingsTests
{
    [Fact]
    public void SettingsToggleSoundSwitchLanguageSignInAndOpenLinks()
    {
        Town.Start();
        UISettingsInterface.Show();
        var settings = GUIManager.Instance.GetWindow<UISettingsInterface>();

        Press(settings, "soundButton");
        Press(settings, "musicButton");
        // Music is pressed twice so it ends on, while sound, pressed once, stays off.
        Press(settings, "musicButton");
        Assert.False(SoundManager.sfx);
        Assert.True(SoundManager.music);
        Assert.False(((SpriteToggle) settings.Get("soundButton")).Active);

        Press(settings, "rusButton");
        Assert.Equal(LanguageCode.RU, Language.CurrentLanguage);
        Assert.Equal("Скоро!", Language.Get("comingsoon"));
        Assert.True(((GameObject) settings.Get("rusButton").Get("mark")).activeSelf);
        Assert.False(((GameObject) settings.Get("engButton").Get("mark")).activeSelf);
        // English is set back so later text checks read English strings.
        Press(settings, "engButton");

        Press(settings, "forumButton");
        Press(settings, "helpButton");
        Press(settings, "settingsButton");
        Assert.Equal(BundleManager.forumLink, Application.OpenedURLs[0]);
        // The help mail's subject carries the player's id, and the escaped bundle info appears
        // elsewhere in the same link.
        Assert.StartsWith("mailto:" + UISettingsInterface.eMail + "?subject=help%20to%20" + Player.Current.UserId, Application.OpenedURLs[1]);
        Assert.Contains(StringUtils.EscapeURL(CurrentBundle.fullInfo), Application.OpenedURLs[1]);
        // The three links are in press order: forum, help mail, then privacy page.
        Assert.Equal("http://studio.example/privacy.html", Application.OpenedURLs[2]);

        Press(settings, "infoButton");
        var info = GUIManager.Instance.GetWindow<UISystemInfo>();
        Assert.True(info.IsOpened);
        Assert.Equal(CurrentBundle.fullInfo, ((Text) info.Get("infoText")).text);

        // Nobody to sign in as: the window closes and nobody is signed in; with an account the sign-in holds.
        Press(settings, "facebookButton");
        // With no FB.AccountId the sign-in fails, but the window still closes.
        Assert.False(settings.IsOpened);
        Assert.False(SocialManager.facebookLoggedIn);
        FB.AccountId = "me";
        UISettingsInterface.Show();
        Press(settings, "facebookButton");
        Assert.True(SocialManager.facebookLoggedIn);
        UISettingsInterface.Show();
        // A further press while signed in signs out, so the button toggles.
        Press(settings, "facebookButton");
        Assert.False(SocialManager.facebookLoggedIn);
    }

    [Fact]
    public void VoteOpensTheStoreAndRunsItsCallbackOnlyWhenVoted()
    {
        Town.Start();
        var vote = GUIManager.Instance.GetWindow<UIVoteInterface>();
        int voted = 0;

        UIVoteInterface.Show(() => voted++);
        // The no button opens a feedback mail naming the app and its version, not the store.
        Press(vote, "noButton");
        Assert.StartsWith("mailto:" + UISettingsInterface.eMail, Application.OpenedURLs[0]);
        Assert.Contains(StringUtils.EscapeURL(CurrentBundle.identifier + " v." + CurrentBundle.version), Application.OpenedURLs[0]);
        Press(vote, "closeButton");
        Assert.Equal(0, voted);
        // Closing opened nothing and ran no callback.
        Assert.Single(Application.OpenedURLs);

        UIVoteInterface.Show(() => voted++);
        Press(vote, "voteButton");
        Assert.False(vote.IsOpened);
        Assert.Equal(1, voted);
        Assert.Equal(BundleManager.AppLink(), Application.OpenedURLs[1]);

        QuestActions.CutsceneActive = true;
        // While a cutscene runs, Show does nothing, and the window stays shut after the flag
        // clears.
        UIVoteInterface.Show(() => voted++);
        QuestActions.CutsceneActive = false;
        Assert.False(vote.IsOpened);
    }
}
