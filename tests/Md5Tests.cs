/*
 * Checks both Md5 classes against the standard MD5 digest of "abc", written as 32 uppercase hex
 * digits.
 */
using Xunit;

namespace Lorbelio.Tests
{
    public class Md5Tests
    {
        [Fact]
        public void GetMd5OutStringGivesUppercaseHexWithoutDashes()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Lorbelio.Base.Md5.GetMd5OutString("abc"));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Lorbelio.Controls.Md5.GetMd5OutString("abc"));
        }
    }
}
