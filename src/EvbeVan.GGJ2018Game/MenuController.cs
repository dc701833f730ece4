/*
 * Drives the main menu. Each time the menu is shown, it reloads saved player data and shows the
 * continue button only when a level above zero is saved. Its button callback starts a colour
 * transition that switches to the gameplay panel, either from level zero or from the loaded level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvbeVan.GGJ2018Game
{
    public class MenuController: MonoBehaviour
    {
        [SerializeField]
        GameObject m_ContinueButton;

        bool m_isInit;

        void Start()
        {
            NormalizeMenu();
            // Set after the first normalize because Unity calls OnEnable before Start on first
            // activation. The flag keeps that first OnEnable from loading before Start does, and
            // makes every later re-enable refresh the menu.
            m_isInit = true;
        }

        void OnEnable()
        {
            if(m_isInit)
            {
                NormalizeMenu();
            }
        }

        void NormalizeMenu()
        {
            GenericSingleton<GameController>.instance.PlayerDataManipulation(PlayerDataState.Load);

            m_ContinueButton.SetActive(GenericSingleton<GameController>.instance.PlayerData.CurrentLevel > 0);
        }

        public void ButtonCallback(int _GetIndex)
        {
            // Index 0 starts a new game by setting the level to 0 in memory only. Index 1
            // continues with the level loaded in NormalizeMenu. Any other index just plays the
            // button sound.
            switch (_GetIndex)
            {
                case 0:
                    GenericSingleton<GameController>.instance.PlayerData.CurrentLevel = 0;
                    GenericSingleton<TransitionScript>.instance.TransitionInit(delegate ()
                    {
                        GenericSingleton<PanelsController>.instance.ChangePanel(Panels.Gameplay);
                    });
                    break;
                case 1:
                    GenericSingleton<TransitionScript>.instance.TransitionInit(delegate ()
                    {
                        GenericSingleton<PanelsController>.instance.ChangePanel(Panels.Gameplay);
                    });
                    break;
            }

            GenericSingleton<GameController>.instance.PlaySound(SFX.GameButton, 1f);
        }
    }
}
