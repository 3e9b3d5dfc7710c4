/*
 * Checks that encrypted output is one Base64 line that hides the plain text and decrypts back
 * exactly, and that cutting five characters off the end makes decryption throw.
 */
using System;
using Clipore;
using Xunit;

namespace Tests
{
    public class MySecurityTests
    {
        [Fact]
        public void EncryptedTextIsOneLineThatDecryptsBack()
        {
            string text = "<historyRoot><theHistory><history history=\"第一行\r\n第二行\" /></theHistory></historyRoot>";
            string line = MySecurity.SEncryptString(text);

            Assert.DoesNotContain("\n", line);
            Assert.DoesNotContain("第一行", line);
            Assert.Equal(text, MySecurity.SDecryptString(line));
        }

        [Fact]
        public void DamagedLineThrows()
        {
            string line = MySecurity.SEncryptString("剪贴记录");
            // Any exception type is accepted, because the cut text can fail either in Base64
            // decoding or in decryption.
            Assert.ThrowsAny<Exception>(() => MySecurity.SDecryptString(line.Substring(0, line.Length - 5)));
        }
    }
}
