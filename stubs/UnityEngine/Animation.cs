// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip, AnimationCurve and Gradient (engine not available here).
// Animations move nothing: a state records its time, speed and whether it was played.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An animation; only its name (from Object) and length are kept.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>The playback state of one clip on an Animation.</summary>
    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public bool enabled;

        public float length => clip != null ? clip.length : 0f;
    }

    /// <summary>Legacy animation player: clips by name, each with an AnimationState.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] private List<AnimationState> m_States = new List<AnimationState>();

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }

        /// <summary>The state of the clip with that name, or null.</summary>
        public AnimationState this[string name] => m_States.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null)
            {
                s = new AnimationState { name = newName };
                m_States.Add(s);
            }
            s.clip = clip;
            s.time = 0f;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        /// <summary>Rewinds and plays the named clip, stopping the others; false if there is no such clip.</summary>
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in m_States) o.enabled = false;
            s.enabled = true;
            s.time = 0f;
            return true;
        }

        public IEnumerator GetEnumerator() => m_States.GetEnumerator();
    }

    /// <summary>A key of an AnimationCurve.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>A curve through keys, evaluated by straight lines between them (held flat beyond the ends).</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0]) { }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>The keys, sorted by time (a copy).</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set
            {
                m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => m_Keys.Length;

        /// <summary>The value at time: 0 with no keys.</summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float span = b.time - a.time;
            return span > 0f ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }

    /// <summary>A colour key of a Gradient.</summary>
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    /// <summary>An alpha key of a Gradient.</summary>
    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour over 0..1 from colour and alpha keys (white, opaque by default), blended linearly.</summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Blend(m_ColorKeys.Length, i => m_ColorKeys[i].time, i => m_ColorKeys[i].color, time, Color.white);
            Color a = Blend(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, i => new Color(0f, 0f, 0f, m_AlphaKeys[i].alpha), time, Color.white);
            return new Color(c.r, c.g, c.b, a.a);
        }

        static Color Blend(int n, Func<int, float> timeAt, Func<int, Color> valueAt, float t, Color none)
        {
            if (n == 0) return none;
            if (t <= timeAt(0)) return valueAt(0);
            if (t >= timeAt(n - 1)) return valueAt(n - 1);
            int i = 1;
            while (timeAt(i) < t) i++;
            float span = timeAt(i) - timeAt(i - 1);
            return span > 0f ? Color.Lerp(valueAt(i - 1), valueAt(i), (t - timeAt(i - 1)) / span) : valueAt(i);
        }
    }
}
