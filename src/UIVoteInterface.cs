/*
 * Rating prompt window. Show opens it unless a cutscene is active, and LoadData stores a deferred
 * action that calls the caller's Vote and then opens the link from BundleManager.AppLink. That
 * action runs in OnClose, so only the vote button, which just closes, triggers it. The close
 * button and a tutorial opening clear it before closing. The no button composes a support mail
 * instead.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

public class UIVoteInterface : WindowBase
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Button noButton;
    [SerializeField] private Button voteButton;

    private event Action onClose;

    public override void OnOpen()
    {
        closeButton.onClick.AddListener(() =>
        {
            onClose = null;
            Close();
        });
        noButton.onClick.AddListener(MakeReport);

        voteButton.onClick.AddListener(() => { Close(); });

        UITutorialInterface.onTutorialOpen += OnTutorialOpen;
    }

    private void OnTutorialOpen(WindowBase obj)
    {
        onClose = null;
        Close();
    }

    public override void OnClose()
    {
        // The stored action is invoked, then cleared so a later close does not repeat it.
        onClose?.Invoke();
        onClose = null;
        UITutorialInterface.onTutorialOpen -= OnTutorialOpen;
        closeButton.onClick.RemoveAllListeners();
        voteButton.onClick.RemoveAllListeners();
        noButton.onClick.RemoveAllListeners();
    }

    void MakeReport()
    {
        string address = UISettingsInterface.eMail;

        string subject = Mimenia.SDK.Tools.StringUtils.EscapeURL("help to " + Player.Current.UserId);
        string data1 = PlayerPrefs.GetString("data_0");
        // The body holds localized prompts, the bundle identifier, version, revision and platform,
        // the device IMEI and the saved data_0 preference, all URL-escaped for the mailto link.
        string body = Mimenia.SDK.Tools.StringUtils.EscapeURL(Language.Get("report_write") + "\r\n\r\n\r\n" + Language.Get("report_not_erase") + "\r\n\r\n" +
                  Mimenia.SDK.Config.CurrentBundle.identifier + " v." + Mimenia.SDK.Config.CurrentBundle.version +
                  " (" + Mimenia.SDK.Config.CurrentBundle.revision + ") - " + Mimenia.SDK.Config.CurrentBundle.platform + "\n" +
                  Player.Current.IMEI + "\r\n\r\n" + data1);

        string url = "mailto:" + address + "?subject=" + subject + "&body=" + body;
        Application.OpenURL(url);
    }

    public void LoadData(Action Vote)
    {
        Open();

        // Set after Open, so this is the callback in effect when the window later closes.
        onClose = () =>
        {
            Vote();
            Mimenia.SDK.Tools.NativeTools.OpenURL(Mimenia.SDK.Config.BundleManager.AppLink());
        };
    }

    public static void Show(Action Vote)
    {
        if (!QuestActions.IsCutsceneActive())
        {
            GUIManager.Instance.GetWindow<UIVoteInterface>().LoadData(Vote);
        }
    }
}
