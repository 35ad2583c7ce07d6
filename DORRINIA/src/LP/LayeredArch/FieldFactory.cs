using DORRINIA.Core.Comparisons;
using System;

namespace DORRINIA.LP.LayeredArch {
	/// <summary>
	/// Provides ease of use methods for generating <see cref="IField"/>
	/// </summary>
	public static class FieldFactory {

		/// <summary>
		/// Creates a new <see cref="Field-1"/>
		/// </summary>
		public static IField<T> Create<T>() {
			// Uses DefaultEqualityComparison, so Modified is judged by IEquatable or Equals rather
			// than reference identity.
			var field = new Field<T>(
				equalityComparison: DefaultEqualityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="Field-1"/>
		/// </summary>
		/// <param name="value">The value of the field.</param>
		public static IField<T> Create<T>( T value ) {
			var field = new Field<T>(
				value: value,
				equalityComparison: DefaultEqualityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="Field-1"/>
		/// </summary>
		/// <param name="value">The value of the field.</param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="equalityComparison"/> is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The generic type <typeparamref name="T"/> is a class and
		/// <paramref name="value"/> is null.
		/// </exception>
		public static IField<T> Create<T>(
			T value,
			EqualityComparison<T> equalityComparison
		) {
			var field = new Field<T>(
				value: value,
				equalityComparison: equalityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="Field-1"/>
		/// </summary>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="equalityComparison"/> is null.
		/// </exception>
		public static IField<T> Create<T>(
			EqualityComparison<T> equalityComparison
		) {
			var field = new Field<T>(
				equalityComparison: equalityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1" />
		/// </summary>
		/// <param name="value">The value of the field.</param>
		/// <returns>An initialized <see cref="DeferredField-1"/>.</returns>
		public static IDeferredField<T> CreateDeferred<T>( T value) {
			var field = new DeferredField<T>(
				value: value,
				equalityComparison: DefaultEqualityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1" />
		/// </summary>
		/// <param name="value">The value of the field.</param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <returns>An initialized <see cref="DeferredField-1"/>.</returns>
		public static IDeferredField<T> CreateDeferred<T>(
			T value,
			EqualityComparison<T> equalityComparison
		) {
			var field = new DeferredField<T>(
				value: value,
				equalityComparison: equalityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1" />
		/// </summary>
		/// <param name="initializer">
		/// The way to get the current value of the field.
		/// </param>
		/// <returns>An uninitialized <see cref="DeferredField-1"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="initializer"/> is null.
		/// </exception>
		public static IDeferredField<T> CreateDeferred<T>(
			Func<T> initializer
		) {
			var field = new DeferredField<T>(
				initializer: initializer,
				equalityComparison: DefaultEqualityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1" />
		/// </summary>
		/// <param name="initializer">
		/// The way to get the current value of the field.
		/// </param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <returns>An uninitialized <see cref="DeferredField-1"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="initializer"/> is null.
		/// </exception>
		public static IDeferredField<T> CreateDeferred<T>(
			Func<T> initializer,
			EqualityComparison<T> equalityComparison
		) {
			var field = new DeferredField<T>(
				initializer: initializer,
				equalityComparison: equalityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1" />, and
		/// initializes it's value.
		/// </summary>
		/// <param name="value">The value of the field.</param>
		/// <param name="keySelector">
		/// The way to get the key of the field.
		/// </param>
		/// <returns>An initialized <see cref="KeyedDeferredField-1"/>.</returns>
		public static IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TField value,
			Func<TField, TKey> keySelector
		) {
			var field = new KeyedDeferredField<TField, TKey>(
				value: value,
				keySelector: keySelector,
				equalityComparison: DefaultEqualityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1" /> and initializes
		/// it's value.
		/// </summary>
		/// <param name="value">The value of the field.</param>
		/// <param name="keySelector">
		/// The way to get the key of the field.
		/// </param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <returns>An initialized <see cref="KeyedDeferredField-1"/>.</returns>
		public static IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TField value,
			Func<TField, TKey> keySelector,
			EqualityComparison<TField> equalityComparison
		) {
			var field = new KeyedDeferredField<TField, TKey>(
				value: value,
				keySelector: keySelector,
				equalityComparison: equalityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1" />, and uses the
		/// provided initialization key to determine the initial value.
		/// </summary>
		/// <param name="initializerKey">
		/// The key to be used to initialize the field.
		/// </param>
		/// <param name="initializer">
		/// The way to get the value given the initialization key.
		/// </param>
		/// <param name="keySelector">
		/// The way to get the key of the field.
		/// </param>
		/// <returns>
		/// An uninitialized <see cref="KeyedDeferredField-1"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="initializer"/> is null.
		/// <para>OR</para>
		/// <paramref name="keySelector"/> is null.
		/// </exception>
		public static IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TKey initializerKey,
			Func<TKey, TField> initializer,
			Func<TField, TKey> keySelector
		) {
			var field = new KeyedDeferredField<TField, TKey>(
				initializerKey: initializerKey,
				initializer: initializer,
				keySelector: keySelector,
				equalityComparison: DefaultEqualityComparison
			);
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1" />, and uses the
		/// provided initialization key to determine the initial value.
		/// </summary>
		/// <param name="initializerKey">
		/// The key to be used to initialize the field.
		/// </param>
		/// <param name="initializer">
		/// The way to get the value given the initialization key.
		/// </param>
		/// <param name="keySelector">
		/// The way to get the key of the field.
		/// </param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <returns>
		/// An uninitialized <see cref="KeyedDeferredField-1"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="initializer"/> is null.
		/// <para>OR</para>
		/// <paramref name="keySelector"/> is null.
		/// </exception>
		public static IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TKey initializerKey,
			Func<TKey, TField> initializer,
			Func<TField, TKey> keySelector,
			EqualityComparison<TField> equalityComparison
		) {
			var field = new KeyedDeferredField<TField, TKey>(
				initializerKey: initializerKey,
				initializer: initializer,
				keySelector: keySelector,
				equalityComparison: equalityComparison
			);
			return field;
		}

		/// <summary>
		/// Null handling is left to NullableComparer.AreEqual; the callback runs only for the case
		/// that class does not settle itself.
		/// </summary>
		internal static bool DefaultEqualityComparison<T>(
			T first,
			T second
		) {
			return NullableComparer.AreEqual( first, second, () => {
				// IEquatable on either side is preferred so a typed Equals runs before falling
				// back to object.Equals, which would box a value type.
				if( first is IEquatable<T> ) {
					var comparable = (IEquatable<T>)first;
					return comparable.Equals( second );
				} else if( second is IEquatable<T> ) {
					var comparable = (IEquatable<T>)second;
					return comparable.Equals( first );
				} else {
					// Reached when neither side implements IEquatable; first is not null on this
					// path only if AreEqual rules out null before invoking the callback.
					return first.Equals( second );
				}
			} );
		}
	}
}
