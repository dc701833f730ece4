/*
 * Pulses an object's scale along a sine wave around the scale it had when first enabled, starting
 * each enable at a random phase so copies don't move in step.
 */
using UnityEngine;

namespace EvbeVan.GGJ2018Game {
	public class AnimEaseInOutScale : MonoBehaviour {

		/// <summary>
		/// x is the frequency, y the amplitude and z how fast time advances; with a base scale of 1
		/// and y of 0.2, the scale swings from 0.8 to 1.2, or from 1 to 1.2 when absolute.
		/// </summary>
		[SerializeField]
		private Vector3 m_SineWaveManipulation;
		private float	m_CurrentTime;
		[SerializeField]
		private bool	m_isAbsolute;

		private Vector2 m_NormalScale;
		private bool	m_isInit;

		void OnEnable() {

			// The base scale is captured only once, so a re-enable doesn't record an already
			// pulsed scale as the base.
			if (!m_isInit) {
				m_NormalScale	= transform.localScale;
				m_isInit		= true;
			}
			m_CurrentTime = Random.Range (-10f, 10f);
			SineWaveScaleManipulation ();
		}

		void Update () {
			m_CurrentTime += Time.deltaTime * m_SineWaveManipulation.z;
			SineWaveScaleManipulation ();
		}

		void SineWaveScaleManipulation() {
			transform.localScale = new Vector2 (SetSineWaveValue, SetSineWaveValue);
		}

		float SetSineWaveValue {
			get {
				if (m_isAbsolute) {
					return m_NormalScale.x + Mathf.Abs (Mathf.Sin (m_CurrentTime * m_SineWaveManipulation.x) * m_SineWaveManipulation.y);
				} else {
					return m_NormalScale.x + Mathf.Sin (m_CurrentTime * m_SineWaveManipulation.x) * m_SineWaveManipulation.y;
				}
			}
		}
	}
}
