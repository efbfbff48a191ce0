/*
 * Task contract whose call method returns one result of type T.
 */
namespace evbenia.threading
{
	public interface ICallable<T>
	{
		T call();
	}
}
