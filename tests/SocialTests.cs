/*
 * Covers the social features, with FB and Server.GameServer set up by the test. It checks the
 * friends list and visiting a friend's town, the staged Facebook quests with their gem gifts, and
 * the FileLoader that fetches banner files, keeps them on disk and restores them. A visit swaps
 * Player.Active to the friend's loaded town and unloads the home views until a main-interface
 * button returns home. Downloads finish only as Engine.Advance moves time on.
 */
using System.IO;
using Facebook.Unity;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Networking;
using Mimenia.SDK.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stations;

public class SocialTests
{
    const int Gems = 2;

    [Fact]
    public void FriendsAreListedWithoutBotsAndAVisitLoadsTheFriendsTownUntilHome()
    {
        var player = Town.Start();
        player.level = 5;
        // Only ann has a save on the server; bob has none, which sets bob's status below.
        Server.GameServer.Upload("ann", "{\"level\": 7, \"items\": {}, \"tasks\": [], \"entities\": [ { \"e\": 7, \"id\": 1, \"p\": [ 3, 0, 3 ] } ]}");
        FB.AccountId = "me";
        FB.AccountFriends["ann"] = "Ann";
        FB.AccountFriends["bob"] = "Bob";
        var window = GUIManager.Instance.GetWindow<UIFriendsInterface>();
        var list = (GUIList) window.Get("friendsList");

        Press(UIMainInterface.MainInterface, "friendsButton");
        // Nobody is signed in yet, so the list is empty.
        Assert.Equal(0, list.Count);
        Press(window, "facebookButton");
        // A bot is put first to check that the listing skips it.
        SocialManager.friends.Insert(0, new SocialManager.SocialData {id = "james", name = "James", isBot = true});
        window.Close();
        UIFriendsInterface.Show();
        Assert.Equal(2, list.Count);
        Assert.Equal(("Ann", "Bob"), (((Text) list.entries[0].Get("name")).text, ((Text) list.entries[1].Get("name")).text));
        // Index 2 is Bob, since James sits at 0 and Ann at 1. With no save on the server, Bob is
        // marked as missing from the database.
        Assert.Equal(SocialManager.SocialData.SaveStatus.NotExistInDb, SocialManager.friends[2].Status);
        Assert.Same(list.entries[1], window.GetFriend("bob"));

        Press(list.entries[0], "inviteButton");
        var friend = Player.Active;
        // The active player is ann's town at her saved level 7, not the current player.
        Assert.Equal((false, 7, "ann"), (friend.IsCurrent(), friend.level, Players.ActiveOrLoading.UserId));
        Assert.NotNull(friend.Entities.GetEntity("tree").ViewGameObject);
        // The home town's views stay unloaded during the visit.
        Assert.Null(player.Entities.GetEntity("mill").ViewGameObject);
        Assert.False(window.IsOpened);

        Press(UIMainInterface.MainInterface, "shopButton");
        Assert.Same(player, Player.Active);
        Assert.NotNull(player.Entities.GetEntity("mill").ViewGameObject);
        // After returning home, the visited player object tests false.
        Assert.False(friend);

        // An answer that comes once the entry shows another friend visits the friend asked.
        var ann = SocialManager.friends[1];
        // With a pending status, the invite waits for the server's answer instead of visiting at
        // once.
        ann.Status = SocialManager.SocialData.SaveStatus.WaitingForResponse;
        UIFriendsInterface.Show();
        Press(list.entries[0], "inviteButton");
        // Removing ann and reopening makes entry 0 show Bob, yet the later answer must still go to
        // ann.
        SocialManager.friends.Remove(ann);
        window.Close();
        UIFriendsInterface.Show();
        ann.ServerResponse(SocialManager.SocialData.SaveStatus.Available);
        Assert.Equal("ann", Players.ActiveOrLoading.UserId);
    }

