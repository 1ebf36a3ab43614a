/*
 * Hashes the UTF-8 bytes of the input with SHA-1 and returns 40 uppercase hex characters.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace OBLAVIK.XamarinApp.Helpers
{
	public static class HashHelper
	{
		public static string GetSha1(string input)
		{
			return string.Join("", new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(input)).Select(x => x.ToString("X2")).ToArray());
		}
	}
}
