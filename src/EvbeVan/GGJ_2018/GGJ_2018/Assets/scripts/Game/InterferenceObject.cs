/*
 * Spins every ring transform about z at a speed picked on each enable: an integer from 100 to 349
 * degrees per second.
 */
using UnityEngine;

namespace EvbeVan.GGJ2018Game {
	public class InterferenceObject : MonoBehaviour {

		[SerializeField]
		private Transform[]		m_Rings;
		private float			m_RingSpeed;

		void OnEnable() {
			m_RingSpeed = Random.Range (100, 350);
		}

		// Update is called once per frame
		void Update () {

			foreach (Transform _Ring in m_Rings) {
				_Ring.Rotate (0, 0, Time.deltaTime * m_RingSpeed);
			}
		}
	}
}
