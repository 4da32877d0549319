/*
 * Loads extension-to-content-type pairs from XML "item" elements that have "ext" and "type"
 * attributes. The source is the embedded mimes.xml, a file path or a reader. Pairs are stored
 * under the upper-cased extension, and lookups work in both directions.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Obmevia.Libraries.Net.Mimes
{
    [Serializable]
    public class MimeTypeResolver : IMimeTypeResolver
    {
        public const string OctetStream = "application/octet-stream";

        /// <summary>
        /// Reads the "mimes.xml" resource embedded in the namespace scope of MimeTypeResolver.
        /// </summary>
        public MimeTypeResolver()
            : this(
                new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(MimeTypeResolver), "mimes.xml"))
                )
        {
        }

        public MimeTypeResolver(string path)
            : this(new StreamReader(path))
        {
        }

        public MimeTypeResolver(TextReader textReader)
        {
            LoadTypes(textReader);
        }

        public string Resolve(string extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");
            // All leading dots are removed and the result is upper-cased, so ".jpg", "JPG" and
            // "..jpg" find the same entry. Null is returned when the extension is unknown.
            string extensionWithoutDot = extension.TrimStart('.');
            string contentType;
            this._types.TryGetValue(extensionWithoutDot.ToUpperInvariant(), out contentType);
            return contentType;
        }

        /// <summary>
        /// Matches content types by exact, case-sensitive comparison and returns the extension in
        /// lower case, or null. When several extensions share a type, dictionary enumeration order
        /// decides which one is returned.
        /// </summary>
        public string GetExtension(string contentType)
        {
            return (from type in _types where type.Value == contentType
                    select type.Key.ToLowerInvariant()).FirstOrDefault();
        }

        private void LoadTypes(TextReader textReader)
        {
            // CloseInput disposes the supplied reader, and therefore any file it opened, once
            // loading ends.
            using (XmlReader reader = XmlReader.Create(textReader, new XmlReaderSettings { CloseInput = true }))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "item")
                    {
                        string ext = null;
                        string type = null;
                        while (reader.MoveToNextAttribute())
                        {
                            switch (reader.Name)
                            {
                                case "ext":
                                    ext = reader.Value;
                                    break;
                                case "type":
                                    type = reader.Value;
                                    break;
                            }
                        }
                        // An item missing either attribute aborts loading; other attributes are
                        // ignored. A repeated extension overwrites the earlier entry.
                        if (ext == null || type == null) throw new ConfigurationErrorsException("Invalid file format.");
                        _types[ext.ToUpperInvariant()] = type;
                    }
                }
            }
        }

        private readonly Dictionary<string, string> _types = new Dictionary<string, string>();
    }
}
