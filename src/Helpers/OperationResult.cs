using System;

namespace DalriRa.Helpers
{
    /// <summary>
    /// Outcome of an operation run through TaskHelper: success, or the error it ended with.
    /// </summary>
    public static class OperationResult
    {
        public class Status
        {
            public Exception Exception { get; set; }

            public bool IsSuccess => Exception is null;

            public bool IsError => !IsSuccess;
        }

        public class Result<T> : Status
        {
            public T Value { get; set; }
        }
    }
}
