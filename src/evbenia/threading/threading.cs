/*
 * Executor contracts: submit an ICallable for a Future, check isShutdown and queueSize; work items
 * execute or cancel with a reason.
 */
namespace evbenia.threading
{
	public enum ShutdownMode
	{
		FINISH_ALL,
		CANCEL_QUEUED_TASKS
	}

	public interface IExecutor
	{
		Future<T> submit<T>(ICallable<T> callable);

		bool isShutdown
		{
			get;
		}

		void shutdown();

		int queueSize
		{
			get;
		}
	}

	public interface IFuture
	{
		bool isDone
		{
			get;
		}
	}

	interface IWorkItem
	{
		void execute();
		void cancel(string reason);
	}
}
