// Stand-in only (no Unity counterpart): the host's handle on the engine stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stand-in: each frame runs pending Starts, Updates, coroutines and delayed destroys.
    /// </summary>
    public static class Engine
    {
        public const float DefaultDeltaTime = 1f / 30f;

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, Object>> s_Destroys = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by messages and coroutines; as in Unity they are logged and the frame goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The GameObjects not destroyed, in order of creation.</summary>
        public static IReadOnlyList<GameObject> GameObjects
        {
            get { return s_GameObjects; }
        }

        /// <summary>Advances one frame of deltaTime seconds of game time.</summary>
        public static void Step(float deltaTime = DefaultDeltaTime)
        {
            Time.Advance(deltaTime);
            Behaviour[] behaviours = s_Behaviours.ToArray();
            foreach (Behaviour b in behaviours)
            {
                if (b.m_Destroyed || b.m_Started || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                SendMessage(b, "Start");
            }
            foreach (Behaviour b in behaviours)
            {
                if (!b.m_Destroyed && b.m_Started && b.isActiveAndEnabled) SendMessage(b, "Update");
            }
            foreach (Behaviour b in behaviours)
            {
                if (!b.m_Destroyed && b.m_Started && b.isActiveAndEnabled) SendMessage(b, "LateUpdate");
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && c.IsReady()) c.MoveNext();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (var pair in s_Destroys.ToArray())
            {
                if (pair.Key > Time.time + 1e-4f) continue;
                s_Destroys.Remove(pair);
                Object.Destroy(pair.Value);
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>Advances frame by frame (DefaultDeltaTime each, the last one shorter) until seconds of game time have passed.</summary>
        public static void Advance(float seconds)
        {
            double end = Time.s_Time + seconds;
            while (end - Time.s_Time > 1e-5)
            {
                Step((float)Math.Min(DefaultDeltaTime, end - Time.s_Time));
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every active and enabled behaviour, as Unity does when the app loses or regains focus.</summary>
        public static void Pause(bool paused)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.isActiveAndEnabled) SendMessage(b, "OnApplicationPause", paused);
            }
        }

        /// <summary>Sends OnApplicationQuit to every active and enabled behaviour, as Unity does before the app quits.</summary>
        public static void Quit()
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.isActiveAndEnabled) SendMessage(b, "OnApplicationQuit");
            }
        }

        /// <summary>Destroys every object, sets Time back to 0 and clears PlayerPrefs (a fresh install; a restart reads back what Save kept), Input and the other stand-in records.</summary>
        public static void Reset(bool restart = false)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null) go.DestroyNow();
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            Exceptions.Clear();
            Time.Reset();
            if (!restart) File.Delete(PlayerPrefs.FilePath);
            PlayerPrefs.s_Values = null;
            Input.mousePosition = Vector3.zero;
            Input.mouseButtons.Clear();
            Application.OpenedURLs.Clear();
            PoolManager.Pools.Clear();
            LocalNotification.Scheduled.Clear();
            LocalNotification.Cancelled.Clear();
            Facebook.Unity.FB.Reset();
            Store.AppStore.Reset();
            Server.GameServer.Reset();
        }

        #region Registry

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_GameObjects.Remove(go);
        }

        internal static void Track(Behaviour b)
        {
            s_Behaviours.Add(b);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        #endregion

        #region Messages

        /// <summary>Calls the instance method of that name, public or not, as Unity sends a message; exceptions are logged.</summary>
        internal static void SendMessage(Object target, string methodName, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), methodName, args.Length);
            if (m == null) return;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static MethodInfo FindMethod(Type type, string methodName, int argCount)
        {
            if (s_Methods.TryGetValue((type, methodName), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            s_Methods[(type, methodName)] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            c.MoveNext();
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == owner && c.m_Routine == routine) c.Stop();
            }
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == (object)owner) c.Stop();
            }
        }

        #endregion
    }
}
