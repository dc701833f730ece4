/*
 * Program.Status casts the index of the active panel to it.
 */
namespace EvbeVan.GGJ2018Game
{
    public enum Panels
    {
        Menu,
        Gameplay,
        Finish
    }
}
