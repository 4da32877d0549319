/*
 * Flattens the public properties of an object into name/value string pairs, as used for form
 * fields. BuildParameterPairs reads each property through TypeDescriptor and passes non-null
 * values to GenerateParameterValues. That method turns scalars into strings and expands a
 * top-level collection into one value per item. Every pair for a property carries that property's
 * name, so repeated names stand for list items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Obmevia.Libraries.Common.Resharper;

// ReSharper disable PossibleNullReferenceException
// ReSharper disable AssignNullToNotNullAttribute

namespace Obmevia.Libraries.Net {
    public static class FormParameters {
        /// <summary>
        /// A null property value still yields one pair with a null value, but an empty collection
        /// yields no pair, so that property disappears. Example: new { Ids = new[] { 1, 2 }, Name =
        /// (string)null } gives (Ids,1), (Ids,2), (Name,null).
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> BuildParameterPairs(object parameters) {
            var result = new List<KeyValuePair<string, string>>();
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(parameters)) {
                var value = prop.GetValue(parameters);
                if (value == null) {
                    result.Add(new KeyValuePair<string, string>(prop.Name, null));
                }
                else {
                    // Passing true lets a collection expand; its items are converted with
                    // expansion off, so a collection nested inside an item produces nothing.
                    var paramValues = GenerateParameterValues(value, true);
                    var kvs = paramValues.Select(pv => new KeyValuePair<string, string>(prop.Name, pv));
                    result.AddRange(kvs);
                }
            }
            return result;
        }

        /// <summary>
        /// As an iterator, the body and any exception it throws run only when the caller enumerates
        /// it, here inside AddRange.
        /// </summary>
        private static IEnumerable<string> GenerateParameterValues([NotNull] object o, bool expandEnumerable) {
            switch (Type.GetTypeCode(o.GetType())) {
                // Strings report TypeCode.String, so they reach the string case rather than being
                // split into characters. Object-coded values other than Guid, TimeSpan or, when
                // allowed, collections reach break and yield no value.
                case TypeCode.Object:
                    var type = o.GetType();

                    if (type == typeof (Guid)) {
                        yield return o.ToString();
                    }
                    else if (type == typeof (TimeSpan)) {
                        yield return o.ToString();
                    }
                    else if (expandEnumerable && typeof (System.Collections.IEnumerable).IsAssignableFrom(type)) {
                        foreach (var item in ((System.Collections.IEnumerable) o)) {
                            if (item == null) {
                                // A null item keeps its slot as a null value, so the pair count
                                // matches the item count.
                                yield return null;
                            }
                            else {
                                var values = GenerateParameterValues(item, false);
                                foreach (var value in values) {
                                    yield return value;
                                }
                            }
                        }
                    }
                    break;
                case TypeCode.Boolean:
                    // Lowercase literals, unlike bool.ToString, which gives True and False.
                    yield return (bool) o ? "true" : "false";
                    break;
                case TypeCode.Char:
                    yield return new string((char) o, 1);
                    break;
                case TypeCode.SByte:
                    yield return ((sbyte) o).ToString("G");
                    break;
                case TypeCode.Byte:
                    yield return ((byte) o).ToString("G");
                    break;
                case TypeCode.Int16:
                    yield return ((short) o).ToString("G");
                    break;
                case TypeCode.UInt16:
                    yield return ((ushort) o).ToString("G");
                    break;
                case TypeCode.Int32:
                    yield return ((int) o).ToString("G");
                    break;
                case TypeCode.UInt32:
                    yield return ((uint) o).ToString("G");
                    break;
                case TypeCode.Int64:
                    yield return ((long) o).ToString("G");
                    break;
                case TypeCode.UInt64:
                    yield return ((ulong) o).ToString("G");
                    break;
                case TypeCode.Single:
                    yield return ((float) o).ToString("G");
                    break;
                case TypeCode.Double:
                    yield return ((double) o).ToString("G");
                    break;
                case TypeCode.Decimal:
                    yield return ((decimal) o).ToString("G");
                    break;
                case TypeCode.DateTime:
                    // In custom formats, / and : become the current culture's date and time
                    // separators; the "G" number formats above also follow the current culture.
                    yield return ((DateTime) o).ToString("yyyy/MM/dd HH:mm:ss");
                    break;
                case TypeCode.String:
                    yield return (string) o;
                    break;
                case TypeCode.Empty:
                    throw new ArgumentNullException("o");
                case TypeCode.DBNull:
                    yield return null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
