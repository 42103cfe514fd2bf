/*
 * A logging contract with one error sink, which App registers as a single shared LoggingService.
 */
using System;

namespace DalriRa.Logging
{
    public interface ILoggingService
    {
        void Error(Exception exception);
    }
}
