/*
 * Uses xUnit to test the collection types: the thread-safe collections and their locks, the
 * monitor queues, read-only and cast views, lazy sequences, position info, ordered merging, empty
 * and grouping helpers, and post-order traversal. The lock tests run a second Task. A timed Wait
 * that runs out shows that the task is blocked, and a later, longer Wait that succeeds shows that
 * it was let through. EnumeratesAfterTheWriter shares one IReaderWriterLock between a writer task
 * and the collection being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DORRINIA.Core.Collections;
using DORRINIA.Core.Collections.Concurrent;
using DORRINIA.Core.Linq;
using DORRINIA.Core.Threading;
using DORRINIA.LP.Collections;
using DORRINIA.LP.Collections.Hierarchy;
using Xunit;

namespace DORRINIA.Tests.Collections {
	public class CollectionsTests {
		[Fact]
		public void ThreadSafeDictionaryKeepsWritersOutWhileEnumerating() {
			var dictionary = new ThreadSafeDictionary<string, int> { { "a", 1 } };
			dictionary["b"] = 2;
			// "c" is absent, so the value given is added and returned.
			Assert.Equal( 3, dictionary.GetValueOrAdd( "c", 3 ) );
			Assert.True( dictionary.TryGetValue( "b", out var b ) && b == 2 );
			// "a" already exists, so nothing is added and false is returned.
			Assert.False( dictionary.AddIfKeyDoesNotExist( "a", 9 ) );

			Task writer;
			using( var enumerator = dictionary.GetEnumerator() ) {
				Assert.True( enumerator.MoveNext() );
				writer = Task.Run( () => dictionary.Add( "d", 4 ) );
				// The open enumerator is expected to keep the Add on the other task from finishing
				// within 200 ms.
				Assert.False( writer.Wait( 200 ) );
			}
			// Disposing the enumerator at the end of the using block must let the pending Add
			// complete.
			Assert.True( writer.Wait( 5000 ) );
			Assert.Equal( new[] { "a", "b", "c", "d" }, dictionary.Keys.OrderBy( k => k ) );
		}

		[Fact]
		public void ThreadSafeListQueueStackHashSetAndCollection() {
			var list = new ThreadSafeList<int>( new[] { 1, 3 } );
			list.Insert( 1, 2 );
			Assert.Equal( new[] { 1, 2, 3 }, list.ToArray() );
			// The 3 is read as an index, one past the last item, not as a value: the list does
			// contain the value 3.
			Assert.False( list.TryGetValue( 3, out _ ) );

			var queue = new ThreadSafeQueue<int>();
			queue.Enqueue( 1 );
			queue.Enqueue( 2 );
			Assert.Equal( 1, queue.Dequeue() );
			Assert.True( queue.TryDequeue( out var second ) && second == 2 );
			Assert.False( queue.TryDequeue( out _ ) );

			var stack = new ThreadSafeStack<int>( new[] { 1, 2 } );
			// Built from { 1, 2 }, the stack pops 2 first, so items go on in sequence order.
			Assert.Equal( 2, stack.Pop() );
			Assert.True( stack.TryPop( out var last ) && last == 1 );
			Assert.False( stack.TryPop( out _ ) );

			var set = new ThreadSafeHashSet<string>( StringComparer.OrdinalIgnoreCase ) { "a" };
			// The set compares with OrdinalIgnoreCase, so "A" is a duplicate of "a".
			Assert.False( set.Add( "A" ) );
			// No item matches, so the factory's "b" is added and returned, raising the count to 2.
			Assert.Equal( "b", set.FindFirstOrAdd( s => s == "b", () => "b" ) );
			Assert.Equal( 2, set.Count );

			var collection = new ThreadSafeCollection<int>();
			Assert.True( collection.AddIfDoesNotExists( 5 ) );
			Assert.False( collection.AddIfDoesNotExists( 5 ) );
			using( var enumerator = new ThreadSafeEnumerator<int>( collection.ToList().GetEnumerator(), new ReaderWriterLockSlimAdapter( LockRecursionPolicy.NoRecursion ) ) ) {
				Assert.True( enumerator.MoveNext() );
				Assert.Equal( 5, enumerator.Current );
			}
		}

		[Fact]
		public void EnumeratorsWaitForAWriterThatHoldsTheLock() {
			// Each collection below is built on this one lock. The writer task calls add while it
			// already holds the write lock, which needs a lock that allows recursion.
			IReaderWriterLock rwLock = new ReaderWriterLockSlimAdapter( LockRecursionPolicy.SupportsRecursion );
			var list = new ThreadSafeList<int>( new[] { 1 }, rwLock );
			EnumeratesAfterTheWriter( rwLock, list, () => list.Add( 2 ) );
			var set = new ThreadSafeHashSet<int>( new[] { 1 }, rwLock );
			EnumeratesAfterTheWriter( rwLock, set, () => set.Add( 2 ) );
			var queue = new ThreadSafeQueue<int>( new[] { 1 }, rwLock );
			EnumeratesAfterTheWriter( rwLock, queue, () => queue.Enqueue( 2 ) );
			var stack = new ThreadSafeStack<int>( new[] { 1 }, rwLock );
			EnumeratesAfterTheWriter( rwLock, stack, () => stack.Push( 2 ) );
			var collection = new ThreadSafeCollection<int>( new[] { 1 }, rwLock );
			EnumeratesAfterTheWriter( rwLock, collection, () => collection.Add( 2 ) );
			var dictionary = new ThreadSafeDictionary<int, int>( new Dictionary<int, int> { { 1, 1 } }, rwLock );
			EnumeratesAfterTheWriter( rwLock, dictionary, () => dictionary.Add( 2, 2 ) );
		}

		/// <summary>
		/// The writer takes the write lock, signals, sleeps 200 ms, adds and only then releases.
		/// Enumeration starts after the signal, so it must wait for the release and count 2 items,
		/// the original plus the added one. Without the signal, enumeration could start before the
		/// writer has the lock and count only 1.
		/// </summary>
		private static void EnumeratesAfterTheWriter<T>( IReaderWriterLock rwLock, IEnumerable<T> items, Action add ) {
			using( var held = new ManualResetEventSlim() ) {
				var writer = Task.Run( () => {
					rwLock.EnterWriteLock();
					held.Set();
					Thread.Sleep( 200 );
					add();
					rwLock.ExitWriteLock();
				} );
				held.Wait();
				var count = 0;
				foreach( var item in items ) {
					count++;
				}
				Assert.Equal( 2, count );
				// Waiting on the writer also brings up any exception thrown inside the task.
				writer.Wait();
			}
		}

		[Fact]
		public void MonitorQueueHandsItemsAcrossThreads() {
			using( var queue = new MonitorQueue<int>() ) {
				// The consumer waits up to 5000 ms, and -1 marks a timeout.
				var consumer = Task.Run( () => queue.TryDequeue( out var item, 5000 ) ? item : -1 );
				// The short sleep makes it likely that the consumer is already waiting when the
				// item arrives.
				Thread.Sleep( 50 );
				Assert.True( queue.TryEnqueue( 7 ) );
				Assert.Equal( 7, consumer.Result );
				// The queue is empty again, so a 20 ms wait ends in false.
				Assert.False( queue.TryDequeue( out _, 20 ) );
			}
		}

		[Fact]
		public void BoundedQueueBlocksProducersUntilRoomIsMade() {
			// There are two ways to make room in a full queue of capacity 1: dequeue the item or
			// clear the queue.
			Action<BoundedMonitorQueue<int>>[] releases = {
				q => q.TryDequeue( out _ ),
				q => q.Clear(),
			};
			foreach( var release in releases ) {
				using( var queue = new BoundedMonitorQueue<int>( 1 ) ) {
					Assert.True( queue.TryEnqueue( 1 ) );
					// The queue is full, and TryEnqueue without a timeout returns false instead of
					// blocking this thread.
					Assert.False( queue.TryEnqueue( 2 ) );
					var producer = Task.Run( () => queue.TryEnqueue( 2, 5000 ) );
					Assert.False( producer.Wait( 100 ) );
					release( queue );
					Assert.True( producer.Wait( 2000 ) );
					Assert.True( producer.Result );
					// Either release removed the 1, so only the producer's 2 is left.
					Assert.Equal( new[] { 2 }, queue.ToArray() );
				}
			}

			var disposed = new BoundedMonitorQueue<int>( 1 );
			disposed.TryEnqueue( 1 );
			var blocked = Task.Run( () => disposed.TryEnqueue( 2, 5000 ) );
			// This separate empty queue shows that a 10 ms TryDequeue gives up with false.
			var waiting = Task.Run( () => new BoundedMonitorQueue<int>( 1 ).TryDequeue( out _, 10 ) );
			Assert.False( blocked.Wait( 100 ) );
			disposed.Dispose();
			Assert.True( blocked.Wait( 2000 ) );
			// Disposing the queue wakes the blocked producer, which reports false rather than
			// adding.
			Assert.False( blocked.Result );
			Assert.False( waiting.Result );
			// A capacity of 0 is rejected.
			Assert.Throws<ArgumentOutOfRangeException>( () => new BoundedMonitorQueue<int>( 0 ) );
		}

		[Fact]
		public void ReadOnlyViews() {
			var source = new List<int> { 1, 2 };
			var list = source.AsReadOnlyList();
			Assert.Equal( 2, list.Count );
			Assert.Equal( 2, list[1] );
			Assert.False( list.TryGetValue( -1, out _ ) );
			Assert.Equal( new[] { 4, 5 }, new ReadOnlyList<int>( 4, 5 ).ToArray() );
			Assert.Equal( new[] { 6 }, new[] { 6 }.AsReadOnlyList().ToArray() );

			var sourceSet = new HashSet<int> { 1 };
			var set = sourceSet.AsReadOnlySet();
			sourceSet.Add( 2 );
			// The read-only set is a live view: the 2 added to the source after AsReadOnlySet
			// shows through it.
			Assert.True( set.Contains( 2 ) );
			Assert.True( set.IsProperSubsetOf( new[] { 1, 2, 3 } ) );
			Assert.True( set.SetEquals( new[] { 2, 1 } ) );
			Assert.False( set.Overlaps( new[] { 9 } ) );
		}

		[Fact]
		public void CastDictionaryIsALiveView() {
			var inner = new Dictionary<string, string> { { "a", "x" } };
			// The view shows the string dictionary with object values, so any object can be passed
			// in and is cast to string on write.
			var view = inner.Cast<string, string, object>();

			inner["b"] = "y";
			Assert.Equal( "y", view["b"] );
			view["c"] = "z";
			Assert.Equal( "z", inner["c"] );
			Assert.True( view.Remove( "a" ) );
			Assert.False( inner.ContainsKey( "a" ) );
			Assert.Equal( new object[] { "y", "z" }, view.Values.OrderBy( v => v ) );
			Assert.True( view.Values.Contains( "y" ) );
			Assert.Equal( 2, view.Count );

			// An int cannot be cast to string, so the write throws, and the check two lines down
			// confirms that no "d" entry reached the inner dictionary.
			Assert.Throws<InvalidCastException>( () => view["d"] = 5 );
			Assert.Throws<InvalidCastException>( () => view.Values.Add( 5 ) );
			Assert.False( inner.ContainsKey( "d" ) );
			Assert.Throws<ArgumentNullException>( () => ((IDictionary<string, string>)null).Cast<string, string, object>() );
		}

		[Fact]
		public void LazyAndDelegatedSequences() {
			var fetches = 0;
			var deferred = new DeferredEnumerable<int>( () => { fetches++; return new[] { 1, 2 }; } );
			Assert.Equal( 0, fetches );
			// The sequence is enumerated twice through Concat, yet fetches stays 1: the factory
			// runs once and its result is reused.
			Assert.Equal( new[] { 1, 2 }, deferred.Concat( deferred ) .ToArray().Distinct() );
			Assert.Equal( 1, fetches );

			var delegated = new DelegatedEnumerable<int>( () => ((IEnumerable<int>)new[] { 3 }).GetEnumerator() );
			Assert.Equal( new[] { 3 }, delegated );

			var converted = new EnumerableConverter<string>( new System.Collections.ArrayList { 1, 2 }, o => o.ToString() );
			Assert.Equal( new[] { "1", "2" }, converted );

			var reads = 0;
			var source = Enumerable.Range( 1, 3 ).Select( i => { reads++; return i; } );
			var cached = source.LazyCache();
			Assert.Equal( 0, reads );
			Assert.Equal( cached.ToArray(), cached.ToArray() );
			// Two full passes give 3 reads, so the source was enumerated only once and the second
			// pass came from the cache.
			Assert.Equal( 3, reads );

			reads = 0;
			var limited = source.LazyCache( 2 );
			Assert.Equal( new[] { 1, 2, 3 }, limited.ToArray() );
			Assert.Equal( new[] { 1, 2, 3 }, limited.ToArray() );
			// With 3 items and a limit of 2, each pass reads the whole source again: 3 plus 3
			// gives 6 reads, so the cache is given up once the limit is passed.
			Assert.Equal( 6, reads );

			reads = 0;
			var small = source.LazyCache( 3 );
			small.Enumerate();
			Assert.Equal( new[] { 1, 2, 3 }, small.ToArray() );
			// Here the limit of 3 holds all 3 items: Enumerate fills the cache with 3 reads, and
			// ToArray reads nothing more.
			Assert.Equal( 3, reads );
		}

		[Fact]
		public void PositionInfoMarksFirstAndLast() {
			var info = new[] { "a", "b", "c" }.ToPositionInfo().ToArray();
			Assert.Equal( new[] { 0, 1, 2 }, info.Select( p => p.Index ) );
			Assert.Equal( new[] { true, false, false }, info.Select( p => p.IsFirst ) );
			Assert.Equal( new[] { false, false, true }, info.Select( p => p.IsLast ) );
			Assert.Equal( "b", info[1].Value );
			var single = new[] { 1 }.ToPositionInfo().Single();
			Assert.True( single.IsFirst && single.IsLast );
			Assert.Empty( new int[0].ToPositionInfo() );
		}

		[Fact]
		public void OrderedMergeKeepsOrderAcrossInputs() {
			// Four sorted inputs, one of them empty, merge into one sorted sequence; both 4s are
			// kept.
			var merged = new OrderedMergingEnumerable<int>( Comparer<int>.Default, new[] { 1, 4, 9 }, new int[0], new[] { 2, 4, 10 }, new[] { 0 } );
			Assert.Equal( new[] { 0, 1, 2, 4, 4, 9, 10 }, merged );
			// The merge can be enumerated again and gives the same result.
			Assert.Equal( merged.ToArray(), merged.ToArray() );
			Assert.Empty( new OrderedMergingEnumerable<int>( Comparer<int>.Default, new int[0], new int[0] ) );

			var byLength = Comparer<string>.Create( ( x, y ) => x.Length.CompareTo( y.Length ) );
			// "a" and "b" tie on length, as do "cc" and "dd"; here the tied items come out in
			// input order.
			Assert.Equal( new[] { "a", "b", "cc", "dd" }, new OrderedMergingEnumerable<string>( byLength, new[] { "a", "cc" }, new[] { "b", "dd" } ) );
			// Giving no inputs at all throws, while two empty inputs give an empty result.
			Assert.Throws<ArgumentException>( () => new OrderedMergingEnumerable<int>( Comparer<int>.Default ) );
		}

		[Fact]
		public void EmptyAndGroupingHelpers() {
			using( var empty = new EmptyEnumerator<int>() ) {
				Assert.False( empty.MoveNext() );
			}
			var lookup = EmptyLookup<string, int>.Instance;
			Assert.Equal( 0, lookup.Count );
			Assert.False( lookup.Contains( "a" ) );
			// A missing key gives an empty sequence rather than throwing.
			Assert.Empty( lookup["a"] );

			IGrouping<string, int> grouping = new Grouping<string, int>( "k", new[] { 1, 2 } );
			Assert.Equal( "k", grouping.Key );
			Assert.Equal( new[] { 1, 2 }, grouping );
			IGrouping<string, int> adapter = new GroupingAdapter<string, int>( "j", new[] { 3 } );
			Assert.Equal( "j", adapter.Key );
			Assert.Equal( new[] { 3 }, adapter );
		}

		/// <summary>
		/// A small test tree: the constructor makes itself the parent of each child it is given.
		/// </summary>
		private sealed class Node : IHierarchicalNode<Node> {
			private readonly List<Node> m_children = new List<Node>();
			private Node m_parent;

			public Node( string name, params Node[] children ) {
				Name = name;
				foreach( var child in children ) {
					child.m_parent = this;
					m_children.Add( child );
				}
			}

			public string Name { get; }

			public Node GetParent() {
				return m_parent;
			}

			public IEnumerable<Node> GetChildren() {
				return m_children;
			}
		}

		[Fact]
		public void PostOrderVisitsChildrenBeforeParents() {
			var root = new Node( "root", new Node( "a", new Node( "a1" ), new Node( "a2" ) ), new Node( "b" ) );
			// Children come before their parent: a1 and a2, then a, then b, and finally root.
			Assert.Equal( new[] { "a1", "a2", "a", "b", "root" }, root.TraversePostOrder().Select( n => n.Name ) );
			// Starting from the leaf b yields only b, not its parent.
			Assert.Equal( new[] { "b" }, root.GetChildren().Last().TraversePostOrder().Select( n => n.Name ) );
		}
	}
}
