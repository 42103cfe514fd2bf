/*
 * JSON round-tripping through the shared JsonConverterHelper settings, a null test and a timeout
 * wrapper for tasks.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DalriRa.Helpers;

namespace DalriRa.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNullOrEmpty(this object value) => value is null;

        public static string ToJson(this object value) => JsonConvert.SerializeObject(value, JsonConverterHelper.Settings);

        public static T FromJson<T>(this string json) => JsonConvert.DeserializeObject<T>(json, JsonConverterHelper.Settings);

        /// <summary>
        /// Fails with a TimeoutException when the task has not finished within the given time.
        /// </summary>
        public static async Task<T> WithTimeout<T>(this Task<T> task, int milliseconds)
        {
            // Whichever of the task and the delay finishes first decides the outcome. On timeout
            // the task keeps running and is not cancelled.
            if (await Task.WhenAny(task, Task.Delay(milliseconds)).ConfigureAwait(false) != task)
            {
                throw new TimeoutException();
            }

            // Awaiting the finished task again rethrows its own exception if it failed.
            return await task.ConfigureAwait(false);
        }
    }
}
