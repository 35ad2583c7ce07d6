/*
 * Queue contract for concurrent use, with try-style peek, enqueue and dequeue (one dequeue waiting
 * a millisecond timeout), count, array snapshot and clearing.
 */
using System;

namespace DORRINIA.Core.Collections.Concurrent {
	public interface IConcurrentQueue< T > : IDisposable {
		bool TryPeek( out T item );

		bool TryDequeue( out T item );
		bool TryDequeue( out T item, int millisecondsTimeout );

		bool TryEnqueue( T item );

		int Count { get; }
		T[] ToArray();

		/// <summary>
		/// Empties the queue.
		/// </summary>
		void Clear();
	}
}
