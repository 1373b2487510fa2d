/*
 * Holds an accordion group's setting for how child sections open, instantly or tweened over
 * m_TransitionDuration seconds (0.3 by default). It needs a vertical layout group, content size
 * fitter and toggle group on the same object.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof (VerticalLayoutGroup), typeof (ContentSizeFitter), typeof(ToggleGroup))]
	[AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
	public class Accordion : MonoBehaviour
	{
		public enum Transition
		{
			Instant,
			Tween,
		}

		[SerializeField]
		private Transition m_Transition;

		[SerializeField]
		private float m_TransitionDuration = 0.3f;

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value;}
		}

		public float transitionDuration
		{
			get { return m_TransitionDuration; }
			set { m_TransitionDuration = value;}
		}
	}
}
