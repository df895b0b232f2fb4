using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsDefaultsThenTheMenuWithThePlayerRiding()
    {
        string o = Play.Run("wait 4; status");
        Assert.Contains("0.00 LoadDefault , file not exist", o);
        Assert.Contains("3.82 scene Menu loaded", o);
        Assert.Contains("player riding at (0.0, 0.0)", o);
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(o, "scenery at").Count);
    }
}
