/*
 * Declares an asynchronous job whose Run task yields a TimeSpan.
 */
using System;
using System.Threading.Tasks;

namespace Obmevia.Libraries.Common.Jobs
{
    public interface IAsyncJob
    {
        Task<TimeSpan> Run();
    }
}
