using System.Diagnostics.CodeAnalysis;

namespace HttpInvoker
{
    /// <summary>
    ///     App.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    public partial class App
    {
    }
}
