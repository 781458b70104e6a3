using Xunit;
public class Smoke
{
    [Fact]
    public void Runs()
    {
        Assert.Equal("3.1.0", ralvario.LicenseMan.version);
    }
}
