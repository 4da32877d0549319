/*
 * Names the token kinds of JSON text: braces, brackets, separators, strings, numbers, literals and
 * end of input.
 */
namespace Obmevia.Libraries.Serialization.Json
{
    internal enum JsonTokenType
    {
        ObjectBegin,
        ObjectEnd,
        Literal,
        Number,
        PairSeperator,
        ArrayBegin,
        ArrayEnd,
        String,
        ItemSeperator,
        Eof
    }
}
