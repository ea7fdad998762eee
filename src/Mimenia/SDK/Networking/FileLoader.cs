/*
 * Keeps a list of LoadedFile entries stored under a folder in Unity's persistent data path,
 * downloads their content through WWW coroutines run on the owning MonoBehaviour, and saves the
 * list as a JSON array. getFile finds or creates an entry, and Deserialize rebuilds entries from
 * saved JSON. UpdateFiles gathers files not yet loaded into needUpdate, and WhenLoaded takes them
 * one at a time. Each finished download calls WhenLoaded again, so downloads run one after
 * another, and an empty queue sends control back to UpdateFiles for another pass. The changed flag
 * tells Serialize when its cached JSON string is stale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Mimenia.SDK.Networking
{

    public class FileLoader : ISerializable<string>
    {
        public List<LoadedFile> files = new List<LoadedFile>();
        List<LoadedFile> needUpdate;

        string serverURL = string.Empty;
        /// <summary>
        /// basePath is built from persistentDataPath, then this segment, then folder, for example
        /// persistentDataPath + "/Loaded/" + "twist".
        /// </summary>
        private readonly string baseFolder = "/Loaded/";
        private string folder = string.Empty;

        private Action<bool> _isDone;
        private MonoBehaviour owner;

        /// <summary>
        /// Starts true so the first Serialize call builds the string.
        /// </summary>
        private bool changed = true;
        private string serialized = string.Empty;

        public FileLoader(string pFolder, MonoBehaviour pOwner, string pServerURL)
        {
            owner = pOwner;

            // A null or empty pFolder leaves folder empty, so basePath ends at "/Loaded/".
            if (!string.IsNullOrEmpty(pFolder)) folder = pFolder;
            serverURL = pServerURL;
        }

        public string basePath
        {
            get
            {
                return Application.persistentDataPath + baseFolder + folder;
            }
        }

        /// <summary>
        /// Linear search on both type and name, so the same name with another FileType counts as a
        /// different entry and gets its own new entry.
        /// </summary>
        public LoadedFile getFile(string pName, FileType pType = FileType.PICTURE)
        {
            foreach (var file in files)
            {
                if (file.type == pType && file.name == pName)
                {
                    return file;
                }
            }
            var nf = LoadedFile.Create(pName, basePath, pType);
            files.Add(nf);
            changed = true;
            return nf;
        }

        void addFile(JsonObject data)
        {
            // The entry starts blank with FileType.NONE, and Deserialize then fills in its name,
            // type and other fields from the JSON object.
            var lf = LoadedFile.Create(string.Empty, basePath, FileType.NONE);
            lf.Deserialize(data);
            files.Add(lf);
            changed = true;
        }

        public void DownloadFile(LoadedFile pFile, Action<bool> loaded = null)
        {
            owner.StartCoroutine(loader(pFile, loaded));
        }

        public void UpdateFiles(Action<bool> pIsDone = null)
        {
            // A null argument keeps the earlier callback, so the recursive call from WhenLoaded
            // still reports to the first caller.
            if (pIsDone != null) _isDone = pIsDone;
            foreach (var file in files)
            {
                if (!file.loaded)
                {
                    if (needUpdate == null) needUpdate = new List<LoadedFile>();
                    needUpdate.Add(file);
                }
            }
            bool isDone = needUpdate == null || needUpdate.Count < 1;
            if (needUpdate != null && needUpdate.Count > 0)
            {
                // Only starts the first download and returns at once, so _isDone below is called
                // with false while files are pending. Once the queue empties, WhenLoaded calls
                // UpdateFiles again, which can then report true.
                WhenLoaded(true);
            }

            if (_isDone != null) _isDone(isDone);
        }

        void WhenLoaded(bool isLoaded)
        {
            if (needUpdate.Count > 0)
            {
                LoadedFile file = needUpdate[0];
                needUpdate.Remove(file);
                if (isLoaded)
                {
                    // The third argument depends on whether the previous download succeeded.
                    owner.StartCoroutine(loader(file, WhenLoaded, 1));
                }
                else
                {
                    owner.StartCoroutine(loader(file, WhenLoaded, ServerConfig.REPEAT_TIMEOUT));
                }
            }
            else
            {
                // Queue exhausted: re-scans files, so any that are still not loaded are queued
                // again.
                UpdateFiles();
            }
        }

        System.Collections.IEnumerator loader(LoadedFile pFile, Action<bool> loaded = null, float waitTime = 0)
        {
            float loadingTime = 0;
            string pURL = pFile.url;
            // URL resolution: an empty url becomes serverURL + fileName, a url without "http" such
            // as "img/a.png" becomes serverURL + "img/a.png", and any other url is used unchanged.
            if (string.IsNullOrEmpty(pURL))
            {
                pURL = serverURL + pFile.fileName;
            }
            else if (!pURL.Contains("http"))
            {
                pURL = serverURL + pURL;
            }

            // Adds a tick-based rand parameter so every request URL differs. It uses "&" when a
            // query already exists, so "a.png?x=1" becomes "a.png?x=1&rand=...".
            if (pURL.Contains("?")) pURL += "&rand=" + DateTime.Now.Ticks;
            else pURL += "?rand=" + DateTime.Now.Ticks;

            using (WWW www = new WWW(pURL))
            {

                yield return www;

                // Polls in 0.5 s steps, adding to loadingTime, until the request is done, reports
                // an error, or loadingTime reaches LOADING_TIMEOUT.
                while (!www.isDone && loadingTime < ServerConfig.LOADING_TIMEOUT && string.IsNullOrEmpty(www.error))
                {
                    loadingTime += 0.5f;
                    yield return new WaitForSeconds(0.5f);
                }

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(www.error);
                    // On error it pauses 5 seconds before reporting false, which also delays the
                    // next queued download.
                    yield return new WaitForSeconds(5);

                    if (loaded != null) loaded(false);

                }
                else
                {
                    // Pictures keep the decoded texture; every other type keeps the response as
                    // text.
                    if (pFile.type == FileType.PICTURE)
                    {
                        pFile.asTexture = www.texture;
                    }
                    else
                    {
                        pFile.asString = www.text;
                    }
                    if (loaded != null) loaded(true);
                }
            }
        }

        public void Actualize(bool pActual)
        {
            foreach (var file in files)
            {
                file.fileActual = pActual;
            }
        }

        public int DelNonActual()
        {
            // Removals are gathered first because removing from files inside its own foreach would
            // throw.
            var lis = new List<LoadedFile>();
            int deleted = 0;
            foreach (var file in files)
            {
                if (!file.fileActual)
                {
                    file.Clear();
                    lis.Add(file);
                    // Entries without a name are removed but are not counted in the returned
                    // total.
                    if(!string.IsNullOrEmpty(file.name))
                    {
                        Debug.Log("del file " + file.fileName);
                        deleted++;
                    }
                }
            }
            foreach (var item in lis)
            {
                files.Remove(item);
                // Destroy is called on each removed entry, so LoadedFile is a UnityEngine.Object.
                UnityEngine.Object.Destroy(item);
            }
            return deleted > 0 ? deleted : 0;
        }

        public string Serialize()
        {
            if (changed || string.IsNullOrEmpty(serialized))
            {
                JsonArray ar = new JsonArray();
                foreach (var file in files)
                {
                    ar.Add(file.Serialize());
                }

                serialized = ar.ToJson();
                changed = false;
            }

            return serialized;
        }

        public void Deserialize(string _data)
        {
            // Entries are appended to the existing list, not replacing it. Null or empty input
            // adds nothing, and null array items are skipped.
            if(!string.IsNullOrEmpty(_data))
            {
                JsonArray ar = JsonArray.FromJson(_data);
                foreach (JsonObject js in ar)
                {
                    if (js != null)
                    {
                        addFile(js);
                    }
                }
            }
        }
    }
}
