/*
 * Opens its parent BluetoothObject's door while this lock's collider overlaps a collider or
 * trigger on the Overlapping layer, and plays the panel sound once per opening.
 */
using UnityEngine;

namespace EvbeVan.GGJ2018Game {
	public class BluetoothLock : MonoBehaviour {

		[SerializeField]
		private BluetoothObject	m_BluetoothParent;
		[SerializeField]
		private Collider2D		m_Collider2D;

		private ContactFilter2D	m_ContactFilter2D;

		private bool m_SoundOnce;

		void Start () {
			m_ContactFilter2D = new ContactFilter2D ();
			m_ContactFilter2D.SetLayerMask (1 << LayerMask.NameToLayer ("Overlapping"));
			m_ContactFilter2D.useLayerMask = true;
			m_ContactFilter2D.useTriggers = true;
		}

		// Update is called once per frame
		void Update () {
			// OverlapCollider writes its hits into the shared transmission array and returns at
			// most that array's length, so with zero transmissions the count is 0 and the door
			// stays shut.
			m_BluetoothParent.IsOpened = (m_Collider2D.OverlapCollider (m_ContactFilter2D, m_BluetoothParent.GetTransmissionColliders) > 0);

			// m_SoundOnce is cleared only when the door closes, so the sound plays again on the
			// next opening.
			if (m_BluetoothParent.IsOpened && m_SoundOnce == false) {
				GenericSingleton<GameController>.instance.PlaySound (SFX.BluetoothPanel, 1f);
				m_SoundOnce = true;
			} else if (m_BluetoothParent.IsOpened == false) {
				m_SoundOnce = false;
			}
		}
	}
}
