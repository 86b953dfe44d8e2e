using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Obsalin;

public static class App
{
	// The forms whose texts follow CT.Current.
	public static readonly List<Form> TranslateForms = new List<Form>();

	public static void Debug(string message, string source)
	{
		Console.WriteLine($"[{source}] {message}");
	}
}

// The plug-in's words, in English.
public class CT
{
	public static CT Current = new CT();

	public string Options = "Options", Filters = "Filters", Login = "Login", Username = "Username",
		Password = "Password", IsSaveOnlyHasPhone = "Save only users with a phone", Interval = "Intervals",
		GetList = "Get list", GetDetail = "Get detail", NextPage = "Next page", Seconds = "seconds",
		FilterBlockedUrls = "Blocked URLs, one a line", ResetDefault = "Reset to default",
		PhoneInitial = "Allowed initials, one a line.";
}

public static class StringExtensions
{
	// The text between the first start and the end after it, else "".
	public static string GetBetween(this string text, string start, string end)
	{
		int from = text.IndexOf(start);
		int to = from < 0 ? -1 : text.IndexOf(end, from + start.Length);
		return to < 0 ? "" : text.Substring(from + start.Length, to - from - start.Length);
	}

	public static string[] Split(this string text, string separator, StringSplitOptions options)
	{
		return text.Split(new[] { separator }, options);
	}

	// Decrypts base64 RSA text with the XML key given.
	public static string DecryptRSA(this string text, string key)
	{
		using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
		rsa.FromXmlString(key);
		return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(text), false));
	}

	// Builds a hidden string in the full program; here it decodes nothing and hands back its
	// receiver unchanged.
	public static string Substr(this string text, int start, int length, string first, string second)
	{
		return text;
	}
}
