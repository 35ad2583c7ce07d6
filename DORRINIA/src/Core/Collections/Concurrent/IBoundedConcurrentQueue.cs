using System;

namespace DORRINIA.Core.Collections.Concurrent {
	/// <summary>
	/// A queue with a size limit; enqueueing may wait, up to a timeout, for room.
	/// </summary>
	public interface IBoundedConcurrentQueue< T > : IConcurrentQueue< T >, IDisposable {
		int MaximumSize { get; }

		/// <summary>
		/// Adds an item in a FIFO-manner with the specified wait time.
		/// </summary>
		/// <param name="item">The item to add.</param>
		/// <param name="millisecondsTimeout">The wait time.</param>
		/// <returns>If the item was added.</returns>
		bool TryEnqueue( T item, int millisecondsTimeout );
	}
}
