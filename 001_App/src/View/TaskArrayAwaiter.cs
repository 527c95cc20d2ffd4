using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace App.View
{
    public static class TaskArrayAwaiter
    {
        /// <summary>
        /// Awaiting an array of tasks waits for all of them and gives their results in order.
        /// </summary>
        public static TaskAwaiter<T[]> GetAwaiter<T>(this Task<T>[] tasks) => Task.WhenAll(tasks).GetAwaiter();
    }
}
