/*
 * Declares a covariant factory whose Create call builds an instance of T.
 */
namespace Obmevia.Libraries.Common.Patterns
{
    public interface IAbstractFactory<out T>
    {
        T Create();
    }
}
