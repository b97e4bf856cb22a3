using System;
using System.IO;
using System.Security.Cryptography;

namespace CryptoEx
{
	/// <summary>
	/// Rijndael class
	/// </summary>
	public class Rijndael : IDisposable
	{
		private RijndaelManaged RJer;

		/// <summary>
		/// default constructor
		/// </summary>
		public Rijndael()
		{
			//create instance of Rijndael
			RJer = new RijndaelManaged();
		}

        /// <summary>
        /// encrypt a block of 16 bytes
        /// </summary>
        /// <param name="plain">plain bytes</param>
        /// <param name="start">start index</param>
        /// <returns>encrypted bytes</returns>
		public byte[] EncryptBytes(byte[] plain, int start)
		{
			byte[] cyph = new byte[16];
			ICryptoTransform t = RJer.CreateEncryptor();
			t.TransformBlock(plain, start, 16, cyph, 0);
			t.Dispose();
			return cyph;
		}
        /// <summary>
        /// encrypt string of any length
        /// </summary>
        /// <param name="PlainText">plain string</param>
        /// <returns>encrypted bytes</returns>
        public byte[] EncryptString(string PlainText)
        {
            MemoryStream memstream = new MemoryStream();
            CryptoStream crystream = new CryptoStream(memstream, RJer.CreateEncryptor(), CryptoStreamMode.Write);
            StreamWriter swriter = new StreamWriter(crystream);
            swriter.Write(PlainText);
            swriter.Close();
            crystream.Close();
            byte[] cyph = memstream.ToArray();
            memstream.Close();
            return cyph;
        }
        /// <summary>
        /// decrypt a block of 16 bytes
        /// </summary>
        /// <param name="code">encrypted bytes</param>
        /// <param name="start">start index</param>
        /// <returns>plain bytes</returns>
		public byte[] DecryptBytes(byte[] code, int start)
		{
			byte[] plain = new byte[16];
			ICryptoTransform t = RJer.CreateDecryptor();
			t.TransformBlock(code, start, 16, plain,0);
			t.TransformBlock(code, start, 16, plain,0);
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
            CryptoStream crystream = new CryptoStream(memstream, RJer.CreateDecryptor(), CryptoStreamMode.Read);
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
			RJer.GenerateKey();
		}

        /// <summary>
        /// generate random IV
        /// </summary>
		public void GenerateIV()
		{
			RJer.GenerateIV();
		}

        /// <summary>
        /// block size
        /// </summary>
		public int BlockSize
		{
			get 
			{
				return RJer.BlockSize;
			}
			set
			{
				RJer.BlockSize = value;
			}
		}

        /// <summary>
        /// DLL version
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
                return (int)RJer.Mode;
            }
            set
            {
                RJer.Mode = (System.Security.Cryptography.CipherMode)value;
            }
        }

        /// <summary>
        /// initialization vector, array of bytes
        /// </summary>
		public byte[] IV
		{
			get 
			{
				return RJer.IV;
			}
			set
			{
				RJer.IV = value;
			}
		}

		/// <summary>
		/// key, array of bytes
		/// </summary>
        public byte[] Key
        {
            get
            {
                return RJer.Key;
            }
            set
            {
                RJer.Key = value;
            }
        }

        /// <summary>
        /// key size, integer
        /// </summary>
        public int KeySize
        {
            get
            {
                return RJer.KeySize;
            }
            set
            {
                RJer.KeySize = value;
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
				i[0] = RJer.LegalBlockSizes[0].MaxSize;
				i[1] = RJer.LegalBlockSizes[0].MinSize;
				i[2] = RJer.LegalBlockSizes[0].SkipSize;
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
				i[0] = RJer.LegalKeySizes[0].MaxSize;
				i[1] = RJer.LegalKeySizes[0].MinSize;
				i[2] = RJer.LegalKeySizes[0].SkipSize;
				return i;
			}
		}

        public void Dispose()
        {
            RJer.Clear();
            RJer = null;
        }
	}
}
