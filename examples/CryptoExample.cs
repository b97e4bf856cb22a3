/*
 * Runs each CryptoEx class through a round trip and prints what came back. It covers Base64 encode
 * and decode, MD5 and SHA1 digests of "abc" printed as hex by Program.Hex, and encrypt then
 * decrypt with DES, TripleDES, RC2 and Rijndael on a string and on one block. It ends with the DES
 * weak-key checks and RSA encryption and signing. Each cipher object both encrypts and decrypts,
 * so each line shows whether a value survives a round trip with that object's own key.
 */
using System;
using System.Text;
using CryptoEx;

static class CryptoExample
{
    public static void Run()
    {
        Console.WriteLine("== CryptoEx");
        Base64 b64 = new Base64();
        // The text mixes Cyrillic and Latin letters, so the round trip also covers characters
        // outside ASCII.
        string coded = b64.StringToBase64("Привет, SMS");
        Console.WriteLine("Base64: " + coded + " -> " + b64.Base64ToString(coded));

        byte[] data = Encoding.UTF8.GetBytes("abc");
        Console.WriteLine("MD5(abc):  " + Program.Hex(new MD5().ComputeHash(data, 0, data.Length)));
        Console.WriteLine("SHA1(abc): " + Program.Hex(new SHA1().ComputeHash(data, 0, data.Length)));

        DES des = new DES();
        des.GenerateKey();
        des.GenerateIV();
        Console.WriteLine("DES key " + Program.Hex(des.Key) + " IV " + Program.Hex(des.IV));
        Console.WriteLine("DES string: " + des.DecryptString(des.EncryptString("secret text")));
        // Each block test passes exactly one block of ASCII text: 8 bytes here and for TripleDES
        // and RC2, 16 for Rijndael.
        Console.WriteLine("DES block:  " + Encoding.ASCII.GetString(des.DecryptBytes(des.EncryptBytes(Encoding.ASCII.GetBytes("8 bytes!"), 0), 0)));
        Console.WriteLine("DES weak key 0101010101010101: " + des.IsWeakKey(new byte[] { 1, 1, 1, 1, 1, 1, 1, 1 }));
        Console.WriteLine("DES semi-weak key 01FE01FE01FE01FE: " + des.IsSemiWeakKey(new byte[] { 1, 0xFE, 1, 0xFE, 1, 0xFE, 1, 0xFE }));

        TripleDES tdes = new TripleDES();
        Console.WriteLine("TripleDES string: " + tdes.DecryptString(tdes.EncryptString("secret text")));
        Console.WriteLine("TripleDES block:  " + Encoding.ASCII.GetString(tdes.DecryptBytes(tdes.EncryptBytes(Encoding.ASCII.GetBytes("8 bytes!"), 0), 0)));
        RC2 rc2 = new RC2();
        Console.WriteLine("RC2 string: " + rc2.DecryptString(rc2.EncryptString("secret text")));
        Console.WriteLine("RC2 block:  " + Encoding.ASCII.GetString(rc2.DecryptBytes(rc2.EncryptBytes(Encoding.ASCII.GetBytes("8 bytes!"), 0), 0)));
        Rijndael rj = new Rijndael();
        Console.WriteLine("Rijndael string: " + rj.DecryptString(rj.EncryptString("secret text")));
        Console.WriteLine("Rijndael block:  " + Encoding.ASCII.GetString(rj.DecryptBytes(rj.EncryptBytes(Encoding.ASCII.GetBytes("sixteen bytes!!!"), 0), 0)));

        RSA rsa = new RSA(1024);
        Console.WriteLine("RSA string: " + rsa.DecryptString(rsa.EncryptString("secret text", true), true));
        byte[] signature = rsa.SignString("signed text");
        RSA verifier = new RSA(1024);
        // The check below runs on a second object that holds only what ExportKey(false) returned,
        // not on the object that signed.
        verifier.ImportKey(rsa.ExportKey(false));
        Console.WriteLine("RSA signature verified with the exported public key: " + verifier.VerifyString("signed text", signature));
        Console.WriteLine("RSA signature of changed text: " + verifier.VerifyString("signed text!", signature));
    }
}
