/*
 * Declares one piece of query criteria that exposes its text as StandardText.
 */
namespace Obmevia.Libraries.Common.Queries
{
    public interface ICriteriaPart
    {
        string StandardText { get; }
    }
}
