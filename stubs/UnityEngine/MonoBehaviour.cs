// Stand-in for UnityEngine's Behaviour, MonoBehaviour, coroutines and their yield instructions,
// ScriptableObject and TextAsset (engine not available here). The player loop itself is in EngineHost.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// A component that can be enabled and disabled.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        EngineHost.Enable(mb);
                    }
                    else
                    {
                        EngineHost.Disable(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Base of the game's scripts: the player loop calls their Awake/OnEnable/Start/Update/... by name
    /// (public or private); coroutines and Invoke run on simulated time.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Running;   // OnEnable called and no OnDisable since
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, null, null);

        /// <summary>Calls the method named methodName after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
    }

    /// <summary>Base of what a coroutine may yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Waits until the end of the current frame (after LateUpdate).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly System.Collections.Generic.List<IEnumerator> m_Stack = new System.Collections.Generic.List<IEnumerator>();
        internal bool m_Done;
        internal WaitKind m_Wait;
        internal double m_Until;
        internal Coroutine m_WaitFor;

        internal enum WaitKind { NextFrame, ScaledTime, EndOfFrame, Coroutine }
    }

    /// <summary>A background operation (scene unloads); done at once here.</summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    /// <summary>
    /// A data asset, not attached to any GameObject.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    /// <summary>
    /// A text or binary data file, as loaded by Resources.Load.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text => new System.IO.StreamReader(new System.IO.MemoryStream(m_Bytes)).ReadToEnd(); // drops a BOM
        public override string ToString() => text;
    }
}
