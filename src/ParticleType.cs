/// <summary>
/// Resource ids of the particle effects that code plays by name.
/// </summary>
public class ParticleType
{
    public const int EnemySearchRange = 3001;
}