    [Fact]
    public void EachFacebookQuestGivesItsGemsOnceAndTheStageIsSaved()
    {
        var player = Town.Start();
        var quests = GUIManager.Instance.GetWindow<UISuperFriendly>();
        var gift = GUIManager.Instance.GetWindow<UIGemsGift>();
        quests.Open();

        // Pressed before any account exists, the first quest does nothing.
        Press(quests.buttons[0], "button");
        FB.AccountId = "me";
        Press(quests.buttons[0], "button");
        Assert.Equal((0, true), (UISuperFriendly.QuestStage, SocialManager.facebookLoggedIn));
        Press(quests.buttons[0], "button");
        Assert.True(gift.IsOpened);
        Press(gift, "takeButton");
        Press(quests.buttons[0], "button");
        // Gems rise from the starting 20 to 25 and the label follows. The stage moves on only
        // after the gift is taken and the button is pressed again.
        Assert.Equal((1, 25, "25"), (UISuperFriendly.QuestStage, player.Items.ItemCount(Gems), Town.Label(Gems)));

        Press(quests.buttons[1], "button");
        Press(gift, "takeButton");
        // The forum quest adds 3 gems and opens the forum link.
        Assert.Equal((2, 28), (UISuperFriendly.QuestStage, player.Items.ItemCount(Gems)));
        Assert.Contains(Mimenia.SDK.Config.BundleManager.forumLink, Application.OpenedURLs);

        // Too few friends: an invitation goes out and the window closes.
        Press(quests.buttons[2], "button");
        // With too few friends, an app request is sent and the stage stays at 2.
        Assert.Equal((2, 1, false), (UISuperFriendly.QuestStage, FB.AppRequests.Count, quests.IsOpened));
        FB.AccountFriends["ann"] = "Ann";
        FB.AccountFriends["bob"] = "Bob";
        // Logging in again loads the two added friends so the quest can be met.
        SocialManager.FacebookLogin(null);
        quests.Open();
        Press(quests.buttons[2], "button");
        Press(gift, "takeButton");
        // The friends quest gives 10 gems, taking the total from 28 to 38.
        Assert.Equal((3, 38), (UISuperFriendly.QuestStage, player.Items.ItemCount(Gems)));

        // A friend's town, visited, leaves the player's stage as it was; a pause then keeps the player's own town.
        Server.GameServer.Upload("ann", "{\"level\": 7, \"items\": {}, \"tasks\": [], \"entities\": []}");
        quests.Close();
        UIFriendsInterface.Show();
        Press(((GUIList) GUIManager.Instance.GetWindow<UIFriendsInterface>().Get("friendsList")).entries[0], "inviteButton");
        // Visiting a town leaves the player's quest stage unchanged.
        Assert.Equal(("ann", 3), (Player.Active.UserId, UISuperFriendly.QuestStage));

        Engine.Pause(true);
        // Loading after the pause brings back the player's own town, not ann's, with every quest
        // done.
        Assert.Equal((player.UserId, true), (Town.Start(true).UserId, UISuperFriendly.QuestDone));
    }

    [Fact]
    public void FileLoaderDownloadsKeepsAndReloadsItsFiles()
    {
        Town.Start();
        var quests = GUIManager.Instance.GetWindow<UISuperFriendly>();
        quests.Open();
        // One second lets the banner download finish.
        Engine.Advance(1);

        Assert.True(quests.bannerButton.gameObject.activeSelf);
        Assert.Equal("more_games.png", quests.myFile.fileName);
        string kept = Path.Combine(Application.persistentDataPath, "Loaded", "banners", "more_games.png");
        // The kept copy matches the file in the test data folder byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Data", "Files", "more_games.png")), File.ReadAllBytes(kept));
        quests.bannerButton.onClick.Invoke();
        Assert.Equal("http://studio.example/games", Application.OpenedURLs[0]);

        var loader = new FileLoader("banners/", quests, "file:///nowhere/");
        // The base URL is unreachable, so everything this loader has must come from the list saved
        // in PlayerPrefs and the kept files.
        loader.Deserialize(PlayerPrefs.GetString("banner_files"));
        Assert.Equal(2, loader.files.Count);
        Assert.True(loader.getFile("more_games.png").loaded);
        // Asking for a known name returns the kept entry without adding another.
        Assert.Equal(2, loader.files.Count);
        Assert.Equal(File.ReadAllBytes(kept), loader.getFile("more_games.png").asTexture.EncodeToPNG());

        // One file to fetch: the loader reports done only once it is kept.
        var reports = new System.Collections.Generic.List<bool>();
        var fresh = new FileLoader("fresh/", quests, ServerConfig.FILE_SERVER);
        var picture = fresh.getFile("more_games.png");
        // Clear drops the loaded state, so UpdateFiles has to fetch the file again.
        picture.Clear();
        fresh.UpdateFiles(reports.Add);
        // The first report is false at once; true comes only after the download is kept.
        Assert.Equal(new[] { false }, reports);
        Engine.Advance(2);
        Assert.Equal(new[] { false, true }, reports);
        Assert.True(picture.loaded);

        // A file missing from the server fails through the loader's error path.
        bool? ok = null;
        // The server lacks this file, so after six seconds the callback receives false.
        loader.DownloadFile(loader.getFile("banners.json", FileType.NONE), _ok => ok = _ok);
        Engine.Advance(6);
        Assert.Equal(false, ok);
    }
}
