/*
 * Carries an exception raised earlier, kept in delayedException, so it can be surfaced later.
 */
namespace evbenia.threading
{
    using System;
    using System.Runtime.CompilerServices;

    public class ExecutionException : Exception
    {
        public readonly Exception delayedException;

        public ExecutionException(Exception delayedException)
        {
            this.delayedException = delayedException;
        }
    }
}
