using System.Text;

namespace Obmevia.Libraries.Common.I18N
{
    /// <summary>
    /// Provides the encoding used by a <see cref="ResourceLookupManager"/> instance.
    /// </summary>
    public interface IEncodingSupplier
    {
        /// <summary>
        /// Gets the encoding
        /// </summary>
        /// <returns>An <see cref="Encoding"/> instance</returns>
        Encoding GetEncoding();
    }

    /// <summary>
    /// Provides the encoding hold in a <see cref="IEncodingSupplier"/> instance.
    /// </summary>
    public class EncodingSupplier : IEncodingSupplier
    {
        private readonly Encoding _encoding;

        /// <summary>
        /// Initializes a <see cref="EncodingSupplier"/>
        /// </summary>
        /// <param name="encoding">The encoding</param>
        public EncodingSupplier(Encoding encoding)
        {
            // Stored as given with no null check, so a null encoding comes back unchanged from
            // GetEncoding.
            _encoding = encoding;
        }

        /// <summary>
        /// Gets the encoding
        /// </summary>
        /// <returns>An <see cref="Encoding"/> instance</returns>
        public Encoding GetEncoding()
        {
            return _encoding;
        }
    }

    /// <summary>
    /// Provides the encoding according to a configuration file (<see cref="IAppSettings"/> instance).
    /// </summary>
    public class ConfigEncodingSupplier : IEncodingSupplier
    {
        private readonly IAppSettings _config;

        /// <summary>
        /// Initializes a <see cref="ConfigEncodingSupplier"/>
        /// </summary>
        /// <param name="config"></param>
        public ConfigEncodingSupplier(IAppSettings config)
        {
            _config = config;
        }

        /// <summary>
        /// Gets the encoding
        /// </summary>
        /// <returns>An <see cref="Encoding"/> instance</returns>
        public Encoding GetEncoding()
        {
            // The setting is read on every call, not once in the constructor, so each call
            // resolves the name currently held under the "encoding" key.
            var encodingName = _config["encoding"];
            // Encoding.GetEncoding throws ArgumentNullException when the name is null and
            // ArgumentException when no encoding has that name.
            return Encoding.GetEncoding(encodingName);
        }
    }
}
