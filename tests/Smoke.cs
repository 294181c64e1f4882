using Xunit;

public class Smoke
{
	[Fact]
	public void Nothing() { Assert.True(System.IO.File.Exists(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Host.dll"))); }
}
