/*
 * A fluent wrapper: set the starting and finished callbacks, then pass a task to
 * TryWithErrorHandlingAsync. It calls the starting callback and awaits the task. It stores any
 * exception in the result and passes it to onError. The finished callback runs whether or not the
 * task failed. The non-generic overload goes through Completion, so a plain task that succeeds
 * gives a Result with Value true.
 */
using System;
using System.Threading.Tasks;

namespace DalriRa.Helpers
{
    /// <summary>
    /// Runs an operation between its starting and finished callbacks and turns a failure into an
    /// error result instead of a throw.
    /// </summary>
    public class TaskHelper
    {
        private Action _whenStarting;
        private Action _whenFinished;

        public static TaskHelper Create() => new TaskHelper();

        public TaskHelper WhenStarting(Action action)
        {
            _whenStarting = action;
            return this;
        }

        public TaskHelper WhenFinished(Action action)
        {
            _whenFinished = action;
            return this;
        }

        public async Task<OperationResult.Status> TryWithErrorHandlingAsync(Task operation, Func<Exception, Task<bool>> onError = null)
            => await TryWithErrorHandlingAsync(Completion(operation), onError);

        public async Task<OperationResult.Result<T>> TryWithErrorHandlingAsync<T>(Task<T> operation, Func<Exception, Task<bool>> onError = null)
        {
            var result = new OperationResult.Result<T>();
            // Called outside the try, so an exception here is not captured in the result and the
            // finished callback does not run.
            _whenStarting?.Invoke();
            try
            {
                result.Value = await operation;
            }
            catch (Exception ex)
            {
                result.Exception = ex;
                if (onError != null)
                {
                    await onError(ex);
                }
            }
            finally
            {
                _whenFinished?.Invoke();
            }

            return result;
        }

        private static async Task<bool> Completion(Task operation)
        {
            await operation;
            return true;
        }
    }
}
