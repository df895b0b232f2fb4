/// <summary>
/// Two player movement kinds: onFoot and onMobile.
/// </summary>
public enum PlayerMoveType
{
    onFoot,
    onMobile
}
