using System;
using System.Security.Cryptography;

namespace CryptoEx
{
    /// <summary>
    /// MD5 class
    /// </summary>
    public class MD5 : IDisposable
    {
        private MD5CryptoServiceProvider MD5er;
		
        /// <summary>
        /// default constructor
        /// </summary>
        public MD5()
        {			
            //create MD5 instance
            MD5er = new MD5CryptoServiceProvider();
        }

        /// <summary>
        /// Compute MD5 hash of bytes
        /// </summary>
        public byte[] ComputeHash(byte[] data, int offset, int count)
        {
            return MD5er.ComputeHash(data, offset, count);
        }

        /// <summary>
        /// gets DLL version
        /// </summary>
        public static double version = 1.3;
        public double DLLversion
        {
            get 
            {
                return version;
            }
        }


        public void Dispose()
        {
            MD5er.Clear();
            MD5er = null;
        }
    }
}
