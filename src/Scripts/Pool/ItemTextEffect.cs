/// <summary>
/// A HurtText with nothing added; the example program prints its instances as heal text, not hurt
/// text.
/// </summary>
public class ItemTextEffect : HurtText
{
}
