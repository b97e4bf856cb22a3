/*
 * Xunit tests that pin the CryptoEx wrappers through their public calls: base64 text conversion,
 * MD5 and SHA-1 over part of an array, string and single-block round trips for the DES, TripleDES,
 * RC2 and Rijndael classes, key regeneration and DES weak-key checks, and RSA encryption and
 * signing. Most expectations are round trips, so they hold for whatever key an object starts with;
 * only the base64 and hash tests compare against fixed output.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using CryptoEx;
using Xunit;

public class CryptoExTests
{
    /// <summary>
    /// The expected base64 fixes how Cyrillic text is turned into bytes before encoding, so
    /// changing that conversion fails the first two asserts; text with spaces and a '!' must throw
    /// FormatException rather than decode to something.
    /// </summary>
    [Fact]
    public void Base64RoundTripsNonAsciiTextAndRejectsInvalidInput()
    {
        Base64 b64 = new Base64();
        Assert.Equal("0J/RgNC40LLQtdGC", b64.StringToBase64("Привет"));
        Assert.Equal("Привет", b64.Base64ToString("0J/RgNC40LLQtdGC"));
        Assert.Throws<FormatException>(() => b64.Base64ToString("not base64!"));
    }

    [Fact]
    public void HashesMatchKnownDigests()
    {
        // ComputeHash(data, 1, 3) must hash only bytes 1 to 3 of "xabcx", that is "abc"; the
        // expected values are the standard MD5 and SHA-1 digests of "abc", so an offset or count
        // that is ignored or shifted gives a different hex string.
        byte[] data = Encoding.ASCII.GetBytes("xabcx");
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", BitConverter.ToString(new CryptoEx.MD5().ComputeHash(data, 1, 3)).Replace("-", ""));
        Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", BitConverter.ToString(new CryptoEx.SHA1().ComputeHash(data, 1, 3)).Replace("-", ""));
    }

    [Fact]
    public void SymmetricCiphersRoundTripStringsAndOneBlock()
    {
        // Offset 2 skips the "xx" prefix: "xx8 bytes!" leaves 8 bytes, one 64-bit block for DES,
        // TripleDES and RC2, and "xx16 bytes here!!!" leaves 16 bytes, which the test treats as
        // one Rijndael block.
        byte[] eight = Encoding.ASCII.GetBytes("xx8 bytes!");
        byte[] sixteen = Encoding.ASCII.GetBytes("xx16 bytes here!!!");
        var des = new CryptoEx.DES(); var tdes = new CryptoEx.TripleDES(); var rc2 = new CryptoEx.RC2(); var rj = new CryptoEx.Rijndael();
        // The string round trips use Cyrillic text, so they also fail if encrypting and decrypting
        // convert text to bytes in different ways.
        Assert.Equal("Текст сообщения", des.DecryptString(des.EncryptString("Текст сообщения")));
        Assert.Equal("Текст сообщения", tdes.DecryptString(tdes.EncryptString("Текст сообщения")));
        Assert.Equal("Текст сообщения", rc2.DecryptString(rc2.EncryptString("Текст сообщения")));
        Assert.Equal("Текст сообщения", rj.DecryptString(rj.EncryptString("Текст сообщения")));
        // EncryptBytes is given start offset 2, and DecryptBytes gets 0 because the cipher array
        // begins at its first byte; the result must equal the 8 plain bytes exactly, so any
        // padding added on encryption has to be stripped on decryption.
        Assert.Equal("8 bytes!", Encoding.ASCII.GetString(des.DecryptBytes(des.EncryptBytes(eight, 2), 0)));
        Assert.Equal("8 bytes!", Encoding.ASCII.GetString(tdes.DecryptBytes(tdes.EncryptBytes(eight, 2), 0)));
        Assert.Equal("8 bytes!", Encoding.ASCII.GetString(rc2.DecryptBytes(rc2.EncryptBytes(eight, 2), 0)));
        Assert.Equal("16 bytes here!!!", Encoding.ASCII.GetString(rj.DecryptBytes(rj.EncryptBytes(sixteen, 2), 0)));
    }

    [Fact]
    public void NewKeyFailsToDecryptAndDesKnowsWeakKeys()
    {
        var des = new CryptoEx.DES();
        byte[] cypher = des.EncryptString("secret");
        byte[] oldKey = des.Key;
        des.GenerateKey();
        Assert.NotEqual(oldKey, des.Key);
        // ThrowsAny passes only if DecryptString itself throws a CryptographicException under the
        // new key; if it returned any string, equal or not, no such exception occurs and the test
        // fails.
        Assert.ThrowsAny<CryptographicException>(() => Assert.NotEqual("secret", des.DecryptString(cypher)));
        // Eight 0x01 bytes is one of the four DES weak keys and alternating 0x01/0xFE is one of
        // the semi-weak pairs; the bytes 1 to 8 form an ordinary key and must give false.
        Assert.True(des.IsWeakKey(new byte[] { 1, 1, 1, 1, 1, 1, 1, 1 }));
        Assert.True(des.IsSemiWeakKey(new byte[] { 1, 0xFE, 1, 0xFE, 1, 0xFE, 1, 0xFE }));
        Assert.False(des.IsWeakKey(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
    }

    [Fact]
    public void RsaEncryptsSignsAndVerifiesWithOnlyThePublicKey()
    {
        // After ImportKey, publicOnly must verify rsa's signature, so it holds rsa's public key;
        // the last assert expects ExportKey(false) to leave out the private part, since decrypting
        // with publicOnly then throws.
        var rsa = new CryptoEx.RSA(512);
        Assert.Equal("тайна", rsa.DecryptString(rsa.EncryptString("тайна", false), false));
        byte[] signature = rsa.SignString("подпись");
        var publicOnly = new CryptoEx.RSA(512);
        publicOnly.ImportKey(rsa.ExportKey(false));
        Assert.True(publicOnly.VerifyString("подпись", signature));
        // Appending one character must make verification fail, so VerifyString has to cover the
        // whole string it is given.
        Assert.False(publicOnly.VerifyString("подпись!", signature));
        Assert.ThrowsAny<CryptographicException>(() => publicOnly.DecryptString(rsa.EncryptString("x", false), false));
    }
}
