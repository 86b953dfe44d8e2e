/*
 * XORs each character of a string with a key, returning null unless called from within this same
 * assembly.
 */
using System.Text;

internal class Module1
{
	public static string SERT(string e, int n)
	{
		if (System.Reflection.Assembly.GetExecutingAssembly().FullName != System.Reflection.Assembly.GetCallingAssembly().FullName)
		{
			return null;
		}
		StringBuilder s = new StringBuilder();
		string x = e;
		for (int @as = 0; @as < x.Length; @as++)
		{
			char @by = x[@as];
			s.Append((char)(@by ^ n));
		}
		return s.ToString();
	}
}
