/*
 * Declares read-only lookup of named string settings and of their keys.
 */
using System.Collections.Generic;

namespace Obmevia.Libraries.Common
{
    public interface IAppSettings
    {
        string this[string key] { get; }
        IEnumerable<string> Keys { get; }
    }
}
