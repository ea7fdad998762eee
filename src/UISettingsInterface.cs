/*
 * Settings window with sound and music toggles, a language picker, a social login button, and
 * info, forum, help and web-page buttons. Awake wires the lasting listeners once. Each language
 * button marks itself as the single highlighted button and switches the game language, and each
 * toggle flips SoundManager state and then reads it back. OnOpen adds the forum, help and web-page
 * listeners and runs Init, which syncs the toggles, the language highlight and the social button's
 * look with the current state. OnClose removes those three listeners again. The social button logs
 * out or starts a login, then closes the window.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsInterface : WindowBase
{
    [SerializeField] private Button closeButton;

    [SerializeField] private SpriteToggle soundButton;
    [SerializeField] private SpriteToggle musicButton;
    [SerializeField] private Button facebookButton;
    [SerializeField] private Button forumButton;
    [SerializeField] private Button helpButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private LanguageToggleButton rusButton;
    [SerializeField] private LanguageToggleButton engButton;
    [SerializeField] private LanguageToggleButton esButton;
    [SerializeField] private LanguageToggleButton deButton;
    [SerializeField] private LanguageToggleButton korButton;
    [SerializeField] private LanguageToggleButton frButton;
    [SerializeField] private LanguageToggleButton jaButton;
    [SerializeField] private LanguageToggleButton chButton;
    [SerializeField] private LanguageToggleButton itButton;
    [SerializeField] private LanguageToggleButton ptButton;
    [SerializeField] private LanguageToggleButton thButton;
    [SerializeField] private LanguageToggleButton nlButton;
    [SerializeField] private LanguageToggleButton twButton;
    [SerializeField] private Button infoButton;
    /// <summary>
    /// Support mail address, read by Help here and by the vote window's report.
    /// </summary>
    [SerializeField] public static string eMail = "support@studio.example";

    protected override void Awake()
    {
        // Runs the WindowBase setup before this window adds its own listeners.
        base.Awake();
        // Added once per instance in Awake, unlike the forum, help and web-page listeners that
        // OnOpen adds and OnClose removes.
        closeButton.onClick.AddListener(Close);
        infoButton.onClick.AddListener(() =>
        {
            GUIManager.Instance.GetWindow<UISystemInfo>()
                .Show(Mimenia.SDK.Config.CurrentBundle.fullInfo);
        });

        facebookButton.onClick.AddListener(() =>
        {
            // Sprites are collected at click time, but the login branch recolors them only when
            // the login callback runs.
            var sprites = facebookButton.GetComponentsInChildren<SpriteRenderer>();

            // When already logged in, the click logs out and resets the sprites to UINormal.
            // Otherwise it logs in and sets them to Grayscale in the login callback.
            if (SocialManager.facebookLoggedIn)
            {
                SocialManager.FacebookLogout();

                foreach (var s in sprites)
                {
                    s.material = Materials.Get(MaterialType.UINormal);
                }
            }
            else
            {
                SocialManager.FacebookLogin(() =>
                {
                    foreach (var s in sprites)
                    {
                        s.material = Materials.Get(MaterialType.Grayscale);
                    }
                });
            }

            // Closes right after starting logout or login, without waiting for the login callback.
            Close();
        });


        // SwitchLanguage updates the button highlight first; Language.SwitchLanguage then changes
        // the game language.
        engButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.EN);
            Language.SwitchLanguage(LanguageCode.EN);
        });

        rusButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.RU);
            Language.SwitchLanguage(LanguageCode.RU);
        });

        esButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.ES);
            Language.SwitchLanguage(LanguageCode.ES);
        });

        deButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.DE);
            Language.SwitchLanguage(LanguageCode.DE);
        });

        korButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.KO);
            Language.SwitchLanguage(LanguageCode.KO);
        });


        frButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.FR);
            Language.SwitchLanguage(LanguageCode.FR);
        });

        jaButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.JA);
            Language.SwitchLanguage(LanguageCode.JA);
        });

        ptButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.PT);
            Language.SwitchLanguage(LanguageCode.PT);
        });

        chButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.ZH);
            Language.SwitchLanguage(LanguageCode.ZH);
        });

        itButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.IT);
            Language.SwitchLanguage(LanguageCode.IT);
        });

        thButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.TH);
            Language.SwitchLanguage(LanguageCode.TH);
        });

        nlButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.NL);
            Language.SwitchLanguage(LanguageCode.NL);
        });

        twButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SwitchLanguage(LanguageCode.TW);
            Language.SwitchLanguage(LanguageCode.TW);
        });

        // Init gives each button its label, which is the enum name such as EN, except for two
        // buttons given the literal letters S and T.
        engButton.Init(LanguageCode.EN.ToString());
        rusButton.Init(LanguageCode.RU.ToString());
        esButton.Init(LanguageCode.ES.ToString());
        deButton.Init(LanguageCode.DE.ToString());
        korButton.Init(LanguageCode.KO.ToString());
        frButton.Init(LanguageCode.FR.ToString());
        jaButton.Init(LanguageCode.JA.ToString());
        ptButton.Init(LanguageCode.PT.ToString());
        chButton.Init("S");
        itButton.Init(LanguageCode.IT.ToString());
        thButton.Init(LanguageCode.TH.ToString());
        nlButton.Init(LanguageCode.NL.ToString());
        twButton.Init("T");

        // Flips sfx in SoundManager, then reads the flag back so the toggle shows the state
        // actually stored.
        soundButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.ToggleSound(!SoundManager.sfx);
            soundButton.Active = SoundManager.sfx;
        });

        musicButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Same pattern as sound: toggle, then mirror SoundManager.music.
            SoundManager.ToggleMusic(!SoundManager.music);
            musicButton.Active = SoundManager.music;
        });
    }

    private void Forums()
    {
        // Opens the forum link configured in BundleManager.
        NativeTools.OpenURL(Mimenia.SDK.Config.BundleManager.forumLink);
    }

    /// <summary>
    /// Builds a mailto link to the support address with the player id in the subject, and opens it
    /// through NativeTools.
    /// </summary>
    private void Help()
    {


        string address = eMail;

        // Subject and body are URL-escaped separately because each goes into a mailto query
        // parameter.
        string subject = StringUtils.EscapeURL("help to " + Player.Current.UserId);
        string data1 = PlayerPrefs.GetString("data_0");
        // The body holds two localized prompts, the bundle's full info string and the data_0
        // preference, separated by blank CRLF lines.
        string body = StringUtils.EscapeURL(Language.Get("report_write") + "\r\n\r\n\r\n" + Language.Get("report_not_erase") + "\r\n\r\n" +
                  Mimenia.SDK.Config.CurrentBundle.fullInfo + "\r\n\r\n" + data1);

        // With subject S and body B, the link reads mailto:address?subject=S&body=B.
        string url = "mailto:" + address + "?subject=" + subject + "&body=" + body;
        NativeTools.OpenURL(url);
    }

    private void OpenSettings()
    {
        NativeTools.OpenURL("http://studio.example/privacy.html");
    }

    /// <summary>
    /// Clears every language button, then enables the one whose case matches code, so at most one
    /// stays highlighted.
    /// </summary>
    private void SwitchLanguage(LanguageCode code)
    {
        rusButton.SetActive(false);
        engButton.SetActive(false);
        esButton.SetActive(false);
        korButton.SetActive(false);
        deButton.SetActive(false);
        frButton.SetActive(false);
        jaButton.SetActive(false);
        ptButton.SetActive(false);
        chButton.SetActive(false);
        itButton.SetActive(false);
        thButton.SetActive(false);
        nlButton.SetActive(false);
        twButton.SetActive(false);

        switch (code)
        {
            case LanguageCode.RU:
                rusButton.SetActive(true);
                break;
            case LanguageCode.EN:
                engButton.SetActive(true);
                break;
            case LanguageCode.DE:
                deButton.SetActive(true);
                break;
            case LanguageCode.KO:
                korButton.SetActive(true);
                break;
            case LanguageCode.FR:
                frButton.SetActive(true);
                break;
            case LanguageCode.JA:
                jaButton.SetActive(true);
                break;
            case LanguageCode.PT:
                ptButton.SetActive(true);
                break;
            case LanguageCode.ZH:
                chButton.SetActive(true);
                break;
            case LanguageCode.IT:
                itButton.SetActive(true);
                break;
            case LanguageCode.ES:
                esButton.SetActive(true);
                break;
            case LanguageCode.TH:
                thButton.SetActive(true);
                break;
            case LanguageCode.NL:
                nlButton.SetActive(true);
                break;
            case LanguageCode.TW:
                twButton.SetActive(true);
                break;
            // Any code without its own case falls back to highlighting the English button.
            default:
                engButton.GetComponent<LanguageToggleButton>().SetActive(true);
                break;
        }
    }


    /// <summary>
    /// Runs on each open: toggles come from SoundManager, the language highlight from
    /// Language.CurrentLanguage, and the social button's look from Player.FBAvailible.
    /// </summary>
    private void Init()
    {
        soundButton.Active = SoundManager.sfx;
        musicButton.Active = SoundManager.music;

        SwitchLanguage(Language.CurrentLanguage);

        // When unavailable, every child Image is grayscaled and stops receiving raycasts so clicks
        // no longer hit them; the else branch restores both.
        if (!Player.FBAvailible)
        {
            var images = facebookButton.GetComponentsInChildren<Image>();

            foreach (var image in images)
            {
                image.raycastTarget = false;
                image.material = Materials.Get(MaterialType.Grayscale);
            }
        }
        else
        {
            var images = facebookButton.GetComponentsInChildren<Image>();

            foreach (var image in images)
            {
                image.raycastTarget = true;
                image.material = Materials.Get(MaterialType.UINormal);
            }
        }
    }

    /// <summary>
    /// Opens the window instance held by GUIManager.
    /// </summary>
    public static void Show()
    {
        GUIManager.Instance.GetWindow<UISettingsInterface>().Open();
    }

    public override void OnOpen()
    {
        // Listeners added here are removed in OnClose, so reopening does not stack them.
        forumButton.onClick.AddListener(Forums);
        helpButton.onClick.AddListener(Help);
        settingsButton.onClick.AddListener(OpenSettings);
        Init();
    }

    public override void OnClose()
    {
        // RemoveAllListeners drops only runtime listeners, which matches the three added in
        // OnOpen.
        forumButton.onClick.RemoveAllListeners();
        helpButton.onClick.RemoveAllListeners();
        settingsButton.onClick.RemoveAllListeners();
    }
}
