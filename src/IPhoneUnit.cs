/*
 * One member implementers must provide: ControllableFunctions, taking and returning nothing.
 */
namespace EvbeVan.GGJ2018Game
{
    public interface IPhoneUnit
    {
        void ControllableFunctions();
    }
}
