using System;
using System.Security.Cryptography;
using CryptoEx;

namespace CryptoEx
{
	/// <summary>
	/// SHA1 class
	/// </summary>
	public class SHA1 : IDisposable
	{
        private SHA1CryptoServiceProvider SHA1er;
		
        /// <summary>
        /// default constructor
        /// </summary>
        public SHA1()
        {			
            //create SHA1 instance
            SHA1er = new SHA1CryptoServiceProvider();
        }

        /// <summary>
        /// Compute SHA1 hash of bytes
        /// </summary>
        public byte[] ComputeHash(byte[] data, int offset, int count)
        {
            return SHA1er.ComputeHash(data, offset, count);
        }

        public double DLLversion
        {
            get 
            {
                return MD5.version;
            }
        }

        public void Dispose()
        {
            SHA1er.Clear();
            SHA1er = null;
        }
	}
}
