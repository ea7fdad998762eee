using Facebook.Unity;
using Mimenia.SDK;
using Mimenia.SDK.Config;
using Mimenia.SDK.GUI;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    static void Click(object _window, string _button)
    {
        ((Component) _window.Get(_button)).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void SettingsToggleSoundSwitchLanguageSignInAndOpenLinks()
    {
        Town.Start();
        UISettingsInterface.Show();
        var settings = GUIManager.Instance.GetWindow<UISettingsInterface>();

        Click(settings, "soundButton");
        Click(settings, "musicButton");
        Click(settings, "musicButton");
        Assert.False(SoundManager.sfx);
        Assert.True(SoundManager.music);
        Assert.False(((SpriteToggle) settings.Get("soundButton")).Active);

        Click(settings, "rusButton");
        Assert.Equal(LanguageCode.RU, Language.CurrentLanguage);
        Assert.Equal("Скоро!", Language.Get("comingsoon"));
        Assert.True(((GameObject) settings.Get("rusButton").Get("mark")).activeSelf);
        Assert.False(((GameObject) settings.Get("engButton").Get("mark")).activeSelf);
        Click(settings, "engButton");

        Click(settings, "forumButton");
        Click(settings, "helpButton");
        Click(settings, "settingsButton");
        Assert.Equal(BundleManager.forumLink, Application.OpenedURLs[0]);
        Assert.StartsWith("mailto:" + UISettingsInterface.eMail + "?subject=help%20to%20" + Player.Current.UserId, Application.OpenedURLs[1]);
        Assert.Contains(StringUtils.EscapeURL(CurrentBundle.fullInfo), Application.OpenedURLs[1]);
        Assert.Equal("http://studio.example/privacy.html", Application.OpenedURLs[2]);

        Click(settings, "infoButton");
        var info = GUIManager.Instance.GetWindow<UISystemInfo>();
        Assert.True(info.IsOpened);
        Assert.Equal(CurrentBundle.fullInfo, ((Text) info.Get("infoText")).text);

        // Nobody to sign in as: the window closes and nobody is signed in; with an account the sign-in holds.
        Click(settings, "facebookButton");
        Assert.False(settings.IsOpened);
        Assert.False(SocialManager.facebookLoggedIn);
        FB.AccountId = "me";
        UISettingsInterface.Show();
        Click(settings, "facebookButton");
        Assert.True(SocialManager.facebookLoggedIn);
        UISettingsInterface.Show();
        Click(settings, "facebookButton");
        Assert.False(SocialManager.facebookLoggedIn);
    }

    [Fact]
    public void VoteOpensTheStoreAndRunsItsCallbackOnlyWhenVoted()
    {
        Town.Start();
        var vote = GUIManager.Instance.GetWindow<UIVoteInterface>();
        int voted = 0;

        UIVoteInterface.Show(() => voted++);
        Click(vote, "noButton");
        Assert.StartsWith("mailto:" + UISettingsInterface.eMail, Application.OpenedURLs[0]);
        Assert.Contains(StringUtils.EscapeURL(CurrentBundle.identifier + " v." + CurrentBundle.version), Application.OpenedURLs[0]);
        Click(vote, "closeButton");
        Assert.Equal(0, voted);
        Assert.Single(Application.OpenedURLs);

        UIVoteInterface.Show(() => voted++);
        Click(vote, "voteButton");
        Assert.False(vote.IsOpened);
        Assert.Equal(1, voted);
        Assert.Equal(BundleManager.AppLink(), Application.OpenedURLs[1]);

        QuestActions.CutsceneActive = true;
        UIVoteInterface.Show(() => voted++);
        QuestActions.CutsceneActive = false;
        Assert.False(vote.IsOpened);
    }
}
