/// <summary>
/// One method that takes a Shooter, called to update a transform while in a level.
/// </summary>
public interface IWeponTransformUpdate
{
    void InLevelUpdateTransform(Shooter shooter);
}
