/*
 * Checks that ml_string returns resource string 1 and ignores the fallback text it is given.
 */
namespace GarteNex.Tests
{
	using MultiLang;
	using Xunit;

	public class MultiLangStringsTests
	{
		[Fact]
		public void StringsAreReadFromTheEmbeddedResources()
		{
			Assert.Equal("Settings", MultiLangStrings.ml_string(1, "Other text"));
			Assert.Equal("Settings", MultiLangStrings.ml_resource(1));
		}
	}
}
