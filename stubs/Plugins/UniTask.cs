// Stand-in for UniTask (Cysharp.Threading.Tasks): UniTask and UniTask<T> are task-like types over
// .NET tasks; ToUniTask awaits a YooAsset handle, as YooAsset's UniTask extension does.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using YooAsset;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Update }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task m_task;

        public UniTask(Task task) { m_task = task; }

        public Task AsTask() { return m_task ?? Task.CompletedTask; }

        public Awaiter GetAwaiter() { return new Awaiter(AsTask().GetAwaiter()); }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly TaskAwaiter m_awaiter;

            public Awaiter(TaskAwaiter awaiter) { m_awaiter = awaiter; }

            public bool IsCompleted { get { return m_awaiter.IsCompleted; } }
            public void GetResult() { m_awaiter.GetResult(); }
            public void OnCompleted(Action continuation) { m_awaiter.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) { m_awaiter.UnsafeOnCompleted(continuation); }
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> m_task;

        public UniTask(Task<T> task) { m_task = task; }

        public Task<T> AsTask() { return m_task; }

        /// <summary>
        /// A default UniTask&lt;T&gt; holds no task, so awaiting it throws a NullReferenceException
        /// here, unlike UniTask, where a default UniTask&lt;T&gt; is already completed with
        /// default(T).
        /// </summary>
        public TaskAwaiter<T> GetAwaiter() { return m_task.GetAwaiter(); }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder m_builder;

        public static AsyncUniTaskMethodBuilder Create() { return new AsyncUniTaskMethodBuilder { m_builder = AsyncTaskMethodBuilder.Create() }; }
        public UniTask Task { get { return new UniTask(m_builder.Task); } }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine { m_builder.Start(ref stateMachine); }
        public void SetStateMachine(IAsyncStateMachine stateMachine) { m_builder.SetStateMachine(stateMachine); }
        public void SetResult() { m_builder.SetResult(); }
        public void SetException(Exception exception) { m_builder.SetException(exception); }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine { m_builder.AwaitOnCompleted(ref awaiter, ref stateMachine); }
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine { m_builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine); }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> m_builder;

        public static AsyncUniTaskMethodBuilder<T> Create() { return new AsyncUniTaskMethodBuilder<T> { m_builder = AsyncTaskMethodBuilder<T>.Create() }; }
        public UniTask<T> Task { get { return new UniTask<T>(m_builder.Task); } }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine { m_builder.Start(ref stateMachine); }
        public void SetStateMachine(IAsyncStateMachine stateMachine) { m_builder.SetStateMachine(stateMachine); }
        public void SetResult(T result) { m_builder.SetResult(result); }
        public void SetException(Exception exception) { m_builder.SetException(exception); }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine { m_builder.AwaitOnCompleted(ref awaiter, ref stateMachine); }
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine { m_builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine); }
    }

    public static class HandleBaseExtensions
    {
        /// <summary>Completes when the handle is done.</summary>
        public static UniTask ToUniTask(this HandleBase handle, IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update)
        {
            // The progress and timing arguments are ignored: nothing is reported to progress and
            // completion simply follows the handle's task, whereas YooAsset's extension reports
            // the handle's progress and checks it at the given player-loop timing.
            return new UniTask(handle.Task);
        }
    }
}
