/*
 * Round-trips a request Hashtable through Aes.Encrypt and Aes.Decrypt with one password and checks
 * the decrypted JSON keeps each value.
 */
using System.Collections;
using Communication.Cryptography;
using Xunit;

namespace Game.Tests
{
    public class CryptographyTests
    {
        [Fact]
        public void RequestParametersComeBackWhole()
        {
            // as Server.Request: the Hashtable of a web call, sealed with the game's password
            var hash = new Hashtable { { "userKey", "u-0001" }, { "comment", "line1\n\"quoted\" \\ テスト" } };
            string sealedText = Aes.Encrypt(hash, "password");
            string json = Aes.Decrypt(sealedText, "password");
            Assert.Contains("\"userKey\":\"u-0001\"", json);
            // The newline, quotes and backslash come back JSON-escaped, and the Japanese text
            // comes back unescaped.
            Assert.Contains("\"comment\":\"line1\\n\\\"quoted\\\" \\\\ テスト\"", json);
            Assert.EndsWith("}", json);
        }
    }
}
