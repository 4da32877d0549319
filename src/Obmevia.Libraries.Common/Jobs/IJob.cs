/*
 * Declares a synchronous job whose Run call returns a TimeSpan.
 */
using System;

namespace Obmevia.Libraries.Common.Jobs
{
    public interface IJob
    {
        TimeSpan Run();
    }
}
