/*
 * XORs each UTF-8 byte with 6; SaveState encodes and LoadState decodes with this one method.
 */
using System.Text;

namespace Telerik.WebControls
{
	internal class RadStringCodec
	{
		public static string CoDec(string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			for (int i = 0; i < bytes.Length; i++) 
			{ 
				bytes[i] = (byte)(bytes[i] ^ 6); 
			}    
			return Encoding.UTF8.GetString(bytes); 
		}
	}
}
