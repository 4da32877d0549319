/*
 * Splits JSON text into tokens, read one at a time from a CharStream. Read skips whitespace and //
 * line comments, classifies the next character, and for strings, numbers and bare words puts the
 * full text in the out parameter. The reading is lenient: strings may use single or double quotes,
 * an unsigned number may be written as 0x hex, and any unquoted run of characters up to a
 * delimiter comes back as a Literal. Peek restores the stream index after a Read, so the parser
 * can look one token ahead without consuming it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obmevia.Libraries.Common.Text;

namespace Obmevia.Libraries.Serialization.Json
{
    internal class JsonTokenizer
    {
        /// <summary>
        /// Characters that end a literal: structural marks, quotes and whitespace. ReadLiteral
        /// stops before any of them, so in the text true, the comma is left for the next Read.
        /// </summary>
        private static readonly List<char> Delemiters = new List<char>
                                                            {'{', '}', '[', ']', ':', ',', '\"', '\'', ' ', '\r', '\n', '\t'};

        private readonly CharStream _stream;

        #region Constructor

        public JsonTokenizer(string json)
        {
            if (json == null) throw new ArgumentNullException("json");
            if (json.Length == 0) throw new ArgumentException("json should not be empty.");
            _stream = new CharStream(json);
        }

        #endregion

        #region Make tokens

        public JsonTokenType Read(out string token)
        {
            token = null;
            // Once the stream is exhausted, every call returns Eof with a null token.
            if (_stream.Eof)
            {
                return JsonTokenType.Eof;
            }
            char c = _stream.Read();
            {
                bool found = false;
                // Skips whitespace and comments until a significant character is in c. Any
                // InvalidOperationException raised while reading here is reported as Eof rather
                // than passed on.
                while (!found)
                {
                    try
                    {
                        switch (c)
                        {
                            case ' ':
                            case '\r':
                            case '\n':
                            case '\t':
                                c = _stream.Read();
                                continue;
                            case '/':
                                c = _stream.Peek();
                                // Two slashes start a comment that runs to the next newline, and
                                // the loop reads on from the second slash. A comment that reaches
                                // the end of input without a newline yields Eof. Otherwise the
                                // newline goes back through the whitespace case.
                                if (c == '/')
                                {
                                    while (true)
                                    {
                                        c = _stream.Read();
                                        if (c == '\n' || _stream.Eof)
                                        {
                                            break;
                                        }
                                    }
                                    if (c != '\n')
                                    {
                                        return JsonTokenType.Eof;
                                    }
                                    continue;
                                }
                                // A single slash is not a comment. The Peek overwrote c, so c is
                                // restored and treated as the start of a literal; for example /x
                                // becomes the literal text /x.
                                c = '/';
                                found = true;
                                continue;
                            default:
                                found = true;
                                continue;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        return JsonTokenType.Eof;
                    }
                }
            }
            switch (c)
            {
                case '{':
                    return JsonTokenType.ObjectBegin;
                case '}':
                    return JsonTokenType.ObjectEnd;
                case '[':
                    return JsonTokenType.ArrayBegin;
                case ']':
                    return JsonTokenType.ArrayEnd;
                case ':':
                    return JsonTokenType.PairSeperator;
                case ',':
                    return JsonTokenType.ItemSeperator;
                case '\"':
                case '\'':
                    // Each value reader starts by re-reading its own first character, so the
                    // stream steps back over the one already consumed here.
                    _stream.StepBack();
                    token = ReadString();
                    return JsonTokenType.String;
                case '-':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    _stream.StepBack();
                    token = ReadNumber();
                    return JsonTokenType.Number;
                // Any other character starts a literal, such as true, null or an unquoted key; the
                // parser decides what the word means.
                default:
                    _stream.StepBack();
                    token = ReadLiteral();
                    return JsonTokenType.Literal;
            }
        }

        public JsonTokenType Peek(out string token)
        {
            // Whitespace and comments skipped during the look-ahead are skipped again by the next
            // Read.
            int i = _stream.Index;
            JsonTokenType t = Read(out token);
            _stream.Index = i;
            return t;
        }

        public CharStream.CharLocation Location
        {
            get { return _stream.Location; }
        }

        #endregion

        #region make specified string

        private string ReadLiteral()
        {
            if (_stream.Eof)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            char c = _stream.Read();
            while (!Delemiters.Contains(c))
            {
                sb.Append(c);
                if (_stream.Eof) break;
                c = _stream.Read();
            }
            // Reading stopped on a delimiter, so step back and leave it for the next token. When
            // the input ran out on a non-delimiter, nothing is pushed back.
            if (Delemiters.Contains(c)) _stream.StepBack();
            return sb.ToString();
        }

        private string ReadNumber()
        {
            StringBuilder sb = new StringBuilder();
            char c = _stream.Read();
            // A leading minus is kept and digits follow, so only an unsigned number can take the
            // 0x form.
            if (c == '-')
            {
                sb.Append(c);
                c = _stream.Read();
            }
            else
            {
                if (c == '0')
                {
                    c = _stream.Read();
                    if (c == 'x' || c == 'X')
                    {
                        // 0xH
                        c = _stream.Peek();
                        // Hex digits are only peeked before being consumed, so the first non-hex
                        // character stays unread. The digits are returned as decimal text so the
                        // parser's double.Parse never sees hex; for example 0x1F yields "31".
                        while ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))
                        {
                            sb.Append(c);
                            _stream.Read();
                            if (_stream.Eof) break;
                            c = _stream.Peek();
                        }
                        return Convert.ToInt64(sb.ToString(), 16).ToString();
                    }
                    // A zero not followed by x: step back over the character just read and let the
                    // decimal loop start again from the zero.
                    _stream.StepBack();
                    c = '0';
                }
            }

            while (c >= '0' && c <= '9')
            {
                sb.Append(c);
                if (_stream.Eof) break;
                c = _stream.Read();
            }

            if (c == '.')
            {
                sb.Append(c);
                c = _stream.Read();

                while (c >= '0' && c <= '9')
                {
                    sb.Append(c);
                    if (_stream.Eof) break;
                    c = _stream.Read();
                }
            }

            if (c == 'e' || c == 'E')
            {
                sb.Append(c);
                c = _stream.Read();

                if (c == '+' || c == '-')
                {
                    sb.Append(c);
                    c = _stream.Read();
                }

                while (c >= '0' && c <= '9')
                {
                    sb.Append(c);
                    if (_stream.Eof) break;
                    c = _stream.Read();
                }
            }

            // The character that stopped the scan belongs to the next token, so it is pushed back.
            // For example, 12.5e-3 followed by a comma yields "12.5e-3" and leaves the comma in
            // the stream. A scan that ended at end of input on a digit pushes nothing back.
            if (c < '0' || c > '9') _stream.StepBack();

            return sb.ToString();
        }

        private string ReadString()
        {
            // q is the opening quote of either kind, and only the same character ends the string,
            // so a double quote inside single quotes is plain text.
            char q = _stream.Read();
            StringBuilder sb = new StringBuilder();

            // c1 holds the previous character. A backslash in c2 is held back, and the next
            // character is then read as an escape.
            char c1 = ' ';
            char c2 = _stream.Read();
            while (true)
            {
                if (c1 != '\\')
                {
                    if (c2 == q)
                    {
                        break;
                    }
                    if (c2 != '\\')
                    {
                        sb.Append(c2);
                    }
                }
                else
                {
                    switch (c2)
                    {
                        case 'b':
                            sb.Append('\b');
                            break;
                        case 'f':
                            sb.Append('\f');
                            break;
                        case 'n':
                            sb.Append('\n');
                            break;
                        case 'r':
                            sb.Append('\r');
                            break;
                        case 't':
                            sb.Append('\t');
                            break;
                        case 'u':
                            string hex = "";
                            hex += _stream.Read();
                            hex += _stream.Read();
                            hex += _stream.Read();
                            hex += _stream.Read();
                            int cdata = Convert.ToInt32(hex, 16);
                            sb.Append((char) cdata);
                            break;
                        // Any other escaped character is kept as written, which covers an escaped
                        // quote, backslash or slash.
                        default:
                            sb.Append(c2);
                            break;
                    }
                }
                // After an escape pair, c1 is reset to a space so an escaped backslash cannot
                // escape what follows. For the input "a\\", the result is a followed by one
                // backslash, and the closing quote still ends the string.
                c1 = c1 == '\\' ? ' ' : c2;
                c2 = _stream.Read();
            }
            return sb.ToString();
        }

        #endregion
    }
}
