/*
 * Slides a door between its starting local position and m_OpenedDoorPos; BluetoothLock sets
 * IsOpened each frame and Update eases the door toward the matching target.
 */
using UnityEngine;

namespace EvbeVan.GGJ2018Game {
	public class BluetoothObject : MonoBehaviour {

		private Vector2 m_NormalDoorPos;

		[SerializeField]
		private Transform	m_LockTransform;
		[SerializeField]
		private Transform	m_DoorTransform;
		[SerializeField]
		private Vector2		m_OpenedDoorPos;

		private Collider2D[]	m_GetTransmissionColliders;
		private bool			m_isOpened;
		private bool			m_isInit;

		public Collider2D[] GetTransmissionColliders {
			set { m_GetTransmissionColliders = value; }
			get { return m_GetTransmissionColliders; }
		}

		public bool IsOpened {
			set { m_isOpened = value; }
			get { return m_isOpened; }
		}

		// Use this for initialization
		void Start () {
			m_NormalDoorPos = m_DoorTransform.localPosition;
			NormalizeDoor ();
			m_isInit = true;
		}

		/// <summary>
		/// Start has not run on the first enable, so the reset waits for m_isInit; later enables
		/// snap the door shut.
		/// </summary>
		void OnEnable() {
			if (m_isInit == true)
				NormalizeDoor ();
		}

		// Update is called once per frame
		void Update () {
			// Covers 6·deltaTime of the remaining gap per frame, about a tenth at 60 fps, so the
			// door slows as it nears its target.
			m_DoorTransform.localPosition = Vector2.Lerp (m_DoorTransform.localPosition, m_isOpened == true ? m_OpenedDoorPos : m_NormalDoorPos, Time.deltaTime * 6);
		}

		public void NormalizeDoor() {
			m_DoorTransform.localPosition = m_NormalDoorPos;
			m_isOpened = false;
		}
	}
}
