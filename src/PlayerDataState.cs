/*
 * Two states, Save and Load; the default value is Save.
 */
namespace EvbeVan.GGJ2018Game
{
    public enum PlayerDataState
    {
        Save,
        Load
    }
}
