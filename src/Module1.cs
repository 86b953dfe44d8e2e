/*
 * XORs each character of a string with a key, returning null unless called from within this same
 * assembly.
 */
using System.Text;

internal class Module1
{
	public static string SERT(string text, int key)
	{
		if (System.Reflection.Assembly.GetExecutingAssembly().FullName != System.Reflection.Assembly.GetCallingAssembly().FullName)
		{
			return null;
		}
		StringBuilder s = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			s.Append((char)(text[i] ^ key));
		}
		return s.ToString();
	}
}
