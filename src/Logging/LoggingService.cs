/*
 * Writes each reported exception to debug output, which non-DEBUG builds drop.
 */
using System;
using System.Diagnostics;

namespace DalriRa.Logging
{
    public class LoggingService : ILoggingService
    {
        public void Error(Exception exception)
        {
            Debug.WriteLine(exception);
        }
    }
}
