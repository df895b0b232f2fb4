/// <summary>
/// Interface for anything that can be hit, taking the attack amount as a float.
/// </summary>
public interface IHitable
{
    void OnHit(float attack);
}
