/*
 * Holds one level's setup: spawn points, satellites, end items, transmissions and bluetooth
 * objects. ResetLevelCard fills these by searching the scene. When LevelCardsController opens the
 * card, NormalizeLevel reactivates its end items, passes its transmissions to GameplayController
 * and moves initialized hubs back to their start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EvbeVan.GGJ2018Game {
	public class LevelCard : MonoBehaviour {

		[SerializeField]
		private Transform						m_StartingPlayerPoint;
		[Header("Let the editor handle these")]
		[SerializeField]
		private List<Transform>					m_PlayerPoints = new List<Transform> ();
		[SerializeField]
		private List<Collider2D>				m_Satellites = new List<Collider2D> ();
		[SerializeField]
		private GameObject[]					m_ItemsForEnd;
		[SerializeField]
		private TransmissionObject[]			m_Transmissions;
		[SerializeField]
		private BluetoothObject[]				m_BluetoothObjects;



		public List<Collider2D>			Satellites { get { return m_Satellites; } }
		public List<Transform>			PlayerPoints { get { return m_PlayerPoints; } }
		/// <summary>
		/// LevelCardsController uses this count as the number of items to collect before a win.
		/// </summary>
		public int						GetItemsForEndLength { get { return m_ItemsForEnd.Length; } }
		public TransmissionObject[]		Transmissions { get { return m_Transmissions; } set { m_Transmissions = value; } }
		public BluetoothObject[]		BluetoothObjects { get { return m_BluetoothObjects; } set { m_BluetoothObjects = value; } }

		public void ResetLevelCard() {
			// Without a starting point, all lists are left unchanged.
			if (m_StartingPlayerPoint == null) {
				Debug.LogError ("Insert a starting point first!");
				return;
			}

			// Put in Points (Transforms)
			GameObject[] _PutInGameObjects = GameObject.FindGameObjectsWithTag ("PlayerPoint");
			// FindGameObjectsWithTag and FindObjectsOfType search the whole loaded scene, not just
			// this card's children.
			m_PlayerPoints.Clear ();
			for (int _AssetLoop = 0; _AssetLoop < _PutInGameObjects.Length; _AssetLoop++) {

				// Points on the StartingPlayer layer are skipped so the starting point, which is
				// added separately, is not listed twice.
				if (_PutInGameObjects [_AssetLoop].layer != LayerMask.NameToLayer ("StartingPlayer")) {
					m_PlayerPoints.Add (_PutInGameObjects [_AssetLoop].transform);
					Debug.Log ("Placed!");
				}

			}

			// Inserting at index 0 makes the starting point unit 0, which GameplayController
			// selects first after every reset.
			m_PlayerPoints.Insert (0, m_StartingPlayerPoint);



			//Put in : Items for End
			m_ItemsForEnd = GameObject.FindGameObjectsWithTag("CollectForEnd");



			// Put in Transmisions
			m_Transmissions = FindObjectsOfType<TransmissionObject>();



			// Put in Satellite
			m_Satellites.Clear ();
			GameObject[] _PutInSatellites = GameObject.FindGameObjectsWithTag("Satellite");

			for (int _AssetLoop = 0; _AssetLoop < _PutInSatellites.Length; _AssetLoop++) {
				m_Satellites.Add(_PutInSatellites[_AssetLoop].GetComponent<Collider2D>());
			}



			//Put in Bluetooth
			m_BluetoothObjects = FindObjectsOfType<BluetoothObject> ();

			Debug.Log ("Level Card Complete: " + gameObject.name);
		}

		public void NormalizeLevel() {
			foreach (GameObject _ItemForEnd in m_ItemsForEnd) {
				_ItemForEnd.SetActive (true);
			}

			GenericSingleton<GameplayController>.instance.CurrentTransmissions = m_Transmissions;

			foreach (TransmissionObject _Transmission in m_Transmissions) {
				// NormalPos is set only in the hub's Start, so hubs that are not yet initialized
				// stay where they are.
				if (_Transmission.IsInit) {
					_Transmission.transform.position = _Transmission.NormalPos;
				}
			}
		}
	}
}
