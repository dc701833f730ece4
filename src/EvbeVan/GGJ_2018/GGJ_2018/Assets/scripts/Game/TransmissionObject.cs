/*
 * Drives a transmission hub: it spins its rings, can be locked by clicking, and on each ComeToUnit
 * call moves toward a phone unit, draws a line to it and speeds up its rings. The line then fades
 * out in FadeOutLineRenderer, which every ComeToUnit call restarts, so the line stays visible
 * while calls keep coming. Touching an Interference-tagged collider reports harm to
 * GameplayController.
 */
using UnityEngine;
using System.Collections;

namespace EvbeVan.GGJ2018Game {
	public class TransmissionObject : MonoBehaviour {

		private bool m_isInit;
		private bool m_isLocked;
		[SerializeField]
		private bool m_isLockedAtFirst;

		/// <summary>
		/// Set in Start and read by LevelCard.NormalizeLevel to put the hub back, which that method
		/// does only once IsInit is true.
		/// </summary>
		private Vector2		m_NormalPos;
		[SerializeField]
		private Transform	m_Transform;
		[SerializeField]
		private LineRenderer m_LineRenderer;

		[Space]
		[SerializeField]
		private GameObject m_LockIcon;
		[SerializeField]
		private Transform m_SquareParent;
		[SerializeField]
		private Transform[] m_Rings;

		private Color	m_NormalLineStartColor;
		private Color	m_NormalLineEndColor;
		private float	m_RingSpeed;
		private float	m_NormalRingSpeed;

		public Vector2 NormalPos {
			get { return m_NormalPos; }
		}

		public bool IsInit {
			get { return m_isInit; }
		}

		/// <summary>
		/// The setter keeps the lock icon in step with the flag.
		/// </summary>
		public bool IsLocked {
			set { 
				m_isLocked = value;
				m_LockIcon.SetActive (m_isLocked);
			}
			get { return m_isLocked; }
		}
			
		// Use this for initialization
		void Start () {
			m_NormalPos = transform.position;

			m_NormalLineStartColor =  m_LineRenderer.startColor;
			m_NormalLineEndColor =  m_LineRenderer.endColor;
			m_LineRenderer.sortingOrder = 11;

			NormalizeTransmission ();
			m_isInit = true;
		}

		void OnEnable() {
			if (m_isInit == true)
				NormalizeTransmission ();
		}
			
		// Update is called once per frame
		void Update () {
			m_SquareParent.Rotate(0, 0, -Time.deltaTime * (m_RingSpeed / 2));

			foreach (Transform _Ring in m_Rings) {
				_Ring.Rotate (0, 0, Time.deltaTime * m_RingSpeed);
			}
		}

		public void ToggleLocked() {
			IsLocked = !IsLocked;
			GenericSingleton<GameController>.instance.PlaySound (IsLocked ? SFX.HubLocked : SFX.HubUnLocked, 1f);
		}

		void NormalizeTransmission() {
			// This is the integer overload, so the speed is 50 to 199 degrees per second; it is
			// also saved as the base that boosts and fades return to.
			m_RingSpeed = Random.Range (50, 200);
			m_NormalRingSpeed = m_RingSpeed;
			IsLocked = m_isLockedAtFirst;

			m_LineRenderer.enabled = false;
			StopCoroutine ("FadeOutLineRenderer");
		}
			
		public void ComeToUnit(Vector2 _PhoneUnitPos) {
			// Built from the base speed, so repeated calls hold the rings at five times base
			// instead of compounding.
			m_RingSpeed = m_NormalRingSpeed * 5;
			// Moves at most 4.5 units per second toward the unit.
			transform.position = Vector2.MoveTowards (transform.position, _PhoneUnitPos, Time.deltaTime * 4.5f);
			m_LineRenderer.SetPosition (0, transform.position);
			m_LineRenderer.SetPosition (1, _PhoneUnitPos);
			StopCoroutine ("FadeOutLineRenderer");
			StartCoroutine ("FadeOutLineRenderer");
		}

		IEnumerator FadeOutLineRenderer() {
			m_LineRenderer.enabled = true;
			m_LineRenderer.startColor = m_NormalLineStartColor;
			m_LineRenderer.endColor = m_NormalLineEndColor;

			yield return new WaitForSeconds (0.01f);

			// Each pass lowers the alpha by up to 10.5·deltaTime but spreads its steps over four
			// frames.
			while (m_LineRenderer.endColor.a > 0f) {
				yield return new WaitForEndOfFrame ();

				float _LastAlpha = m_LineRenderer.endColor.a;
				_LastAlpha = Mathf.MoveTowards (_LastAlpha, 0f, Time.deltaTime * 10.5f);

				yield return new WaitForEndOfFrame ();

				Color _SetEndColor = m_LineRenderer.endColor;
				_SetEndColor.a = _LastAlpha;
				m_LineRenderer.endColor = _SetEndColor;

				yield return new WaitForEndOfFrame ();
				Color _SetStartColor = m_LineRenderer.startColor;
				_SetStartColor.a = _LastAlpha;
				m_LineRenderer.startColor = _SetStartColor;

				yield return new WaitForEndOfFrame ();
				// endColor.a already equals _LastAlpha here, so t is 1 and the speed returns to
				// the base on the first pass.
				m_RingSpeed = Mathf.Lerp (m_RingSpeed, m_NormalRingSpeed, (_LastAlpha + 1) / (m_LineRenderer.endColor.a + 1));
			}

			yield return new WaitForEndOfFrame ();
			m_LineRenderer.enabled = false;

			yield return null;
		}

		void OnTriggerEnter2D(Collider2D _GetCollider) {
			if (_GetCollider.CompareTag ("Interference")) {
				GenericSingleton<GameplayController>.instance.PhoneUnitHarmed (true);
			}
		}
	}
}
