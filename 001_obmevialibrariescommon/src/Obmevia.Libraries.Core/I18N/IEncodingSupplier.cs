using System.Text;

namespace Obmevia.Libraries.Common.I18N
{
    public interface IEncodingSupplier
    {
        Encoding GetEncoding();
    }
}
