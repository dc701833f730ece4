/*
 * Switches between UI panels kept as children of this object, where the child index matches the
 * Panels enum value. Changing panel hides the current child, shows the new one, and sets the
 * camera background to one colour for Gameplay and another for every other panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EvbeVan.GGJ2018Game
{
    public class PanelsController : GenericSingleton<PanelsController>
    {
        [SerializeField]
        Camera m_CameraComponent;

        Panels m_CurrentPanel;

        [Space]
        [SerializeField]
        TransitionScript m_TransitionController;

        [SerializeField]
        List<GameObject> m_Panels = new List<GameObject>();

        public void ResetPanels()
        {
            m_Panels.Clear();

            // Collects every child except the last one and hides each, then shows the first; the
            // last child is never toggled by this class.
            for (int a = 0; a < transform.childCount - 1; a++)
            {
                m_Panels.Add(transform.GetChild(a).gameObject);
                m_Panels[a].SetActive(false);
            }

            m_Panels[0].SetActive(true);
            m_CurrentPanel = Panels.Menu;
        }

        public void ChangePanel(Panels _WhichPanel)
        {
            // Must run before m_CurrentPanel is updated, or the old panel would stay visible.
            m_Panels[(int)m_CurrentPanel].SetActive(false);

            m_CurrentPanel = _WhichPanel;
            m_Panels[(int)m_CurrentPanel].SetActive(true);

            Color _BGColor;

            string _ColorToParse = string.Empty;

            switch (_WhichPanel)
            {
                case Panels.Gameplay:
                    _ColorToParse = "#523CA8FF";
                    break;

                default:
                    _ColorToParse = "#B7C3D3FF";
                    break;
            }

            // TryParseHtmlString fills _BGColor from the hex string before the camera uses it.
            ColorUtility.TryParseHtmlString(_ColorToParse, out _BGColor);

            m_CameraComponent.backgroundColor = _BGColor;
        }
    }
}
