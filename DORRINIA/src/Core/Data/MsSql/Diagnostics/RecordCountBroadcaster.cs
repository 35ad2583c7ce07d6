/*
 * Singleton event hub: subscribers attach to ReaderClosed, and Publish raises it with record count
 * arguments. Subscriptions change through a lock-free compare-and-swap loop instead of a lock.
 */
using System;
using System.Threading;

namespace DORRINIA.Core.Data.MsSql.Diagnostics {
	public sealed class RecordCountBroadcaster : IRecordCountNotifier, IRecordCountPublisher {
		public static readonly RecordCountBroadcaster Instance = new RecordCountBroadcaster();

		private RecordCountBroadcaster() { }
		private EventHandler<RecordCountEventArgs> m_readerClosed = null;

		public event EventHandler<RecordCountEventArgs> ReaderClosed {
			add {
				EventHandler<RecordCountEventArgs> current = m_readerClosed;
				EventHandler<RecordCountEventArgs> comparand;
				// Retries when another thread replaced the delegate between the read and the swap,
				// each time building on the value it found.
				do {
					comparand = current;
					var updated = (EventHandler<RecordCountEventArgs>)Delegate.Combine( comparand, value );
					current = Interlocked.CompareExchange( ref m_readerClosed, updated, comparand );
				} while( current != comparand );
			}

			remove {
				EventHandler<RecordCountEventArgs> current = m_readerClosed;
				EventHandler<RecordCountEventArgs> comparand;
				do {
					comparand = current;
					var updated = (EventHandler<RecordCountEventArgs>)Delegate.Remove( comparand, value );
					current = Interlocked.CompareExchange( ref m_readerClosed, updated, comparand );
				} while( current != comparand );
			}
		}

		public void Publish( object sender, RecordCountEventArgs args ) {
			if( args == null ) {
				throw new ArgumentNullException( "args" );
			}

			// Copying the field to a local keeps a concurrent removal from nulling it between the
			// check and the call.
			var receivers = m_readerClosed;

			if( receivers != null ) {
				receivers( sender, args );
			}
		}
	}
}
