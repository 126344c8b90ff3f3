// Stand-in for the Basic4ppc library StringsEx, which no registry serves: only its Reverse.
using System;
namespace StringsEx
{
	public class StringsEx
	{
		public string Reverse(string text)
		{
			char[] chars = text.ToCharArray();
			Array.Reverse(chars);
			return new string(chars);
		}
	}
}
