/*
 * Maps file extensions to content types and content types back to extensions.
 */
namespace Obmevia.Libraries.Net.Mimes
{
    public interface IMimeTypeResolver
    {
        string Resolve(string extension);
        string GetExtension(string contentType);
    }
}
