// Stand-in for Firebase.Extensions.TaskExtension: ContinueWithOnMainThread runs the continuation on the
// engine's main thread (Engine.Post: the start of the next frame) once the task has completed.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static partial class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) => OnMainThread(task, () => continuation(task));
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) => OnMainThread(task, () => continuation(task));

        static Task OnMainThread(Task task, Action run)
        {
            var done = new TaskCompletionSource<bool>();
            task.ContinueWith(_ => Engine.Post(() =>
            {
                try { run(); done.SetResult(true); }
                catch (Exception e) { Debug.LogException(e); done.SetException(e); }
            }), TaskContinuationOptions.ExecuteSynchronously);
            return done.Task;
        }
    }
}
