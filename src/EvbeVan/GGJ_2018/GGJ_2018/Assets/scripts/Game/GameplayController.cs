/*
 * Runs a level: NormalizeGameplay removes the old phone units and asks LevelCardsController to
 * build the current level, which fills CurrentPhoneUnits, CollectForEndLeft, the satellites, the
 * bluetooth objects and, through LevelCard.NormalizeLevel, CurrentTransmissions; it then shares
 * the transmission colliders with each BluetoothObject. Each frame the camera follows the selected
 * unit, controls go to that unit, clicks are handled and satellites touching transmissions are
 * counted. A win needs every satellite connected and no end items left. Harm, or a win with levels
 * left, removes all units and runs NormalizeGameplay again behind a transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace EvbeVan.GGJ2018Game {

	public class GameplayController : GenericSingleton<GameplayController> {
		[Header("Camera")]
		[SerializeField]
		private Camera		    m_Camera;
		[SerializeField]
		private Transform		m_CameraTransform;

		/// <summary>
		/// Filled by LevelCardsController.InitiateLevel and emptied by RemovePhoneUnits; an empty
		/// list is what blocks clicks and Escape between levels.
		/// </summary>
		private List<PhoneUnitScript> m_CurrentPhoneUnits = new List<PhoneUnitScript> ();

		private List<Collider2D> m_CurrentSatellites	  = new List<Collider2D> ();

		private TransmissionObject[]	m_CurrentTransmissions;

		private Collider2D[]			m_TransmissionColliders;

		private BluetoothObject[]		m_CurrentBluetoothObjects;

		[Header("UI Components")]
		[SerializeField]
		private CanvasGroup		m_WarningGroup;
		[SerializeField]
		private TextMeshProUGUI	m_WarningText;

		[Space]
		[SerializeField]
		private TextMeshProUGUI m_LevelText;
		[SerializeField]
		private Image			m_ReceptionBar;
		[SerializeField]
		private Image			m_WarningImageBar;
		[SerializeField]
		private TextMeshProUGUI m_MessagesLeftText;

		[SerializeField]
		private CanvasGroup m_WhiteScreen;

		[Space]
		[SerializeField]
		private CanvasGroup m_MessagesLeftPanel;
		[SerializeField]
		private CanvasGroup m_MessagesContainer;

		[SerializeField]
		private Image		m_LackingSignal;

		[Header("Components")]
		[SerializeField]
		private LevelCardsController m_LevelCardController;

		/// <summary>
		/// The unit that receives controls; it is null after RemovePhoneUnits until the next
		/// NormalizeGameplay.
		/// </summary>
		private IPhoneUnit		m_CurrentPhoneUnit;
		/// <summary>
		/// Camera target while no units exist, so the camera holds still after the units are
		/// removed.
		/// </summary>
		private Vector3			m_UnitLastPos;
		private int				m_CurrentPhoneUnitIndex;

		private int				m_CollectForEndLeft;
		private ContactFilter2D m_SatelliteContactFilter2D;

		private bool			m_isInit;
		private bool			m_isFinished;
		/// <summary>
		/// Connected-satellite count from the previous check; a change in either direction plays
		/// the connect sound.
		/// </summary>
		private int				m_LastWorkingSatellites;
		private bool			m_SatelliteSoundPlayed;

		private void SetWarningBarColor(string _HexCode) {
			Color _NewColor;
			ColorUtility.TryParseHtmlString (_HexCode, out _NewColor);
			m_WarningImageBar.color = _NewColor;
		}

		public BluetoothObject[] CurrentBluetoothObjects {
			get { return m_CurrentBluetoothObjects; }
			set { m_CurrentBluetoothObjects = value; }
		}

		public List<Collider2D> CurrentSatellites {
			get { return m_CurrentSatellites; }
			set { m_CurrentSatellites = value; }
		}

		public TransmissionObject[] CurrentTransmissions {
			get { return m_CurrentTransmissions; }
			set { m_CurrentTransmissions = value; }
		}

		public List<PhoneUnitScript> CurrentPhoneUnits {
			get { return m_CurrentPhoneUnits; }
			set { m_CurrentPhoneUnits = value; }
		}

		public int CollectForEndLeft {
			get { return m_CollectForEndLeft; }
			set { 
				m_CollectForEndLeft = value; 
				RefreshMessagingLeftLabel ();
			}
		}

		// Use this for initialization
		void Start () {
			m_SatelliteContactFilter2D = new ContactFilter2D ();
			m_SatelliteContactFilter2D.SetLayerMask (1 << LayerMask.NameToLayer ("Overlapping"));
			m_SatelliteContactFilter2D.useLayerMask = true;
			m_SatelliteContactFilter2D.useTriggers = true;

			NormalizeGameplay ();
			m_isInit = true;
		}

		/// <summary>
		/// The first enable comes before Start, which does the first reset itself; later enables
		/// rebuild the level.
		/// </summary>
		void OnEnable() {
			if (m_isInit == true) {
				NormalizeGameplay ();
			}
		}

		// Update is called once per frame
		void Update () {
			UpdateCameraPosToPlayer ();
			GameplayControls ();
			ClickControls ();
			CheckSatellites ();
		}

		void CheckSatellites() {
			if (m_isFinished)
				return;
			
			if (m_CurrentSatellites.Count > 0) {
				int _HaveConnects = 0;

				for (int _AssetLoop = 0; _AssetLoop < m_CurrentSatellites.Count; _AssetLoop++) {
					// OverlapCollider returns at most the array's length, so when there are no
					// transmissions no satellite counts as connected.
					if (m_CurrentSatellites [_AssetLoop].OverlapCollider (m_SatelliteContactFilter2D, m_TransmissionColliders) > 0) {
						_HaveConnects++;
					}
				}

				if (m_LastWorkingSatellites != _HaveConnects) {
					GenericSingleton<GameController>.instance.PlaySound (SFX.SatelliteConnect, 1f);
					m_LastWorkingSatellites = _HaveConnects;
				}

				// For example, 2 of 3 satellites connected gives 0.667 and shows the
				// lacking-signal icon.
				m_ReceptionBar.fillAmount = (float)_HaveConnects / (float)m_CurrentSatellites.Count;
			} else {
				// With no satellites the bar is full, so such a level is won as soon as all end
				// items are collected.
				m_ReceptionBar.fillAmount = 1f;
			}

			m_LackingSignal.enabled = (m_ReceptionBar.fillAmount < 1f);

			// Needs full reception and no end items left; m_isFinished keeps a second win from
			// starting while WinningSequence runs.
			if (m_ReceptionBar.fillAmount == 1f && m_CollectForEndLeft < 1 && m_isFinished == false) {
				ForceWin ();
			}
		}

		/// <summary>
		/// Despawns all units and resets the selection to index 0; the selected unit's position is
		/// stored first so the camera still has a target.
		/// </summary>
		void RemovePhoneUnits() {
			m_CurrentPhoneUnit = null;

			if (m_CurrentPhoneUnits.Count > 0) {
				m_UnitLastPos = m_CurrentPhoneUnits [m_CurrentPhoneUnitIndex].transform.position;
				m_UnitLastPos.z = -10;
			}

			foreach (PhoneUnitScript _PhoneUnit in m_CurrentPhoneUnits) {
				_PhoneUnit.RemoveObject ();
			}

			m_CurrentPhoneUnits.Clear ();
			m_CurrentPhoneUnitIndex = 0;
		}

		void ClickControls() {
			if (Input.GetMouseButtonDown (0) && m_CurrentPhoneUnits.Count > 0) {
				// A zero-length ray at the clicked world point, hitting only colliders on the
				// Overlapping or Ground layers.
				RaycastHit2D _Click = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, (1 << LayerMask.NameToLayer("Overlapping")) | (1 << LayerMask.NameToLayer("Ground")));
				if (_Click) {
					Collider2D _ClickObject = _Click.collider;

					if (_ClickObject.GetComponent<TransmissionObject> () != null) {
						_ClickObject.GetComponent<TransmissionObject> ().ToggleLocked ();
					} 
					else if (_ClickObject.GetComponent<PhoneUnitScript> () != null) {
						PhoneUnitScript _GetPhoneUnit = _ClickObject.GetComponent<PhoneUnitScript> ();

						// Clicking the unit that is already selected does nothing, so no swap
						// effect or sound plays.
						if (_GetPhoneUnit.SetSelected == true) {
							return;
						}

						m_CurrentPhoneUnits [m_CurrentPhoneUnitIndex].SetSelected = false;

						// UnitID is used as a list index; InitiateLevel passes each unit its loop
						// index, which is also its position in this list.
						m_CurrentPhoneUnitIndex = _GetPhoneUnit.UnitID;
						m_CurrentPhoneUnit = m_CurrentPhoneUnits [m_CurrentPhoneUnitIndex];

						m_CurrentPhoneUnits [m_CurrentPhoneUnitIndex].SetSelected = true;

						GenericSingleton<ObjectPooler>.instance.CreateObject (PooledObjectsEnum.PlayerSwapPar, m_CurrentPhoneUnits [m_CurrentPhoneUnitIndex].transform.position, Quaternion.identity);
						GenericSingleton<GameController>.instance.PlaySound (SFX.SwapUnit, 1f);
					}
				}
			}
		}

		/// <summary>
		/// Order matters here: InitiateLevel must fill the unit list and CurrentTransmissions
		/// before the lines below read them.
		/// </summary>
		void NormalizeGameplay() {
			m_WarningGroup.alpha = 0f;
			m_LastWorkingSatellites = 0;
			m_WhiteScreen.alpha = 0f;
			m_isFinished = false;

			RemovePhoneUnits ();

			// Cleared so the previous level's hubs are not used; LevelCard.NormalizeLevel sets the
			// new ones.
			m_CurrentTransmissions = null;

			m_LevelCardController.InitiateLevel ();

			// The level must have at least one player point, because index 0 is read here.
			m_CurrentPhoneUnit = m_CurrentPhoneUnits [m_CurrentPhoneUnitIndex];
			// Snaps instead of easing, so a new level starts centred on unit 0.
			UpdateCameraPosToPlayer (_ToNormalize: true);

			m_TransmissionColliders = new Collider2D[m_CurrentTransmissions.Length];

			for (int _AssetLoop = 0; _AssetLoop < m_TransmissionColliders.Length; _AssetLoop++) {
				m_TransmissionColliders [_AssetLoop] = m_CurrentTransmissions [_AssetLoop].GetComponent<Collider2D> ();
			}

			// Every bluetooth lock uses this same array, so it has to be built before this loop.
			for (int _AssetLoop = 0; _AssetLoop < m_CurrentBluetoothObjects.Length; _AssetLoop++) {
				m_CurrentBluetoothObjects [_AssetLoop].GetTransmissionColliders = m_TransmissionColliders;
			}

			// CurrentLevel is zero-based, so level 0 is shown as Level 1.
			m_LevelText.text = "Level " + (GenericSingleton<GameController>.instance.PlayerData.CurrentLevel + 1);
		}

		public void GameplayControls () {
			if (m_CurrentPhoneUnit != null) {
				m_CurrentPhoneUnit.ControllableFunctions ();
			}

			// Ignored during transitions and while no units exist, for example after a death or a
			// win.
			if (Input.GetKeyDown (KeyCode.Escape) && GenericSingleton<TransitionScript>.instance.isTransitioning == false && m_CurrentPhoneUnits.Count > 0) {
				GenericSingleton<GameController>.instance.PlaySound (SFX.GameButton, 1f);
				GoOffGameplay (Panels.Menu);
			}
		}

		public void EndItemCollected() {
			m_CollectForEndLeft--;
			RefreshMessagingLeftLabel ();

			// The check is below 1 rather than equal to 0, so a count that drops below zero still
			// counts as done.
			if (m_CollectForEndLeft < 1) {
				GenericSingleton<GameController>.instance.PlaySound (SFX.MessageSent, 1f);
			}
		}

		public void RefreshMessagingLeftLabel() {
			m_MessagesLeftText.text = m_CollectForEndLeft.ToString();
			// While items are left, the counter panel shows and the messages are half transparent;
			// at zero this flips.
			m_MessagesContainer.alpha = (m_CollectForEndLeft < 1) ? 1f : 0.5f;
			m_MessagesLeftPanel.alpha = (m_CollectForEndLeft < 1) ? 0f : 1f;
		}

		void ForceWin() {
			m_isFinished = true;

			GenericSingleton<GameController>.instance.PlaySound (SFX.LevelFinished, 1f);

			foreach (PhoneUnitScript _PhoneUnit in m_CurrentPhoneUnits) {
				GenericSingleton<ObjectPooler>.instance.CreateObject (PooledObjectsEnum.PlayerSuccessParticle, _PhoneUnit.transform.position, Quaternion.identity);
			}

			m_WarningGroup.alpha = 1f;
			SetWarningBarColor ("#58B537FF");
			m_WarningText.text = "Messages are sent!";
			StartCoroutine ("WinningSequence");
		}

		/// <summary>
		/// The units are removed at once, and two seconds later the next level loads behind a
		/// transition, or the finish panel opens after the last level. With 5 levels, CurrentLevel
		/// 3 advances to 4 and is saved; at 4 the finish panel is shown.
		/// </summary>
		IEnumerator WinningSequence() {
			RemovePhoneUnits ();

			yield return new WaitForSeconds (2f);

			if (GenericSingleton<GameController>.instance.PlayerData.CurrentLevel < m_LevelCardController.GetLevelsCount - 1) {
				GenericSingleton<GameController>.instance.PlayerData.CurrentLevel++;
				GenericSingleton<GameController>.instance.PlayerDataManipulation(PlayerDataState.Save);

				GenericSingleton<TransitionScript>.instance.TransitionInit (delegate() {
					NormalizeGameplay();
				});
			} else {
				GoOffGameplay (Panels.Finish);
			}
		}

		/// <summary>
		/// Removing the units first stops controls and Escape while the transition runs; the panel
		/// change happens inside the transition callback.
		/// </summary>
		void GoOffGameplay(Panels _WhichPanel) {
			RemovePhoneUnits ();

			GenericSingleton<TransitionScript>.instance.TransitionInit (delegate() {
				m_LevelCardController.SetLevelCardsVisible = false;
				GenericSingleton<PanelsController>.instance.ChangePanel (_WhichPanel);
			});
		}

		void UpdateCameraPosToPlayer(bool _ToNormalize = false) {
			Vector3 _Position = (m_CurrentPhoneUnits.Count > 0 ? m_CurrentPhoneUnits [m_CurrentPhoneUnitIndex].transform.position : m_UnitLastPos);
			_Position.z = -10f;

			if (_ToNormalize) {
				m_CameraTransform.position = _Position;
			} else {
				// Closes 5·deltaTime of the gap per frame, so the camera trails the unit smoothly.
				m_CameraTransform.position = Vector3.Lerp (m_CameraTransform.position, _Position, Time.deltaTime * 5f);
			}
		}

		// UI - Error Function -------------------------------------------------------------------------------
		public void PhoneUnitHarmed(bool _isInterence = false, int _PassPhoneUnit = -1) {

			// Shows the red warning, bursts particles at every unit, removes the units and
			// restarts the level. Passing a unit index other than the selected one appends (Clone)
			// to the label.
			if (_isInterence) {
				GenericSingleton<GameController>.instance.PlaySound (SFX.Interference, 1f);
			}

			m_WarningGroup.alpha = 1f;
			SetWarningBarColor ("#BF3C5CFF");
			m_WarningText.text = (_isInterence ? "Interference" : "Fluctuated");

			if (_PassPhoneUnit > -1)
				m_WarningText.text += (_PassPhoneUnit != m_CurrentPhoneUnitIndex ? " (Clone)" : string.Empty);

			GenericSingleton<GameController>.instance.PlaySound (SFX.PlayerExplode, 1f);

			foreach (PhoneUnitScript _PhoneUnit in m_CurrentPhoneUnits) {
				GenericSingleton<ObjectPooler>.instance.CreateObject (PooledObjectsEnum.PlayerDeadParticle, _PhoneUnit.transform.position, Quaternion.identity);
			}

			RemovePhoneUnits ();
			StartCoroutine ("GameplayRestart");
		}

		IEnumerator GameplayRestart() {
			m_WhiteScreen.alpha = 0.7f;

			// Fades from 0.7 to 0 at one unit per second, which takes about 0.7 seconds, then
			// waits one second before reloading.
			while (m_WhiteScreen.alpha > 0f) {
				yield return new WaitForEndOfFrame ();
				m_WhiteScreen.alpha = Mathf.MoveTowards (m_WhiteScreen.alpha, 0f, Time.deltaTime);
			}

			yield return new WaitForSeconds (1f);

			GenericSingleton<TransitionScript>.instance.TransitionInit (delegate() {
				NormalizeGameplay ();
			});
		}
	}
}
