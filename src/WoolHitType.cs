/// <summary>
/// How an enemy was hit, passed to AIBehaviour.Hit as matterAdded.
/// </summary>
public class WoolHitType
{
	public const int Bump = 1;
}
