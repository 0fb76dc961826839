/// <summary>
/// The rows of the bonus panel, in BonusManager.bonuses order (cast to int to index it).
/// </summary>
public enum BonusType
{
    VIDEO,
    LIKE_FB,
    FOLLOW_TWITTER,
    SHARE,
    FANSIS_UNIVERSE
}
