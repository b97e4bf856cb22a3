using System;
using System.IO;
using System.Security.Cryptography;

namespace CryptoEx
{
	/// <summary>
	/// RC2 class
	/// </summary>
	public class RC2 : IDisposable
	{
		private RC2CryptoServiceProvider RC2er;

		/// <summary>
		/// default constructor
		/// </summary>
		public RC2()
		{
			//create instance of RC2
			RC2er = new RC2CryptoServiceProvider();
		}

        /// <summary>
        /// encrypt block of 8 bytes
        /// </summary>
        /// <param name="plain">plain bytes</param>
        /// <param name="start">start index</param>
        /// <returns>encrypted bytes</returns>
		public byte[] EncryptBytes(byte[] plain, int start)
		{
			byte[] cyph = new byte[8];
			ICryptoTransform t = RC2er.CreateEncryptor();
			t.TransformBlock(plain, start, 8, cyph, 0);
			t.Dispose();
			return cyph;
		}
        /// <summary>
        /// encrypt stirng of any length
        /// </summary>
        /// <param name="PlainText">plain string</param>
        /// <returns>encrypted bytes</returns>
        public byte[] EncryptString(string PlainText)
        {
            MemoryStream memstream = new MemoryStream();
            CryptoStream crystream = new CryptoStream(memstream, RC2er.CreateEncryptor(), CryptoStreamMode.Write);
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
			ICryptoTransform t = RC2er.CreateDecryptor();
			t.TransformBlock(code, start, 8, plain,0);
			t.TransformBlock(code, start, 8, plain,0);
			t.Dispose();
			return plain;
		}
        /// <summary>
        /// decrypt bytes into string
        /// </summary>
        /// <param name="CypherText">encrypted bytes</param>
        /// <returns>plain string</returns>
        public string DecryptString(byte[] CypherText)
        {
            MemoryStream memstream = new MemoryStream(CypherText);
            CryptoStream crystream = new CryptoStream(memstream, RC2er.CreateDecryptor(), CryptoStreamMode.Read);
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
			RC2er.GenerateKey();
		}

        /// <summary>
        /// generate random IV
        /// </summary>
		public void GenerateIV()
		{
			RC2er.GenerateIV();
		}
		
        /// <summary>
        /// block size
        /// </summary>
		public int BlockSize
		{
			get 
			{
				return RC2er.BlockSize;
			}
			set
			{
				RC2er.BlockSize = value;
			}
		}

        /// <summary>
        /// dll version number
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
                return (int)RC2er.Mode;
            }
            set
            {
                RC2er.Mode = (System.Security.Cryptography.CipherMode)value;
            }
        }

        /// <summary>
        /// initialization vector, byte[]
        /// </summary>
		public byte[] IV
		{
			get 
			{
				return RC2er.IV;
			}
			set
			{
				RC2er.IV = value;
			}
		}

		/// <summary>
		/// key, byte[]
		/// </summary>
		public byte[] Key
		{
			get 
			{
				return RC2er.Key;
			}
			set
			{
				RC2er.Key = value;
			}
		}

        /// <summary>
        /// key size, integer
        /// </summary>
        public int KeySize
        {
            get
            {
                return RC2er.KeySize;
            }
            set
            {
                RC2er.KeySize = value;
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
				i[0] = RC2er.LegalBlockSizes[0].MaxSize;
				i[1] = RC2er.LegalBlockSizes[0].MinSize;
				i[2] = RC2er.LegalBlockSizes[0].SkipSize;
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
				i[0] = RC2er.LegalKeySizes[0].MaxSize;
				i[1] = RC2er.LegalKeySizes[0].MinSize;
				i[2] = RC2er.LegalKeySizes[0].SkipSize;
				return i;
			}
		}

        public void Dispose()
        {
            RC2er.Clear();
            RC2er = null;
        }
	}
}
