using System;
using System.Security.Cryptography;
using CryptoEx;

namespace CryptoEx
{
	/// <summary>
	/// Base64 class
	/// </summary>
	public class Base64 : IDisposable
	{		
		private System.Text.Encoding e;
		
		/// <summary>
		/// default constructor
		/// </summary>
		public Base64()
		{
			e = System.Text.Encoding.UTF8;
		}

		/// <summary>
		/// convert string to base64
		/// </summary>
		public string StringToBase64(string str)
		{
			return Convert.ToBase64String(e.GetBytes(str));
		}

		/// <summary>
		/// convert base64 to string
		/// </summary>
		public string Base64ToString(string b64)
		{
			
			byte[] bytes = Convert.FromBase64String(b64);
			return e.GetString(bytes,0,bytes.Length);
		}
		
		/// <summary>
		/// returns version number
		/// </summary>
		public double DLLversion
		{
			get 
			{
				return MD5.version;
			}
		}

		public void Dispose()
		{
			e = null;
		}

	}
}
