/*
 * Holds a value that may be set later and tracks whether it has been set. SetValue can skip an
 * already initialized value and returns a bool.
 */
using System;

namespace DORRINIA.LP.Utilities {
	public interface IDeferredInitializer<T> {
		T Value { get; set; }
		bool IsInitialized { get; }

		bool SetValue( T value, bool onlyIfNotInitialized );
		bool SetValue( Func<T> valueFetcher, bool onlyIfNotInitialized );
	}
}
