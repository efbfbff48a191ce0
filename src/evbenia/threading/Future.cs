namespace evbenia.threading
{
	/// <summary>
	/// The pending result of a task handed to an IExecutor; isDone once the task has run.
	/// </summary>
	public class Future<T> : IFuture
	{
		public bool isDone
		{
			get;
			internal set;
		}

		public T result
		{
			get;
			internal set;
		}
	}
}
