/*
 * Handles finish-screen buttons: index 0 transitions back to the menu panel, and every press,
 * whatever its index, plays the button sound.
 */
using UnityEngine;
using TMPro;

namespace EvbeVan.GGJ2018Game {
	public class FinishController : MonoBehaviour {
		
		public void ButtonCallback(int _GetIndex) {
			if (_GetIndex == 0) {
				GenericSingleton<TransitionScript>.instance.TransitionInit (delegate() {
					GenericSingleton<PanelsController>.instance.ChangePanel (Panels.Menu);
				});
			}

			GenericSingleton<GameController>.instance.PlaySound (SFX.GameButton, 1f);
		}
	}
}
