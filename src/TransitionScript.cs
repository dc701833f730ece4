/*
 * Screen transition overlay. TransitionInit stores a callback and runs a coroutine that shows the
 * overlay in the next colour of a cycling list and scales it up from zero to full size. It calls
 * the callback while the screen is covered, then scales the overlay back down and hides it. While
 * this runs, the parent image blocks UI raycasts, and isTransitioning reports whether the overlay
 * image is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace EvbeVan.GGJ2018Game
{
    public class TransitionScript : GenericSingleton<TransitionScript>
    {
        bool TransitionEnabled
        {
            set
            {
                m_ParentImage.raycastTarget = value;
                m_TransitionImage.enabled = value;
                // Turning the overlay on or off both reset the scale to zero, so each transition
                // grows from nothing.
                m_TransitionImgRect.localScale = Vector2.zero;
            }
        }

        public bool isTransitioning { get { return m_TransitionImage.enabled; } }

        public delegate void AfterTransitionDelegate();

        AfterTransitionDelegate m_AfterTransitionEvent;

        [SerializeField]
        Image m_ParentImage;

        [SerializeField]
        Image m_TransitionImage;

        [SerializeField]
        RectTransform m_TransitionImgRect;

        [Space]
        [SerializeField]
        AnimationCurve m_OutCurve;

        [SerializeField]
        AnimationCurve m_InCurve;

        [Space]
        [SerializeField]
        Color[] m_TransitionColors;

        int m_CurrentColorIndex;

        void Start()
        {
            TransitionEnabled = false;
        }

        public void TransitionInit(AfterTransitionDelegate _AfterTransitionEvent)
        {
            // Replaces any callback stored earlier, so a transition already running calls the
            // newest one when it reaches full cover.
            m_AfterTransitionEvent = _AfterTransitionEvent;

            StartCoroutine("TransitionSequence");
        }

        IEnumerator TransitionSequence()
        {
            TransitionEnabled = true;
            m_TransitionImage.color = m_TransitionColors[m_CurrentColorIndex];
            // Cycles through the colours: with three colours the indices go 0, 1, 2, 0.
            m_CurrentColorIndex = (int)Mathf.Repeat(m_CurrentColorIndex + 1, m_TransitionColors.Length);

            yield return StartCoroutine(ScaleTransition(true));

            // Runs at full scale, after the scale-in has finished and before the scale-out starts.
            m_AfterTransitionEvent();

            yield return StartCoroutine(ScaleTransition(false));


            TransitionEnabled = false;

            yield return null;
        }

        IEnumerator ScaleTransition(bool _isIn)
        {
            float _CurrentTime = 0f;

            float _TargetScale = (_isIn) ? 1 : 0;

            // Exits only when the x scale equals the target exactly. This needs the curve to
            // return 0 for an input of 0 when scaling out, and 1 for an input of 1 when scaling
            // in.
            while (m_TransitionImgRect.localScale.x != _TargetScale)
            {
                yield return new WaitForEndOfFrame();

                // _CurrentTime climbs toward 1 by the frame time, and each frame lerps from the
                // current scale toward the target by that fraction, then maps the result through
                // the in or out curve. After at most about one second the fraction reaches 1.
                _CurrentTime = Mathf.MoveTowards(_CurrentTime, 1f, Time.deltaTime);
                float _SetLerp = Mathf.Lerp(m_TransitionImgRect.localScale.x, _TargetScale, _CurrentTime);
                float _SetScale = _isIn ? m_InCurve.Evaluate(_SetLerp) : m_OutCurve.Evaluate(_SetLerp);
                m_TransitionImgRect.localScale = new Vector2(_SetScale, _SetScale);

            }

            yield return new WaitForEndOfFrame();
            // Snaps to the exact target after the loop.
            m_TransitionImgRect.localScale = new Vector2(_TargetScale, _TargetScale);
        }
    }
}
