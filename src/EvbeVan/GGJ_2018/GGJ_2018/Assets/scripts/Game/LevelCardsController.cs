/*
 * Owns the level cards and builds the one at PlayerData.CurrentLevel: it hides the last card
 * shown, shows the chosen one, spawns a pooled phone unit at each player point and hands the
 * card's satellites, bluetooth objects and end-item count to GameplayController.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EvbeVan.GGJ2018Game {
	public class LevelCardsController : MonoBehaviour {
		[SerializeField]
		private List<LevelCard> m_LevelCards = new List<LevelCard>();
		/// <summary>
		/// -1 means no card has been shown yet, so InitiateLevel has nothing to hide.
		/// </summary>
		private int				m_lastOpenedLevel = -1;

		public int GetLevelsCount { get { return m_LevelCards.Count; } }
		public bool SetLevelCardsVisible { set { foreach (LevelCard _LevelCard in m_LevelCards) { _LevelCard.gameObject.SetActive (value); } } }

		void Start () {
			SetLevelCardsVisible = false;
		}

		public void CatchLevelCards() {
			m_LevelCards.Clear ();

			// The loop stops at childCount-1, so every child except the last becomes a card.
			for (int _AssetLoop = 0; _AssetLoop < transform.childCount-1; _AssetLoop++) {
				m_LevelCards.Add (transform.GetChild (_AssetLoop).GetComponent<LevelCard> ());
				m_LevelCards [_AssetLoop].gameObject.SetActive (false);
			}
		}

		public void InitiateLevel() {

			if (m_lastOpenedLevel != -1)
				m_LevelCards [m_lastOpenedLevel].gameObject.SetActive (false);

			int _LevelSelect = GenericSingleton<GameController>.instance.PlayerData.CurrentLevel;
			LevelCard _Level = m_LevelCards [_LevelSelect];

			_Level.gameObject.SetActive (true);

			m_lastOpenedLevel = _LevelSelect;

			for (int _AssetLoop = 0; _AssetLoop < _Level.PlayerPoints.Count; _AssetLoop++) {
				GameObject _NewPhoneUnitObject = GenericSingleton<ObjectPooler>.instance.CreateObject (PooledObjectsEnum.PhoneUnit, _Level.PlayerPoints [_AssetLoop].position, Quaternion.identity);
				PhoneUnitScript _PhoneUnitInit = _NewPhoneUnitObject.GetComponent<PhoneUnitScript> ();
				// The loop index passed here is also the unit's position in CurrentPhoneUnits,
				// which GameplayController indexes with UnitID.
				_PhoneUnitInit.InitiatePhoneUnit (_AssetLoop);
				GenericSingleton<GameplayController>.instance.CurrentPhoneUnits.Add (_PhoneUnitInit);
			}

			// Setting this through the property also refreshes the messages-left label.
			GenericSingleton<GameplayController>.instance.CollectForEndLeft = _Level.GetItemsForEndLength;
			GenericSingleton<GameplayController>.instance.CurrentSatellites = _Level.Satellites;
			GenericSingleton<GameplayController>.instance.CurrentBluetoothObjects = _Level.BluetoothObjects;
			_Level.NormalizeLevel ();
		}
	}
}
