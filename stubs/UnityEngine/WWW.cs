// Stand-in for the Unity engine's WWW: a real download over HTTP(S), or a read from a file:// URL, that a coroutine can wait on.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();
        private readonly Task<byte[]> m_Task;

        public WWW(string url)
        {
            var uri = new Uri(url);
            m_Task = uri.IsFile ? Task.Run(() => File.ReadAllBytes(uri.LocalPath)) : s_Client.GetByteArrayAsync(uri);
        }

        public bool isDone
        {
            get { return m_Task.IsCompleted; }
        }

        /// <summary>Null while loading or after success; the failure's message otherwise.</summary>
        public string error
        {
            get { return m_Task.IsFaulted ? m_Task.Exception.GetBaseException().Message : null; }
        }

        public byte[] bytes
        {
            get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return new Texture2D { EncodedBytes = bytes }; }
        }

        /// <summary>The download keeps no handle once it ends: nothing to release.</summary>
        public void Dispose()
        {
        }

        /// <summary>Blocks until the download ends, so a coroutine that yields it resumes the next frame with the result.</summary>
        internal void Wait()
        {
            ((IAsyncResult)m_Task).AsyncWaitHandle.WaitOne();
        }
    }
}
