using Mimenia.SDK.GUI;
using Mimenia.SDK.Networking;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.BannerRouter
{
    /// <summary>
    /// A window with a banner from the banner server: the list "banners.json" names each banner's picture and link;
    /// the files are kept by a FileLoader whose list is saved in the preferences.
    /// </summary>
    public class BannerRouterWindow : WindowBase
    {
        private const string ListName = "banners.json";
        private const string PrefsKey = "banner_files";

        public Button bannerButton;

        public JsonArray banners { get; private set; }
        public LoadedFile myFile { get; private set; }

        private FileLoader loader;
        private string link;

        /// <summary>
        /// Made on first use with the kept list, as a window below may not call this Awake.
        /// </summary>
        private FileLoader Loader
        {
            get
            {
                if (loader == null)
                {
                    loader = new FileLoader("banners/", this, ServerConfig.FILE_SERVER);
                    loader.Deserialize(PlayerPrefs.GetString(PrefsKey, string.Empty));
                    bannerButton.onClick.AddListener(() => NativeTools.OpenURL(link));
                }
                return loader;
            }
        }

        /// <summary>
        /// Takes the list again from the server when forced (or when none is kept), then shows the first banner
        /// once its picture is kept.
        /// </summary>
        public void UpdateBanners(bool _force)
        {
            LoadedFile list = Loader.getFile(ListName, FileType.NONE);
            if (_force || !list.loaded)
                Loader.DownloadFile(list, _ok => ListLoaded(list));
            else
                ListLoaded(list);
        }

        private void ListLoaded(LoadedFile _list)
        {
            banners = JsonArray.FromJson(_list.asString);
            if (banners == null || banners.Count == 0)
                return;

            JsonObject banner = (JsonObject) banners[0];
            link = banner.Get<string>("url");
            loader.Actualize(false);
            _list.fileActual = true;
            myFile = loader.getFile(banner.Get<string>("image"));
            myFile.fileActual = true;
            loader.DelNonActual();
            loader.UpdateFiles(_done =>
            {
                PlayerPrefs.SetString(PrefsKey, loader.Serialize());
                bannerButton.gameObject.SetActive(myFile.loaded);
            });
        }
    }
}
