/*
 * Extension helpers that turn text into a C# string literal, split Pascal or camel case
 * identifiers into spaced text or word lists, and pair command-line switches with the values after
 * them. The methods are independent of each other, except that CamelCaseToSentence forwards to
 * PascalCaseToSentence and the two Pascal case methods use the same pattern, differing only in the
 * separator they insert.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Obmevia.Libraries.Common.Text
{
	public static class CodeHelper
	{
		/// <summary>
		/// 将字符串转换成C#字符串字面量,可用于生成代码.
		/// </summary>
		public static string ToLiteral(this string input)
		{
			// The capacity covers the input plus the two quotes and grows as escapes are added; a
			// null input throws NullReferenceException here.
			var sb = new StringBuilder(input.Length + 2);
			sb.Append("\"");

			foreach (char c in input)
			{
				switch (c)
				{
					// A single quote does not need escaping inside a double-quoted literal, but \'
					// is still a valid C# escape, so the output stays valid.
					case '\'': //单引号
						sb.Append(@"\'");
						break;
					case '\"': //双引号
						sb.Append("\\\"");
						break;
					case '\\': //反斜杠
						sb.Append(@"\\");
						break;
					case '\0':
						sb.Append(@"\0");
						break;
					case '\a':
						sb.Append(@"\a");
						break;
					case '\b':
						sb.Append(@"\b");
						break;
					case '\f':
						sb.Append(@"\f");
						break;
					case '\n':
						sb.Append(@"\n");
						break;
					case '\r':
						sb.Append(@"\r");
						break;
					case '\t':
						sb.Append(@"\t");
						break;
					case '\v':
						sb.Append(@"\v");
						break;

					default:
						if (char.GetUnicodeCategory(c) == UnicodeCategory.Control)
						{
							//其他控制字符转换成unicode代码点
							sb.Append(@"\u");
							sb.Append(((ushort) c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append("\"");
			return sb.ToString();
		}

		/// <summary>
		/// 把首字母大小的骆驼命名法的字符串转换成带空格的语句(首字母大写仍然是首字母大写).如:firstName -> first Name.
		/// </summary>
		public static string CamelCaseToSentence(this string input)
		{
			return input.PascalCaseToSentence();
		}

		/// <summary>
		/// 把首字母大写的骆驼命名法的字符串转换成带空格的语句.如:FirstName -> First Name.
		/// </summary>
		public static string PascalCaseToSentence(this string input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			// A space goes after a lowercase letter followed by an uppercase one, or after an
			// uppercase letter followed by an uppercase then a lowercase, so acronyms stay whole:
			// XMLParser gives XML Parser. Digits never match, so Item2Name is unchanged.
			return Regex.Replace(input, @"([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))", "$1 ");
		}

		/// <summary>
		/// 把首字母大写的骆驼命名法的字符串转换成单词序列(首字母大写仍然是首字母大写).如:FirstName -> First,Name.
		/// </summary>
		public static IEnumerable<string> PascalCaseToWords(this string input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			string s = Regex.Replace(input, @"([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))", "$1\0");
			// An input that already holds a NUL character is also split there, and an empty input
			// yields one empty string.
			return s.Split('\0');
		}

		/// <summary>
		/// 解析命令行参数--app.exe -a 1 -b -c 3 => [(a,1),(b,""),(c,3)].
		/// </summary>
		public static IEnumerable<KeyValuePair<string, string>> ParseCommandLineArguments(string[] args)
		{
			// Holds a switch name still waiting for its value; the enumeration is lazy, so a null
			// args array only throws once enumeration starts.
			string lastArgName = null;
			foreach (string arg in args)
			{
				// An empty argument is not a switch and is treated as a value.
				if (arg.Length > 0 && arg[0] == '-')
				{
					if (lastArgName != null)
						yield return new KeyValuePair<string, string>(lastArgName, "");
					lastArgName = arg.Substring(1);
				}
				else
				{
					// For -a 1 -b -c 3, -a is pending when 1 arrives and gives (a,1); -c replaces
					// pending -b, which first yields (b,""). A value with no pending switch gets
					// the empty key.
					yield return new KeyValuePair<string, string>(lastArgName ?? "", arg);
					lastArgName = null;
				}
			}
			// A switch at the end has no value after it and is paired with the empty string.
			if (lastArgName != null)
				yield return new KeyValuePair<string, string>(lastArgName, "");
		}
	}
}
