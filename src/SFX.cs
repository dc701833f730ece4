namespace EvbeVan.GGJ2018Game
{
    /// <summary>
    /// The sounds under Resources/Sounds, loaded by GameController in this order.
    /// </summary>
    public enum SFX
    {
        GameButton,
        BluetoothPanel,
        SatelliteConnect,
        SwapUnit,
        MessageSent,
        LevelFinished,
        Interference,
        PlayerExplode,
        HubLocked,
        HubUnLocked,
        TransmissionAttract,
        GetMessage,
        UnitJump
    }
}
