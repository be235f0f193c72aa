// Stand-in for the Unity player: the host (the example or a test) registers scene builders, loads a
// scene and steps frames. Each frame sends the messages in Unity's order (FixedUpdate and physics,
// Start, Update, timed invokes, coroutines, LateUpdate, end-of-frame coroutines), then destroys what
// was destroyed during the frame and loads a requested scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class InvokeInfo
        {
            internal readonly string m_sMethod;
            internal float m_fTime;
            internal readonly float m_fRepeat;

            internal InvokeInfo(string sMethod, float fTime, float fRepeat)
            {
                m_sMethod = sMethod;
                m_fTime = fTime;
                m_fRepeat = fRepeat;
            }
        }

        private static readonly List<GameObject> s_lObjects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> s_lDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> s_dScenes = new Dictionary<string, Action>();
        private static readonly List<string> s_lSceneOrder = new List<string>();
        private static readonly Dictionary<string, MethodInfo> s_dMethods = new Dictionary<string, MethodInfo>();
        private static string s_sPendingScene;
        private static bool s_bInFrame;

        /// <summary>Folder that Application.persistentDataPath answers; PlayerPrefs are kept in it.</summary>
        public static string PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");

        /// <summary>Folder that Resources.Load reads (the build output's copy of 002_part/Resources).</summary>
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The scene builder that SceneManager.LoadScene calls for a name.</summary>
        public static void RegisterScene(string sName, Action dBuild)
        {
            if (!s_lSceneOrder.Contains(sName))
            {
                s_lSceneOrder.Add(sName);
            }
            s_dScenes[sName] = dBuild;
        }

        /// <summary>Destroys every object, forgets pending work and sets the clock back to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject pGo in s_lObjects.ToArray())
            {
                if (pGo.transform.parent == null)
                {
                    DestroyNow(pGo);
                }
            }
            s_lObjects.Clear();
            s_lDestroy.Clear();
            s_sPendingScene = null;
            SceneManagement.SceneManager.s_sLoaded = "";
            Time.Reset();
            Input.ClearKeys();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs frames, each of the given length in seconds.</summary>
        public static void RunFrames(int iFrames, float fDeltaTime)
        {
            for (int i = 0; i < iFrames; i++)
            {
                Step(fDeltaTime);
            }
        }

        /// <summary>Runs frames until the condition holds or the frame limit is reached; answers the condition.</summary>
        public static bool RunUntil(Func<bool> dCondition, int iMaxFrames, float fDeltaTime)
        {
            for (int i = 0; i < iMaxFrames && !dCondition(); i++)
            {
                Step(fDeltaTime);
            }
            return dCondition();
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float fDeltaTime)
        {
            if (s_sPendingScene != null)
            {
                LoadPendingScene();
            }
            s_bInFrame = true;
            try
            {
                Time.BeginFrame(fDeltaTime);
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
                {
                    Time.BeginFixed();
                    // A script that has been awoken but not yet started gets FixedUpdate here
                    // before its Start, because Start is only called after this loop, unlike
                    // Unity, which calls Start before a script's first FixedUpdate.
                    foreach (Behaviour b in Behaviours())
                    {
                        Message(b, "FixedUpdate");
                    }
                    Physics.Simulate(Time.fixedDeltaTime);
                    ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                    Time.EndFixed();
                }
                foreach (MonoBehaviour b in Behaviours().OfType<MonoBehaviour>())
                {
                    CallStart(b);
                }
                foreach (Behaviour b in Behaviours())
                {
                    Message(b, "Update");
                }
                RunInvokes();
                ResumeCoroutines(Coroutine.Wait.NextFrame);
                foreach (Behaviour b in Behaviours())
                {
                    Message(b, "LateUpdate");
                }
                ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            }
            finally
            {
                s_bInFrame = false;
            }
            ProcessDestroys();
            if (s_sPendingScene != null)
            {
                LoadPendingScene();
            }
        }

        /// <summary>Sends OnApplicationPause to every active script, as the player does when the app goes to or leaves the background.</summary>
        public static void SetApplicationPaused(bool bPaused)
        {
            foreach (Behaviour b in Behaviours())
            {
                Message(b, "OnApplicationPause", bPaused);
            }
        }

        /// <summary>Sends OnApplicationQuit to every active script.</summary>
        public static void Quit()
        {
            foreach (Behaviour b in Behaviours())
            {
                Message(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        internal static void RequestScene(string sName)
        {
            s_sPendingScene = sName;
        }

        internal static int SceneIndex(string sName)
        {
            return s_lSceneOrder.IndexOf(sName);
        }

        private static void LoadPendingScene()
        {
            string sName = s_sPendingScene;
            s_sPendingScene = null;
            foreach (GameObject pGo in s_lObjects.ToArray())
            {
                if (pGo.transform.parent == null && !pGo.m_bDontDestroy && !pGo.m_bDestroyed)
                {
                    DestroyNow(pGo);
                }
            }
            SceneManagement.SceneManager.s_sLoaded = sName;
            // Unity writes no log line when a scene loads; this stub does.
            Debug.Log("[Engine] Scene loaded: " + sName);
            Action dBuild;
            // A name that was never registered still unloads the current objects and becomes the
            // loaded scene here, with nothing built and a level index of -1. Unity instead logs an
            // error and loads nothing for a scene missing from the build.
            if (s_dScenes.TryGetValue(sName, out dBuild))
            {
                dBuild();
            }
            int iLevel = SceneIndex(sName);
            foreach (Behaviour b in Behaviours())
            {
                Message(b, "OnLevelWasLoaded", iLevel);
            }
        }

        internal static void Register(GameObject pGo)
        {
            s_lObjects.Add(pGo);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_lObjects.Where(g => !g.m_bDestroyed).ToList();
        }

        internal static IEnumerable<GameObject> Walk(GameObject pRoot, bool bIncludeInactive)
        {
            if (!bIncludeInactive && !pRoot.activeInHierarchy)
            {
                yield break;
            }
            yield return pRoot;
            foreach (Transform t in pRoot.transform.m_lChildren.ToArray())
            {
                foreach (GameObject g in Walk(t.gameObject, bIncludeInactive))
                {
                    yield return g;
                }
            }
        }

        private static List<Behaviour> Behaviours()
        {
            List<Behaviour> lList = new List<Behaviour>();
            foreach (GameObject pGo in s_lObjects.ToArray())
            {
                if (!pGo.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in pGo.m_lComponents.ToArray())
                {
                    if (c is Behaviour b && b.enabled && !b.m_bDestroyed && b.m_bAwoken)
                    {
                        lList.Add(b);
                    }
                }
            }
            return lList;
        }

        internal static MethodInfo FindMethod(Type t, string sName)
        {
            string sKey = t.FullName + "::" + sName;
            MethodInfo pMethod;
            if (!s_dMethods.TryGetValue(sKey, out pMethod))
            {
                for (Type tType = t; tType != null && pMethod == null; tType = tType.BaseType)
                {
                    pMethod = tType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == sName && !m.IsGenericMethod && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length)
                        .FirstOrDefault();
                }
                s_dMethods[sKey] = pMethod;
            }
            return pMethod;
        }

        /// <summary>Calls a message method by name, with the argument when the method takes one.</summary>
        internal static bool Message(Component pTarget, string sName, object pArg = null)
        {
            MethodInfo pMethod = FindMethod(pTarget.GetType(), sName);
            if (pMethod == null)
            {
                return false;
            }
            object[] vArgs = pMethod.GetParameters().Length == 0 ? null : new[] { pArg };
            try
            {
                object pResult = pMethod.Invoke(pTarget, vArgs);
                if (pResult is IEnumerator pRoutine && pTarget is MonoBehaviour pBehaviour)
                {
                    pBehaviour.StartCoroutine(pRoutine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static bool SendTo(MonoBehaviour pTarget, string sName, object pArg)
        {
            return Message(pTarget, sName, pArg);
        }

        internal static void Awaken(Component pComp)
        {
            if (pComp.m_bAwoken || pComp.m_bDestroyed)
            {
                return;
            }
            pComp.m_bAwoken = true;
            if (pComp is MonoBehaviour)
            {
                Message(pComp, "Awake");
            }
            if (pComp is Behaviour b && b.enabled && !b.m_bDestroyed && b.gameObject.activeInHierarchy)
            {
                Message(b, "OnEnable");
            }
        }

        private static void CallStart(MonoBehaviour b)
        {
            if (!b.m_bStarted && b.isActiveAndEnabled)
            {
                b.m_bStarted = true;
                Message(b, "Start");
            }
        }

        internal static void ActivationChanged(GameObject pRoot, bool bActive)
        {
            foreach (GameObject pGo in Walk(pRoot, true).ToList())
            {
                if (!pGo.m_bActiveSelf && pGo != pRoot)
                {
                    continue;
                }
                foreach (Component c in pGo.m_lComponents.ToArray())
                {
                    if (bActive)
                    {
                        if (!c.m_bAwoken)
                        {
                            Awaken(c);
                        }
                        else if (c is Behaviour b && b.enabled)
                        {
                            Message(b, "OnEnable");
                        }
                    }
                    else if (c is Behaviour b)
                    {
                        if (b is MonoBehaviour m)
                        {
                            m.StopAllCoroutines();
                        }
                        if (b.enabled && b.m_bAwoken)
                        {
                            Message(b, "OnDisable");
                        }
                    }
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour b in Behaviours().OfType<MonoBehaviour>())
            {
                foreach (InvokeInfo pInfo in b.m_lInvokes.ToArray())
                {
                    if (pInfo.m_fTime > Time.time || b.m_bDestroyed)
                    {
                        continue;
                    }
                    if (pInfo.m_fRepeat > 0f)
                    {
                        pInfo.m_fTime += pInfo.m_fRepeat;
                    }
                    else
                    {
                        b.m_lInvokes.Remove(pInfo);
                    }
                    Message(b, pInfo.m_sMethod);
                }
            }
        }

        private static void ResumeCoroutines(Coroutine.Wait ePhase)
        {
            foreach (GameObject pGo in s_lObjects.ToArray())
            {
                if (!pGo.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in pGo.m_lComponents.ToArray())
                {
                    if (c is MonoBehaviour m && !m.m_bDestroyed)
                    {
                        foreach (Coroutine pCoroutine in m.m_lCoroutines.ToArray())
                        {
                            if (pCoroutine.IsReady(ePhase))
                            {
                                pCoroutine.Step();
                            }
                        }
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object pObj, float fDelay)
        {
            s_lDestroy.Add(new KeyValuePair<Object, float>(pObj, Time.time + fDelay));
        }

        private static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> pPair in s_lDestroy.ToArray())
            {
                if (pPair.Value <= Time.time)
                {
                    s_lDestroy.Remove(pPair);
                    if (pPair.Key)
                    {
                        DestroyNow(pPair.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object pObj)
        {
            if (pObj is GameObject pGo)
            {
                foreach (Transform t in pGo.transform.m_lChildren.ToArray())
                {
                    DestroyNow(t.gameObject);
                }
                bool bActive = pGo.activeInHierarchy;
                // As in Unity, every component gets its messages before any of them reads as destroyed.
                foreach (Component c in pGo.m_lComponents.ToArray())
                {
                    DestroyComponent(c, bActive, false);
                }
                foreach (Component c in pGo.m_lComponents)
                {
                    c.m_bDestroyed = true;
                }
                if (pGo.transform.m_pParent != null)
                {
                    pGo.transform.m_pParent.m_lChildren.Remove(pGo.transform);
                }
                pGo.m_bDestroyed = true;
                s_lObjects.Remove(pGo);
            }
            else if (pObj is Transform pTransform)
            {
                DestroyNow(pTransform.gameObject);
            }
            else if (pObj is Component pComp)
            {
                DestroyComponent(pComp, pComp.gameObject.activeInHierarchy);
                pComp.gameObject.m_lComponents.Remove(pComp);
            }
            else
            {
                pObj.m_bDestroyed = true;
            }
        }

        private static void DestroyComponent(Component c, bool bActive, bool bMark = true)
        {
            if (c.m_bDestroyed)
            {
                return;
            }
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                m.CancelInvoke();
            }
            if (bActive && c is Behaviour b && b.enabled && b.m_bAwoken)
            {
                Message(b, "OnDisable");
            }
            if (c.m_bAwoken && c is MonoBehaviour)
            {
                Message(c, "OnDestroy");
            }
            if (bMark)
            {
                c.m_bDestroyed = true;
            }
        }

        private static readonly HashSet<Type> s_vEngineTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform)
        };

        /// <summary>Copies an object and its children and components; references inside the copied tree point at the copies.</summary>
        internal static GameObject Clone(GameObject pOriginal, Transform pParent)
        {
            Dictionary<Object, Object> dMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject pCopy = CloneTree(pOriginal, pParent, dMap);
            pCopy.name = pOriginal.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pPair in dMap)
            {
                if (pPair.Key is Component && !(pPair.Key is Transform))
                {
                    CopyFields(pPair.Key, pPair.Value, dMap);
                }
            }
            if (pCopy.activeInHierarchy)
            {
                foreach (GameObject pGo in Walk(pCopy, false).ToList())
                {
                    foreach (Component c in pGo.m_lComponents.ToArray())
                    {
                        Awaken(c);
                    }
                }
            }
            return pCopy;
        }

        private static GameObject CloneTree(GameObject pOriginal, Transform pParent, Dictionary<Object, Object> dMap)
        {
            GameObject pCopy = new GameObject(pOriginal.name);
            pCopy.m_bActiveSelf = pOriginal.m_bActiveSelf;
            pCopy.tag = pOriginal.tag;
            pCopy.layer = pOriginal.layer;
            if (pOriginal.transform is RectTransform)
            {
                pCopy.UseRectTransform();
            }
            dMap[pOriginal] = pCopy;
            dMap[pOriginal.transform] = pCopy.transform;
            Transform t = pCopy.transform;
            t.localPosition = pOriginal.transform.localPosition;
            t.localRotation = pOriginal.transform.localRotation;
            t.localScale = pOriginal.transform.localScale;
            if (pParent != null)
            {
                t.m_pParent = pParent;
                pParent.m_lChildren.Add(t);
            }
            foreach (Component c in pOriginal.m_lComponents)
            {
                if (c is Transform || c.m_bDestroyed)
                {
                    continue;
                }
                Component pNew = (Component)Activator.CreateInstance(c.GetType(), true);
                pNew.m_pGameObject = pCopy;
                if (pNew is Behaviour b)
                {
                    b.m_bEnabled = ((Behaviour)c).enabled;
                }
                pCopy.m_lComponents.Add(pNew);
                dMap[c] = pNew;
            }
            foreach (Transform pChild in pOriginal.transform.m_lChildren)
            {
                CloneTree(pChild.gameObject, t, dMap);
            }
            return pCopy;
        }

        private static void CopyFields(Object pFrom, Object pTo, Dictionary<Object, Object> dMap)
        {
            for (Type tType = pFrom.GetType(); tType != null && !s_vEngineTypes.Contains(tType); tType = tType.BaseType)
            {
                foreach (FieldInfo f in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied here, private and unserialized ones included.
                    // A value-type array, or any non-engine object other than a generic list or a
                    // reference-type array, stays shared with the original. Unity's Instantiate,
                    // by contrast, copies only serialized fields and gives arrays and serializable
                    // class values their own copies.
                    f.SetValue(pTo, Remap(f.GetValue(pFrom), dMap));
                }
            }
        }

        private static object Remap(object pValue, Dictionary<Object, Object> dMap)
        {
            if (pValue is Object pObj)
            {
                Object pMapped;
                return dMap.TryGetValue(pObj, out pMapped) ? pMapped : pObj;
            }
            if (pValue is Array pArray && !pArray.GetType().GetElementType().IsValueType)
            {
                Array pCopy = (Array)pArray.Clone();
                for (int i = 0; i < pCopy.Length; i++)
                {
                    pCopy.SetValue(Remap(pCopy.GetValue(i), dMap), i);
                }
                return pCopy;
            }
            if (pValue is IList pList && pValue.GetType().IsGenericType && !(pValue is Array))
            {
                IList pCopy = (IList)Activator.CreateInstance(pValue.GetType());
                foreach (object o in pList)
                {
                    pCopy.Add(Remap(o, dMap));
                }
                return pCopy;
            }
            return pValue;
        }
    }
}
