/*
 * Checks path joining and whitespace handling in the utility helpers.
 */
using TALBETRA.Utility;
using Xunit;

namespace GALBETEC.Tests
{
	public class UtilityTests
	{
		[Fact]
		public void CombineJoinsWithOneSlash()
		{
			Assert.Equal("/application/font", XPathUtility.Combine("/application", "font"));
			// A leading slash on the second part must not produce a doubled slash.
			Assert.Equal("/application/font", XPathUtility.Combine("/application", "/font"));
		}

		[Fact]
		public void NormalizeCollapsesWhiteSpace()
		{
			Assert.Equal("a b c", StringUtility.NormalizeStringWhiteSpace("\n\t a  b\r\n c "));
			Assert.True(StringUtility.IsEmpty("  "));
		}
	}
}
