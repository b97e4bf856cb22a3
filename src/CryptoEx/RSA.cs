using System;
using System.Security.Cryptography;
using System.Text;
using CryptoEx;

namespace CryptoEx
{
	/// <summary>
	/// RSA class
	/// </summary>
	public class RSA : IDisposable
	{
        private RSACryptoServiceProvider RSAer;
        private Encoding e;
		
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="keysize">key size in bits, 512 to 16384</param>
        public RSA(int keysize)
        {			
            //create RSA instance
            RSAer = new RSACryptoServiceProvider(keysize);
            e = System.Text.Encoding.UTF8;
        }

        /// <summary>
        /// encrypt bytes
        /// </summary>
        /// <param name="PlainText">plain bytes to encrypt</param>
        /// <param name="OAEP">padding mode: true->maximum padding</param>
        public byte[] EncryptBytes(byte[] PlainText, bool OAEP)
        {
            return RSAer.Encrypt(PlainText, OAEP);
        }

        /// <summary>
        /// encrypt string
        /// </summary>
        /// <param name="PlainText">plain string to encrypt</param>
        /// <param name="OAEP">padding mode: true->maximum padding</param>
        public byte[] EncryptString(string PlainText, bool OAEP)
        {
            byte[] arr = e.GetBytes(PlainText);
            return RSAer.Encrypt(arr, OAEP);
        }

        /// <summary>
        /// decrypt bytes
        /// </summary>
        /// <param name="CypherText">encrypted bytes</param>
        /// <param name="OAEP">padding mode: true->maximum padding</param>
        public byte[] DecryptBytes(byte[] CypherText, bool OAEP)
        {
            return RSAer.Decrypt(CypherText, OAEP);
        }
        /// <summary>
        /// decrypt to string
        /// </summary>
        /// <param name="CypherText">encrypted bytes</param>
        /// <param name="OAEP">padding mode: true->maximum padding</param>
        public string DecryptString(byte[] CypherText, bool OAEP)
        {
            byte[] r = RSAer.Decrypt(CypherText, OAEP);
            return e.GetString(r, 0, r.Length);
        }

        /// <summary>
        /// export key as a CSP blob
        /// </summary>
        /// <param name="Private">true->returns the private key, otherwise just the public key</param>
        public byte[] ExportKey(bool Private)
        {
            return RSAer.ExportCspBlob(Private);
        }

        /// <summary>
        /// imports key from a CSP blob
        /// </summary>
        public void ImportKey(byte[] blob)
        {
            RSAer.ImportCspBlob(blob);
        }

        /// <summary>
        /// sign bytes with SHA1
        /// </summary>
        public byte[] SignData(byte[] data)
        {
            return RSAer.SignData(data, new SHA1CryptoServiceProvider());
        }

        /// <summary>
        /// sign string with SHA1
        /// </summary>
        public byte[] SignString(string data)
        {
            byte[] arr = e.GetBytes(data);
            return RSAer.SignData(arr, new SHA1CryptoServiceProvider());
        }

        /// <summary>
        /// verify data with SHA1
        /// </summary>
        public bool VerifyData(byte[] data, byte[] signature)
        {
            return RSAer.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
        }

        /// <summary>
        /// verify string with SHA1
        /// </summary>
        public bool VerifyString(string data, byte[] signature)
        {
            byte[] arr = e.GetBytes(data);
            return RSAer.VerifyData(arr, new SHA1CryptoServiceProvider(), signature);
        }

        /// <summary>
        /// gets dll version
        /// </summary>
		public double DLLversion
		{
			get 
			{
				return MD5.version;
			}
		}
        /// <summary>
        /// gets key size
        /// </summary>
        public int KeySize
        {
            get
            {
                return RSAer.KeySize;
            }
        }

        public void Dispose()
        {
            RSAer.Clear();
            RSAer = null;
        }
    }
}
