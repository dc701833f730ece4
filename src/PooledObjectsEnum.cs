/// <summary>
/// The pooled prefabs, each named as in Resources/Prefabs/_ObjectPooler.json.
/// </summary>
public enum PooledObjectsEnum
{
    PhoneUnit,
    PlayerSwapPar,
    MessageGetParticle,
    PlayerSuccessParticle,
    PlayerDeadParticle,
    Count
}
