using Xunit;

public class SaveCipherTests
{
	[Fact]
	public void SaveDataRoundTripsThroughTheCipherWithItsKey()
	{
		string json = "{\"coins\":150,\"gold\":5}";
		string saved = RC4.Encrypt("RC4_KEY_PLACEHOLDER", json);
		Assert.NotEqual(json, saved);
		Assert.Equal(json, RC4.Decrypt("RC4_KEY_PLACEHOLDER", saved));
	}
}
