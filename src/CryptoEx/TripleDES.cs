using System;
using System.IO;
using System.Security.Cryptography;

namespace CryptoEx
{
	/// <summary>
	/// TripleDES class
	/// </summary>
	public class TripleDES : IDisposable
	{
		private TripleDESCryptoServiceProvider TripleDESer;

		/// <summary>
		/// default constructor
		/// </summary>
		public TripleDES()
		{
			//create instance of TripleDES
			TripleDESer = new TripleDESCryptoServiceProvider();
		}

        /// <summary>
        /// encrypt a block of 8 bytes
        /// </summary>
        /// <param name="plain">plain bytes</param>
        /// <param name="start">start index</param>
        /// <returns>encrypted bytes</returns>
		public byte[] EncryptBytes(byte[] plain, int start)
		{
			byte[] cyph = new byte[8];
			ICryptoTransform t = TripleDESer.CreateEncryptor();
			t.TransformBlock(plain, start, 8, cyph, 0);
			t.Dispose();
			return cyph;
		}
        /// <summary>
        /// encrypt a string of any length
        /// </summary>
        /// <param name="PlainText">plain string</param>
        /// <returns>encrypted bytes</returns>
        public byte[] EncryptString(string PlainText)
        {
            MemoryStream memstream = new MemoryStream();
            CryptoStream crystream = new CryptoStream(memstream, TripleDESer.CreateEncryptor(), CryptoStreamMode.Write);
            StreamWriter swriter = new StreamWriter(crystream);
            swriter.Write(PlainText);
            swriter.Close();
            crystream.Close();
            byte[] cyph = memstream.ToArray();
            memstream.Close();
            return cyph;
        }
        /// <summary>
        /// decrypt a block of 8 bytes
        /// </summary>
        /// <param name="code">encrypted bytes</param>
        /// <param name="start">start index</param>
        /// <returns>plain bytes</returns>
		public byte[] DecryptBytes(byte[] code, int start)
		{
			byte[] plain = new byte[8];
			ICryptoTransform t = TripleDESer.CreateDecryptor();
			t.TransformBlock(code, start, 8, plain,0);
			t.TransformBlock(code, start, 8, plain,0);
			t.Dispose();
			return plain;
		}
        /// <summary>
        /// decrypt bytes into a string
        /// </summary>
        /// <param name="CypherText">encrypted bytes</param>
        /// <returns>plain string</returns>
        public string DecryptString(byte[] CypherText)
        {
            MemoryStream memstream = new MemoryStream(CypherText);
            CryptoStream crystream = new CryptoStream(memstream, TripleDESer.CreateDecryptor(), CryptoStreamMode.Read);
            StreamReader sreader = new StreamReader(crystream);
            string str = sreader.ReadToEnd();
            sreader.Close();
            crystream.Close();
            memstream.Close();
            return str;
        }

        /// <summary>
        /// generate random key
        /// </summary>
		public void GenerateKey()
		{
			TripleDESer.GenerateKey();
		}

        /// <summary>
        /// generate random IV
        /// </summary>
		public void GenerateIV()
		{
			TripleDESer.GenerateIV();
		}

        /// <summary>
        /// check if the key is a semi-weak key, DES only
        /// </summary>
		public bool IsSemiWeakKey(byte[] Key)
		{
			return DESCryptoServiceProvider.IsSemiWeakKey(Key);
		}

        /// <summary>
        /// check if the key is a weak key, DES only
        /// </summary>
		public bool IsWeakKey(byte[] Key)
		{
			return DESCryptoServiceProvider.IsWeakKey(Key);
		}

        /// <summary>
        /// block size
        /// </summary>
		public int BlockSize
		{
			get 
			{
				return TripleDESer.BlockSize;
			}
			set
			{
				TripleDESer.BlockSize = value;
			}
		}

        /// <summary>
        /// DLL version number
        /// </summary>
		public double DLLversion
		{
			get 
			{
				return MD5.version;
			}
		}

        /// <summary>
        /// mode: 1->CBC 2->ECB 3->OFB 4->CFB 5->CTS
        /// </summary>
        public int Mode
        {
            get
            {
                return (int)TripleDESer.Mode;
            }
            set
            {
                TripleDESer.Mode = (System.Security.Cryptography.CipherMode)value;
            }
        }

        /// <summary>
        /// initialization vector, array of bytes
        /// </summary>
		public byte[] IV
		{
			get 
			{
				return TripleDESer.IV;
			}
			set
			{
				TripleDESer.IV = value;
			}
		}

		/// <summary>
		/// key, array of bytes
		/// </summary>
		public byte[] Key
		{
			get 
			{
				return TripleDESer.Key;
			}
			set
			{
				TripleDESer.Key = value;
			}
		}

        /// <summary>
        /// key size, integer
        /// </summary>
        public int KeySize
        {
            get
            {
                return TripleDESer.KeySize;
            }
            set
            {
                TripleDESer.KeySize = value;
            }
        }

        /// <summary>
        /// legal block sizes, integer[]
        /// </summary>
		public int[] LegalBlockSizes
		{
			get
			{
				int[] i = new int[3];
				i[0] = TripleDESer.LegalBlockSizes[0].MaxSize;
				i[1] = TripleDESer.LegalBlockSizes[0].MinSize;
				i[2] = TripleDESer.LegalBlockSizes[0].SkipSize;
				return i;
			}
		}

        /// <summary>
        /// legal key sizes, integer[]
        /// </summary>
		public int[] LegalKeySizes
		{
			get
			{
				int[] i = new int[3];
				i[0] = TripleDESer.LegalKeySizes[0].MaxSize;
				i[1] = TripleDESer.LegalKeySizes[0].MinSize;
				i[2] = TripleDESer.LegalKeySizes[0].SkipSize;
				return i;
			}
		}

        public void Dispose()
        {
            TripleDESer.Clear();
            TripleDESer = null;
        }
	}
}
