/*
 * Checks string, enum, type and reflection helpers by their results: escaping, word splitting,
 * argument pairing, random digits, generic matching, property delegates, and enum flags and
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Reflection;
using Obmevia.Libraries.Common.Text;
using Xunit;

namespace Obmevia.Libraries.Tests.Common
{
    public class TextAndTypesTests
    {
        [Fact]
        public void ToLiteralEscapesQuotesBackslashesAndControlCharacters()
        {
            Assert.Equal("\"a\\\"b\\'c\\\\d\\n\\t\\0\\u0001é\"", "a\"b'c\\d\n\t\0\u0001é".ToLiteral());
        }

        [Fact]
        public void PascalCaseIsSplitIntoWords()
        {
            Assert.Equal("First Name", "FirstName".PascalCaseToSentence());
            // A run of capitals stays one word, so "ParseHTMLText" gives Parse, HTML and Text.
            Assert.Equal("Parse HTML Text", "ParseHTMLText".PascalCaseToSentence());
            Assert.Equal(new[] { "Parse", "HTML", "Text" }, "ParseHTMLText".PascalCaseToWords());
            Assert.Throws<ArgumentNullException>(() => ((string)null).PascalCaseToSentence());
            Assert.Throws<ArgumentNullException>(() => ((string)null).PascalCaseToWords());
        }

        [Fact]
        public void CommandLineArgumentsArePaired()
        {
            // A leading dash marks a key, and the next item without a dash is its value. A key
            // followed by another key or by the end gets "", and an item with no key before it
            // gets the key "".
            var pairs = CodeHelper.ParseCommandLineArguments(new[] { "-a", "1", "-b", "-c", "3", "loose", "-d" });
            Assert.Equal(new[]
            {
                new KeyValuePair<string, string>("a", "1"),
                new KeyValuePair<string, string>("b", ""),
                new KeyValuePair<string, string>("c", "3"),
                new KeyValuePair<string, string>("", "loose"),
                new KeyValuePair<string, string>("d", ""),
            }, pairs);
        }

        [Fact]
        public void GenerateDigitsGivesThatManyDigits()
        {
            // A fixed seed gives the same digits on every run; lengths 1 to 8 are accepted, while
            // 0 and 9 throw.
            var random = new Random(42);
            for (var length = 1; length <= 8; length++)
            {
                var digits = random.GenerateDigits(length);
                Assert.Equal(length, digits.Length);
                Assert.All(digits, c => Assert.InRange(c, '0', '9'));
            }
            Assert.Throws<ArgumentOutOfRangeException>(() => random.GenerateDigits(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => random.GenerateDigits(9));
        }

        [Fact]
        public void TypeExtensionsGiveDefaultsGenericDefinitionsAndDepth()
        {
            Assert.Equal(0, typeof(int).GetDefaultValue());
            Assert.Null(typeof(string).GetDefaultValue());

            Type[] arguments;
            Assert.True(typeof(List<int>).HasGenericDefination(typeof(List<>), out arguments));
            Assert.Equal(new[] { typeof(int) }, arguments);
            // Matching also goes through implemented interfaces, giving the pair type as the one
            // argument. No match sets the arguments to null, and a closed type in place of a
            // definition throws.
            Assert.True(typeof(Dictionary<string, int>).HasGenericDefination(typeof(IEnumerable<>), out arguments));
            Assert.Equal(new[] { typeof(KeyValuePair<string, int>) }, arguments);
            Assert.False(typeof(string).HasGenericDefination(typeof(List<>), out arguments));
            Assert.Null(arguments);
            Assert.Throws<ArgumentException>(() => typeof(string).HasGenericDefination(typeof(List<int>)));

            // Counts base-class steps up to object: string is 1, and SystemException is 2 through
            // Exception.
            Assert.Equal(0, typeof(object).InheritDepth());
            Assert.Equal(1, typeof(string).InheritDepth());
            Assert.Equal(2, typeof(SystemException).InheritDepth());
            Assert.Equal(1, typeof(IDisposable).InheritDepth());
        }

        private class Box
        {
            public string Text { get; set; }
            public int Length { get { return Text.Length; } }
        }

        [Fact]
        public void MemberDelegatorReadsAndWritesAProperty()
        {
            var box = new Box();
            // The delegates take the target as their first argument, and a read-only property
            // gives no setter.
            typeof(Box).GetProperty("Text").PropertySetter()(box, "abc");
            Assert.Equal("abc", box.Text);
            Assert.Equal(3, typeof(Box).GetProperty("Length").PropertyGetter()(box));
            Assert.Null(typeof(Box).GetProperty("Length").PropertySetter());
        }

        [Flags]
        private enum Access
        {
            None = 0,
            Read = 1,
            Write = 2,
            ReadWrite = Read | Write,
            Delete = 4,
        }

        /// <summary>
        /// DefaultValue names the default member either by its name or by its number.
        /// </summary>
        [DefaultValue("Write")]
        private enum ByName { Read, Write }

        [DefaultValue(1)]
        private enum ByNumber { Zero, One }

        [Fact]
        public void EnumExtensionsReadValuesDefaultsAndFlags()
        {
            Assert.Equal(new[] { Access.None, Access.Read, Access.Write, Access.ReadWrite, Access.Delete }, EnumExtensions.GetValues<Access>());
            Assert.Equal(ByName.Write, EnumExtensions.GetDefaultValue<ByName>());
            Assert.Equal(ByNumber.One, EnumExtensions.GetDefaultValue<ByNumber>());
            // An enum without DefaultValue has no default, so this throws.
            Assert.Throws<ArgumentException>(() => EnumExtensions.GetDefaultValue<Access>());

            Assert.True(EnumExtensions.HasFlag(Access.ReadWrite, Access.Write));
            Assert.False(EnumExtensions.HasFlag(Access.Read, Access.ReadWrite));
            // True when every bit of the second value is set in the first, so None is in every
            // value but no value is in None.
            Assert.True(EnumExtensions.HasFlag(Access.Read, Access.None));
            Assert.False(EnumExtensions.HasFlag(Access.None, Access.Read));
            // Read | Delete is 5, and the result holds each declared value whose bits all lie in
            // 5, None included.
            Assert.Equal(new[] { Access.None, Access.Read, Access.Delete }, (Access.Read | Access.Delete).SplitFlags());

            Assert.True(Access.Delete.IsDefined());
            Assert.False(((Access)8).IsDefined());
        }

        [Fact]
        public void UnknownEnumValueExceptionNamesTheValue()
        {
            // The message holds the value's name and the enum type's name; an int that is not an
            // enum is rejected.
            Assert.Equal("未处理的枚举值Delete,类型:Access.", new UnknownEnumValueException(Access.Delete).Message);
            Assert.Throws<ArgumentException>(() => new UnknownEnumValueException(3));
            Assert.Throws<ArgumentNullException>(() => new UnknownEnumValueException(null));
        }
    }
}
