/*
 * Shows the splash screen: after half a second the canvas group fades from 0 to 1 at one unit per
 * second, holds for 2.5 seconds, then loads GameScene asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace EvbeVan.GGJ2018Game {
	public class GGJSplash : MonoBehaviour {

		[SerializeField]
		private CanvasGroup m_CanvasGroup;

		void Start() {
			StartCoroutine("SplashSequence");
		}

		IEnumerator SplashSequence() {
			m_CanvasGroup.alpha = 0;

			yield return new WaitForSeconds (0.5f);

			while (m_CanvasGroup.alpha < 1f) {
				yield return new WaitForEndOfFrame ();
				m_CanvasGroup.alpha = Mathf.MoveTowards (m_CanvasGroup.alpha, 1f, Time.deltaTime);
			}

			yield return new WaitForSeconds (2.5f);

			AsyncOperation _AsyncOperation = SceneManager.LoadSceneAsync ("GameScene");

			// Yielding the operation itself resumes the coroutine once loading is done.
			while (!_AsyncOperation.isDone) {
				yield return _AsyncOperation;
			}

			yield return null;
		}
	}
}
