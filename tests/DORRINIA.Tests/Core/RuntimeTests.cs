/*
 * Exercises core runtime helpers through their public calls: disposal that keeps going after
 * failures and counts references, and the UtcDateTime value with its text, XML and database
 * conversions. Further facts cover version-free type names, enum and generic-type helpers, random
 * values, two lock types and a transaction that may complete only once. Two small nested classes
 * supply a Dispose that always throws and one that logs each call. OnOtherThread runs a lambda on
 * a fresh thread, so lock ownership can be checked from a thread that does not own the lock. Each
 * fact builds its own objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using DORRINIA.Core.Reflection;
using DORRINIA.Core.Runtime;
using DORRINIA.Core.Security.Cryptography;
using DORRINIA.Core.Threading;
using DORRINIA.Core.Transactions;
using DORRINIA.Core.Utilities;
using Xunit;

namespace DORRINIA.Tests.Core {
	public class RuntimeTests {
		/// <summary>
		/// Dispose throws every time, so the facts can see how the helpers react to a failing
		/// disposal.
		/// </summary>
		private sealed class Throwing : IDisposable {
			public void Dispose() {
				throw new InvalidOperationException( "boom" );
			}
		}

		/// <summary>
		/// Logs the disposing flag of each call that reaches Dispose(bool), so the fact can count
		/// real disposals.
		/// </summary>
		private sealed class Counted : ReferenceCountingDisposableBase {
			public readonly List<bool> Disposals = new List<bool>();

			protected override void Dispose( bool disposing ) {
				Disposals.Add( disposing );
			}
		}

		[Fact]
		public void SafeDisposal() {
			var log = new List<string>();
			// The throwing middle item neither stops the third item from running nor escapes from
			// composite.Dispose, so both a and b are logged.
			var composite = new CompositeDisposable( new DisposableAction( () => log.Add( "a" ) ), new Throwing(), new DisposableAction( () => log.Add( "b" ) ) );
			composite.Dispose();
			Assert.Equal( new[] { "a", "b" }, log );

			IDisposable throwing = new Throwing();
			Assert.False( throwing.SafeDispose( out var exception ) );
			Assert.Equal( "boom", exception.Message );
			// A null disposable counts as disposed successfully.
			Assert.True( ((IDisposable)null).SafeDispose() );

			var action = new DisposableAction( () => log.Add( "c" ) );
			// On success the ref overload also clears the variable; the call below, which passes
			// true, keeps the variable when disposal fails.
			Assert.True( DisposeUtility.SafeDispose( ref action ) );
			Assert.Null( action );
			var kept = new Throwing();
			Assert.False( DisposeUtility.SafeDispose( ref kept, true ) );
			Assert.NotNull( kept );

			var counted = new Counted();
			// The reference count starts at 1 and this call raises it to 2. The first Dispose only
			// drops it to 1, the second reaches 0 and runs Dispose(true) once, and the third does
			// nothing. Once at 0, the count can no longer be raised.
			Assert.True( counted.IncrementReferenceCount() );
			counted.Dispose();
			Assert.Empty( counted.Disposals );
			counted.Dispose();
			counted.Dispose();
			Assert.Equal( new[] { true }, counted.Disposals );
			Assert.False( counted.IncrementReferenceCount() );
			Assert.Equal( 0, counted.References );
		}

		[Fact]
		public void UtcDateTimeValue() {
			// Adding an hour at 23:30 crosses midnight into a leap day, and the 250 ms part
			// carries through.
			var start = new UtcDateTime( 2024, 2, 28, 23, 30, 0, 250 );
			var next = start.AddHours( 1 );
			Assert.Equal( new UtcDateTime( 2024, 2, 29, 0, 30, 0, 250 ), next );
			Assert.Equal( TimeSpan.FromHours( 1 ), next - start );
			Assert.True( next > start && start < next && start != next );
			Assert.Equal( start, next - TimeSpan.FromHours( 1 ) );
			Assert.Equal( 1, next.CompareTo( start ) );

			// The parseable form is ISO-like text with a leading U and three millisecond digits;
			// the ISO form ends in Z instead.
			Assert.Equal( "U2024-02-28T23:30:00.250", start.ToParseableString() );
			Assert.Equal( start, UtcDateTime.Parse( start.ToParseableString() ) );
			Assert.Equal( "2024-02-28T23:30:00.250Z", start.ToISOString() );
			Assert.Equal( start, UtcDateTime.ParseISO( start.ToISOString() ) );
			// Text with an offset is converted to UTC: 01:30 at +02:00 is 23:30 on the day before.
			Assert.Equal( start, UtcDateTime.ParseISO( "2024-02-29T01:30:00.250+02:00" ) );
			// Parsing is strict: month 13 fails, ISO text without milliseconds fails, and text
			// without the U prefix throws.
			Assert.False( UtcDateTime.TryParse( "U2024-13-01T00:00:00.000", out _ ) );
			Assert.False( UtcDateTime.TryParseISO( "2024-02-28T23:30:00Z", out _ ) );
			Assert.Throws<ArgumentException>( () => UtcDateTime.Parse( "2024-02-28" ) );

			var serializer = new UtcDateTime.XmlSerializer();
			var text = new System.IO.StringWriter();
			// The serializer writes only the value, so the fact wraps it in an at element and
			// moves the reader onto that element before reading it back.
			using( var writer = XmlWriter.Create( text, new XmlWriterSettings { OmitXmlDeclaration = true } ) ) {
				writer.WriteStartElement( "at" );
				serializer.WriteXml( writer, start );
				writer.WriteEndElement();
			}
			using( var reader = XmlReader.Create( new System.IO.StringReader( text.ToString() ) ) ) {
				reader.MoveToContent();
				Assert.Equal( start, serializer.ReadXml( reader ) );
			}

			var converter = new UtcDateTime.DbTypeConverter();
			Assert.True( converter.CanConvertFrom( typeof( DateTime ) ) );
			Assert.Equal( start, converter.ConvertFrom( start.ToDateTime() ) );
			// A null value still maps to DbType.DateTime, with DBNull.Value as the value.
			converter.ConvertToDb( (UtcDateTime?)null, out var dbType, out var dbValue );
			Assert.Equal( System.Data.DbType.DateTime, dbType );
			Assert.Equal( DBNull.Value, dbValue );
		}

		public class Outer {
			public class Inner {
			}
		}

		[Fact]
		public void TypeNamesWithoutVersionsResolveBack() {
			// NameOnly leaves no version text anywhere in the name, including inside generic
			// arguments, yet each name still loads through Type.GetType; the list covers nested,
			// multi-dimensional, jagged and generic-of-array types.
			var formatter = new AssemblyQualifiedNameFormatter( AssemblyNameFormattingOptions.NameOnly );
			var types = new[] {
				typeof( int ), typeof( Dictionary<string, List<Outer.Inner>> ), typeof( Outer.Inner ),
				typeof( int[,] ), typeof( int[][,] ), typeof( string[,,][] ), typeof( List<int[,]> )
			};
			foreach( var type in types ) {
				var name = formatter.FormatName( type );
				Assert.DoesNotContain( "Version", name );
				Assert.Equal( type, Type.GetType( name, true ) );
			}
			// A rank-2 array keeps its [,] suffix, and the assembly is named by its simple name
			// alone.
			Assert.Equal( "System.Int32[,],System.Private.CoreLib", formatter.FormatName( typeof( int[,] ) ) );
			// Default formatting gives exactly the runtime's own assembly-qualified name.
			Assert.Equal( typeof( int ).AssemblyQualifiedName, new AssemblyQualifiedNameFormatter( AssemblyNameFormattingOptions.Default ).FormatName( typeof( int ) ) );
		}

		private enum Small : byte { A = 1, B = 2 }

		[Fact]
		public void EnumHelpers() {
			// The result is boxed in the enum's underlying type, here byte 2; null passes through,
			// and a plain int is rejected.
			Assert.Equal( (byte)2, EnumUtility.GetUnderylingValue( Small.B ) );
			Assert.Null( EnumUtility.GetUnderylingValue( null ) );
			Assert.Throws<ArgumentException>( () => EnumUtility.GetUnderylingValue( 5 ) );
			Assert.Equal( new[] { Small.A, Small.B }, EnumUtility.GetValues<Small>() );
			Assert.Equal( Small.B, EnumUtility.ParseOrDefault( "B", Small.A ) );
			// Matching is case-sensitive unless the flag is passed, so "b" falls back to A until
			// ignoreCase is true.
			Assert.Equal( Small.A, EnumUtility.ParseOrDefault( "b", Small.A ) );
			Assert.Equal( Small.B, EnumUtility.ParseOrDefault( "b", true, Small.A ) );
		}

		[Obsolete( "for the test" )]
		private sealed class MarkedAttribute : Attribute {
		}

		[Fact]
		public void GenericTypesAndNullablesAtRunTime() {
			Assert.True( GenericTypeFactory.TryCreate( typeof( Dictionary<,> ), new[] { typeof( int ), typeof( bool ) }, out var created ) );
			Assert.Equal( typeof( Dictionary<int, bool> ), created );
			// string breaks the struct constraint of Nullable<T>, so creation fails with a null
			// result instead of throwing; a wrong argument count also fails.
			Assert.False( GenericTypeFactory.TryCreate( typeof( Nullable<> ), new[] { typeof( string ) }, out var refused ) );
			Assert.Null( refused );
			Assert.False( GenericTypeFactory.TryCreate( typeof( List<> ), new[] { typeof( int ), typeof( int ) }, out _ ) );
			// Passing a type that is already closed throws instead of returning false.
			Assert.Throws<ArgumentException>( () => GenericTypeFactory.TryCreate( typeof( List<int> ), new[] { typeof( int ) }, out _ ) );
			var arguments = new[] { typeof( long ), typeof( string ) };
			Assert.True( GenericTypeFactory.TryCreate( typeof( Dictionary<,> ), arguments, out _ ) );
			// The same array, changed in place, must give the type for its new contents,
			// Dictionary<string, long>.
			arguments[0] = typeof( string );
			arguments[1] = typeof( long );
			Assert.True( GenericTypeFactory.TryCreate( typeof( Dictionary<,> ), arguments, out var reordered ) );
			Assert.Equal( typeof( Dictionary<string, long> ), reordered );

			// Boxing an int? that holds 5 gives a boxed int, so the result equals a plain 5.
			Assert.Equal( 5, NullableFactory.Create( typeof( int ), 5 ) );
			Assert.Equal( 7L, NullableFactory.CreateConverter( typeof( long ) )( 7L ) );

			// Obsolete sits on the nested attribute class; RuntimeTests has no such attribute, so
			// that lookup reports false.
			Assert.True( typeof( MarkedAttribute ).TryGetCustomAttribute<ObsoleteAttribute>( out var obsolete ) );
			Assert.Equal( "for the test", obsolete.Message );
			Assert.False( typeof( RuntimeTests ).TryGetCustomAttribute<ObsoleteAttribute>( out _ ) );
			Assert.Single( typeof( MarkedAttribute ).GetCustomAttributes<ObsoleteAttribute>() );
		}

		[Fact]
		public void SecureRandomValues() {
			var provider = RandomValueProvider.Instance;
			Assert.Equal( 16, provider.GetBytes( 16 ).Length );
			// Two separate 16-byte draws are expected to differ, and 20 Int64 values to include at
			// least two distinct ones; the chance that either check fails at random is negligible.
			Assert.NotEqual( provider.GetBytes( 16 ), provider.GetBytes( 16 ) );
			var values = Enumerable.Range( 0, 20 ).Select( i => provider.GetInt64() ).ToArray();
			Assert.True( values.Distinct().Count() > 1 );
			// These two calls only have to return without throwing.
			provider.GetInt32();
			provider.GetInt16();
			// Every character comes from the given alphabet, here only a and b.
			Assert.Matches( "^[ab]{40}$", provider.GetString( 40, "ab" ) );
			Assert.Matches( "^[a-zA-Z0-9]{12}$", provider.GetAlphaNumericString( 12 ) );
		}

		/// <summary>
		/// Runs func on a new thread, waits for it and rethrows any exception on the caller, so
		/// checks that depend on the calling thread can be made by a thread that does not own the
		/// lock.
		/// </summary>
		private static T OnOtherThread<T>( Func<T> func ) {
			var result = default( T );
			Exception error = null;
			var thread = new Thread( () => {
				try {
					result = func();
				} catch( Exception e ) {
					error = e;
				}
			} );
			thread.Start();
			thread.Join();
			if( error != null ) {
				throw error;
			}
			return result;
		}

		[Fact]
		public void ReaderWriterLockAdapter() {
			IReaderWriterLock rw = new ReaderWriterLockSlimAdapter( LockRecursionPolicy.NoRecursion );
			rw.EnterReadLock();
			Assert.True( rw.IsReadLockHeld );
			// A read lock held on this thread makes an immediate write attempt from another thread
			// fail.
			Assert.False( OnOtherThread( () => rw.TryEnterWriteLock( 0 ) ) );
			rw.ExitReadLock();
			Assert.True( rw.TryEnterWriteLock( 0 ) );
			Assert.True( rw.IsWriteLockHeld );
			rw.ExitWriteLock();
			rw.Dispose();
		}

		[Fact]
		public void ExclusiveLockLetsOneThreadInAndIsReentrant() {
			var exclusive = new ExclusiveLock();
			IReaderWriterLock asInterface = exclusive;
			// This thread takes the lock three times, through EnterLock, TryEnterLock and
			// EnterReadLock on the interface, and all three count toward one exclusive hold.
			exclusive.EnterLock();
			Assert.True( exclusive.TryEnterLock( 0 ) );
			asInterface.EnterReadLock();
			Assert.True( exclusive.IsLockHeld );

			// Other threads cannot enter, do not see the lock as held, and get
			// SynchronizationLockException when they try to release it.
			Assert.False( OnOtherThread( () => exclusive.TryEnterLock( 0 ) ) );
			Assert.False( OnOtherThread( () => exclusive.IsLockHeld ) );
			Assert.Throws<SynchronizationLockException>( () => OnOtherThread( () => { exclusive.ExitLock(); return 0; } ) );

			var entered = new ManualResetEventSlim();
			var other = new Thread( () => {
				exclusive.EnterLock();
				entered.Set();
				exclusive.ExitLock();
			} );
			other.Start();
			// The other thread stays blocked after two of the three releases and gets in only
			// after the third.
			Assert.False( entered.Wait( 100 ) );
			asInterface.ExitReadLock();
			exclusive.ExitLock();
			Assert.False( entered.Wait( 100 ) );
			exclusive.ExitLock();
			Assert.True( entered.Wait( 2000 ) );
			other.Join();
			Assert.False( exclusive.IsLockHeld );
			// Releasing more times than the lock was entered throws.
			Assert.Throws<SynchronizationLockException>( () => exclusive.ExitLock() );

			exclusive.EnterLock();
			exclusive.EnterLock();
			// Disposing while the lock is held twice drops the hold, so another thread can enter.
			exclusive.Dispose();
			Assert.False( exclusive.IsLockHeld );
			Assert.True( OnOtherThread( () => exclusive.TryEnterLock( TimeSpan.FromSeconds( 1 ) ) ) );
		}

		[Fact]
		public void StatefulTransactionCompletesOnce() {
#pragma warning disable 618
			// StatefulTransaction is marked obsolete, so warning 618 is suppressed only around its
			// construction.
			var committed = new StatefulTransaction();
			var rolledBack = new StatefulTransaction();
#pragma warning restore 618
			var actions = new List<TransactionActions>();
			committed.Completed += ( s, e ) => actions.Add( e.Action );
			// The first factory's value is cached under "k", so the second factory is ignored.
			Assert.Equal( 1, committed.GetState( "k", () => 1 ) );
			Assert.Equal( 1, committed.GetState( "k", () => 2 ) );
			Assert.True( committed.TryGetState( "k", out var state ) && (int)state == 1 );
			committed.Commit();
			// After the commit, a second commit and any state access both throw, and the Dispose
			// that follows raises no further Completed event.
			Assert.Throws<TransactionException>( () => committed.Commit() );
			Assert.Throws<TransactionException>( () => committed.TryGetState( "k", out _ ) );
			committed.Dispose();
			Assert.Equal( new[] { TransactionActions.Commit }, actions );

			// Handlers run in subscription order, so the rollback is logged before the second
			// handler throws.
			rolledBack.Completed += ( s, e ) => actions.Add( e.Action );
			rolledBack.Completed += ( s, e ) => throw new InvalidOperationException( "handler" );
			// Disposing without a commit rolls back, and the handler's exception comes out wrapped
			// in a TransactionException.
			var error = Assert.Throws<TransactionException>( () => rolledBack.Dispose() );
			Assert.Equal( "handler", error.InnerException.Message );
			// A second Dispose neither throws nor raises Completed again, while Commit on the
			// disposed transaction throws ObjectDisposedException.
			rolledBack.Dispose();
			Assert.Equal( new[] { TransactionActions.Commit, TransactionActions.Rollback }, actions );
			Assert.Throws<ObjectDisposedException>( () => rolledBack.Commit() );
		}
	}
}
