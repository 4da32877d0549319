/*
 * Converts between JSON text and JsonValue trees. Serializer walks a tree depth first into one
 * StringBuilder, optionally adding tab indentation and line breaks. Desirializer is a
 * recursive-descent parser that builds the tree from a JsonTokenizer one token at a time. The
 * public static ToString and FromString create a fresh instance on each call, so no state carries
 * over between calls. Parsing is lenient: unquoted words become strings, trailing commas are
 * accepted and an empty array slot becomes null.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Exceptions;
using Obmevia.Libraries.Common.Text;

namespace Obmevia.Libraries.Serialization.Json
{
    public class StringJsonTransformer
    {
        #region Serialization

        private class Serializer
        {
            private readonly JsonValue _jsonValue;
            private readonly bool _useIndent;
            private readonly bool _newLines;

            public Serializer(JsonValue jsonValue, bool indent, bool newLines)
            {
                _jsonValue = jsonValue;
                _useIndent = indent;
                _newLines = newLines;
            }

            /// <summary>
            /// Appends to the builder kept by this instance, so a second call would append the text
            /// again; the static ToString uses a new instance each time.
            /// </summary>
            public override string ToString()
            {
                GenerateString(_jsonValue);
                return _sb.ToString();
            }

            private void GenerateString(JsonValue d)
            {
                // Guards the recursion through nested arrays and objects against stack overflow.
                RuntimeHelpers.EnsureSufficientExecutionStack();
                {
                    var obj = d as JsonObject;
                    if (obj != null)
                    {
                        GenerateString(obj);
                        return;
                    }
                }
                {
                    var ary = d as JsonArray;
                    if (ary != null)
                    {
                        GenerateString(ary);
                        return;
                    }
                }
                {
                    var str = d as JsonString;
                    if (str != null)
                    {
                        GenerateString(str);
                        return;
                    }
                }
                {
                    var num = d as JsonNumber;
                    if (num != null)
                    {
                        GenerateString(num);
                        return;
                    }
                }
                {
                    var jt = d as JsonTrue;
                    if (jt != null)
                    {
                        GenerateString("true");
                        return;
                    }
                }
                {
                    var jf = d as JsonFalse;
                    if (jf != null)
                    {
                        GenerateString("false");
                        return;
                    }
                }
                {
                    var jn = d as JsonNull;
                    if (jn != null)
                    {
                        GenerateString("null");
                        return;
                    }
                }
                // Reached for a null value or for any JsonValue subclass not handled above.
                throw new InvalidOperationException();
            }


            private void GenerateString(string literal)
            {
                AppendIndent();
                _sb.Append(literal);
            }

            private void GenerateString(JsonNumber n)
            {
                AppendIndent();
                _sb.Append(n.Value.ToString("R", CultureInfo.InvariantCulture));
            }

            private void GenerateString(JsonString s)
            {
                AppendIndent();
                WriteString(s.Value);
            }

            /// <summary>
            /// Wraps s in double quotes. The double quote, backslash, tab, CR and LF get short
            /// escapes; single quotes are left as they are.
            /// </summary>
            private void WriteString(string s)
            {
                _sb.Append('"');

                foreach (char c in s)
                {
                    switch (c)
                    {
                        case '\"':
                            _sb.Append("\\\"");
                            continue;
                        case '\t':
                            _sb.Append("\\t");
                            continue;
                        case '\r':
                            _sb.Append("\\r");
                            continue;
                        case '\n':
                            _sb.Append("\\n");
                            continue;
                        case '\f':
                        case '\v':
                            break;
                        default:
                            if (c == '\\')
                            {
                                _sb.Append("\\\\");
                                continue;
                            }
                            break;
                    }

                    if (c < 0x100)
                    {
                        if ((0x1F < c && c < 0x7F) || (0x9F < c))
                        {
                            _sb.Append(c);
                            continue;
                        }
                    }
                    if (char.GetUnicodeCategory(c) != UnicodeCategory.Control)
                    {
                        _sb.Append(c);
                    }
                    else
                    {
                        _sb.Append("\\u");
                        _sb.Append(((UInt16) c).ToString("x4"));
                    }
                }

                _sb.Append('"');
            }

            private void GenerateString(JsonArray a)
            {
                // The opening bracket sits at the current level, elements one level deeper and the
                // closing bracket back at the current level, with a comma after every element
                // except the last. Compact output of two numbers is [1,2]. With both options on,
                // each element gets its own tab-indented line.
                AppendIndent();
                AppendLine('[');
                ReadOnlyCollection<JsonValue> l = a.Elements;
                for (int i = 0; i < l.Count; i++)
                {
                    JsonValue o = l[i];
                    _indent++;
                    GenerateString(o);
                    _indent--;
                    if (i < a.Count - 1)
                    {
                        AppendLine(',');
                    }
                    else
                    {
                        AppendLine();
                    }
                }
                AppendIndent();

                _sb.Append(']');
            }

            private void GenerateString(JsonObject o)
            {
                AppendIndent();

                AppendLine('{');
                ReadOnlyCollection<JsonPair> l = o.Members;
                for (int i = 0; i < l.Count; i++)
                {
                    JsonPair p = l[i];
                    // The key goes one level in and the value two, because in pretty output the
                    // colon is followed by a line break. Subtracting 2 afterwards restores the
                    // level.
                    _indent++;
                    AppendIndent();
                    WriteString(p.Key);
                    AppendLine(':');
                    _indent++;
                    GenerateString(p.Value);
                    _indent -= 2;
                    // Compact output of members a=1 and b=[true] is {"a":1,"b":[true]}.
                    if (i < o.Count - 1)
                    {
                        AppendLine(',');
                    }
                    else
                    {
                        AppendLine();
                    }
                }
                AppendIndent();

                _sb.Append('}');
            }

            /// <summary>
            /// Line breaks are added only when newLines is set. The character overload still always
            /// appends its character, so compact output keeps its commas and colons.
            /// </summary>
            private void AppendLine()
            {
                if (!_newLines) return;
                _sb.AppendLine();
            }

            private void AppendLine(char c)
            {
                _sb.Append(c);
                if (_newLines)
                    _sb.AppendLine();
            }

            /// <summary>
            /// Writes one tab per level, and only when indentation is on. Levels up to four use
            /// literal strings; deeper levels use the repeat overload.
            /// </summary>
            private void AppendIndent()
            {
                if (!_useIndent) return;
                switch (_indent)
                {
                    case 0:
                        break;
                    case 1:
                        _sb.Append('\t');
                        break;
                    case 2:
                        _sb.Append("\t\t");
                        break;
                    case 3:
                        _sb.Append("\t\t\t");
                        break;
                    case 4:
                        _sb.Append("\t\t\t\t");
                        break;
                    default:
                        _sb.Append('\t', _indent);
                        break;
                }
            }

            /// <summary>
            /// Starts with room for 4096 characters and grows as needed.
            /// </summary>
            private readonly StringBuilder _sb = new StringBuilder(4*1024);
            private int _indent;
        }

        #endregion

        #region Deserialization

        private class Desirializer
        {
            public Desirializer(string json)
            {
                if (json == null) throw new ArgumentNullException("json");
                // Empty input is rejected here, before the tokenizer, which also rejects it.
                if (json.Length == 0) throw new ArgumentEmptyException("json");
                _tokenizer = new JsonTokenizer(json);
            }

            public JsonValue ParseData()
            {
                RuntimeHelpers.EnsureSufficientExecutionStack();
                string token;
                // Reads exactly one value and leaves any text after it unread, so "1 2" parses as
                // 1.
                JsonTokenType type = _tokenizer.Read(out token);
                switch (type)
                {
                    case JsonTokenType.ObjectBegin:
                        return ParseObject();
                    case JsonTokenType.ArrayBegin:
                        return ParseArray();
                    // Bare words other than null, true and false are taken as strings; an unquoted
                    // abc becomes the string abc.
                    case JsonTokenType.Literal:
                        if (token == "null")
                        {
                            return JsonValue.Null();
                        }
                        if (token == "true")
                        {
                            return JsonValue.True();
                        }
                        if (token == "false")
                        {
                            return JsonValue.False();
                        }
                        return JsonValue.String(token);
                    case JsonTokenType.Number:
                        // The tokenizer has already turned 0x numbers into decimal text, so the
                        // invariant-culture double.Parse sees only decimal forms.
                        return JsonValue.Number(double.Parse(token, CultureInfo.InvariantCulture));
                    case JsonTokenType.String:
                        return JsonValue.String(token);
                    // Closing marks, separators and Eof cannot start a value. The error reports
                    // the tokenizer's current row and column.
                    default:
                        CharStream.CharLocation loc = _tokenizer.Location;
                        throw new InvalidOperationException(string.Format("Incorrect json syntax. Line: {0}, Column:{1}.", loc.Row, loc.Column));
                }
            }

            private JsonObject ParseObject()
            {
                JsonObject obj = JsonValue.Object();
                string token;
                JsonTokenType t;
                do
                {
                    // Runs after the opening brace has been read. The first token of each member
                    // is its key, either a quoted string or a bare word. A closing brace here ends
                    // the object, which makes both {} and a trailing comma as in {"a":1,} valid.
                    t = _tokenizer.Read(out token);
                    if (t == JsonTokenType.ObjectEnd)
                    {
                        break;
                    }
                    string key = token;
                    // Consumes the colon between key and value; whatever token sits there is
                    // skipped.
                    _tokenizer.Read(out token);
                    JsonValue value = ParseData();
                    obj.Add(key, value);
                    // Any token other than a closing brace continues the loop as if it were a
                    // comma. At end of input, the next ParseData meets Eof and throws the syntax
                    // error.
                    t = _tokenizer.Read(out token);
                } while (t != JsonTokenType.ObjectEnd);
                return obj;
            }

            private JsonValue ParseArray()
            {
                var ary = JsonValue.Array();
                while (true)
                {
                    string token;
                    // Looks ahead so a closing bracket or a comma in an element position can be
                    // handled before any value token is consumed.
                    JsonTokenType t = _tokenizer.Peek(out token);
                    if (t == JsonTokenType.ArrayEnd)
                    {
                        _tokenizer.Read(out token);
                        break;
                    }
                    if (t == JsonTokenType.ItemSeperator)
                    {
                        _tokenizer.Read(out token);
                        // A comma where an element should be stands for a missing element, which
                        // is added as null. [1,,2] gives 1, null, 2, while [1,] gives just 1
                        // because the closing bracket is checked first.
                        ary.Add(JsonValue.Null());
                        continue;
                    }
                    ary.Add(ParseData());
                    // Consumes the separator after an element; any token other than the closing
                    // bracket is taken as the comma.
                    t = _tokenizer.Read(out token);
                    if (t == JsonTokenType.ArrayEnd)
                    {
                        break;
                    }
                }
                return ary;
            }

            private readonly JsonTokenizer _tokenizer;
        }

        #endregion

        #region Tools

        /// <summary>
        ///     将Json值序列化为字符串
        /// </summary>
        /// <remarks>
        ///     该方法不进行错误处理
        /// </remarks>
        /// <param name="d">Json值</param>
        /// <returns>序列化后的字符串</returns>
        public static string ToString(JsonValue d)
        {
            // Compact form, with no indentation and no line breaks.
            return ToString(d, false, false);
        }

        public static string ToString(JsonValue d, bool indent, bool newLines)
        {
            return new Serializer(d, indent, newLines).ToString();
        }

        public static JsonValue FromString(string s)
        {
            // Null or empty text is rejected by the Desirializer constructor before any parsing
            // begins.
            return new Desirializer(s).ParseData();
        }

        #endregion
    }
}
