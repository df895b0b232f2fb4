/// <summary>
/// An interface with two methods, Open and Close, neither taking arguments.
/// </summary>
public interface IBoxAnim
{
    void Open();
    void Close();
}
