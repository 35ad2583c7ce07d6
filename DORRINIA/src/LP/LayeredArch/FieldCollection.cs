using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.LP.LayeredArch {

	/// <summary>
	/// A collection of <see cref="IField"/>.
	/// </summary>
	public class FieldCollection : ICollection<IField> {

		/// <summary>
		/// Backed by a List, so order of creation is kept, duplicates are allowed and null may be
		/// added.
		/// </summary>
		private ICollection<IField> m_inner
			= new List<IField>();

		/// <summary>
		/// Whether any of the contained <see cref="IField"/>s is modified.
		/// </summary>
		public bool Modified {
			// Null entries are skipped here, so a collection holding a null can still report
			// whether anything changed.
			get {
				return m_inner.Any(
					field => field != null && field.Modified
				);
			}
		}

		/// <summary>
		/// Commit changes on all of the contained <see cref="IField"/>s.
		/// </summary>
		public void CommitChanges() {
			// Unlike Modified, nothing skips null entries here, so a null added through Add makes
			// this throw NullReferenceException part-way, leaving earlier fields committed.
			foreach( var field in m_inner ) {
				field.CommitChanges();
			}
		}

		/// <summary>
		/// Rollback changes on all of the contained <see cref="IField"/>s.
		/// </summary>
		public void RollbackChanges() {
			// Null entries are not skipped here either; a null in the list throws after earlier
			// fields have already rolled back.
			foreach( var field in m_inner ) {
				field.RollbackChanges();
			}
		}

		/// <summary>
		/// Creates a new <see cref="Field-1"/>, adds it to the list, and
		/// returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="Field-1" /> contains.
		/// </typeparam>
		public IField<T> Create<T>() {
			var field = FieldFactory.Create<T>();
			// The field is added before it is returned, so the caller's reference and the
			// collection share one instance and later edits show up in Modified.
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="Field-1"/>, adds it to the list, and
		/// returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="Field-1" /> contains.
		/// </typeparam>
		/// <param name="value">The value of the field.</param>
		public IField<T> Create<T>( T value ) {
			var field = FieldFactory.Create<T>( value );
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="Field-1"/>, adds it to the list, and
		/// returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="Field-1" /> contains.
		/// </typeparam>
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
		public IField<T> Create<T>(
			T value,
			EqualityComparison<T> equalityComparison
		) {
			// The factory's argument checks run before Add, so a rejected argument leaves the list
			// unchanged.
			var field = FieldFactory.Create( value, equalityComparison );
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="Field-1"/>, adds it to the list, and
		/// returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="Field-1" /> contains.
		/// </typeparam>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="equalityComparison"/> is null.
		/// </exception>
		public IField<T> Create<T>(
			EqualityComparison<T> equalityComparison
		) {
			var field = FieldFactory.Create<T>( equalityComparison );
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1"/>, adds it to the list,
		/// and returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="DeferredField-1" /> contains.
		/// </typeparam>
		/// <param name="value">The value of the field.</param>
		/// <returns>
		/// An initialized <see cref="DeferredField-1"/>.
		/// </returns>
		public IDeferredField<T> CreateDeferred<T>( T value ) {
			// An initialized deferred field is created, so no initializer runs later for it.
			var field = FieldFactory.CreateDeferred( value );
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1"/>, adds it to the list,
		/// and returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="DeferredField-1" /> contains.
		/// </typeparam>
		/// <param name="value">The value of the field.</param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <returns>
		/// An initialized <see cref="DeferredField-1"/>.
		/// </returns>
		public IDeferredField<T> CreateDeferred<T>(
			T value,
			EqualityComparison<T> equalityComparison
		) {
			var field = FieldFactory.CreateDeferred(
				value,
				equalityComparison
			);
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1"/>, adds it to the list,
		/// and returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="DeferredField-1" /> contains.
		/// </typeparam>
		/// <param name="initializer">
		/// The way to get the current value of the field.
		/// </param>
		/// <returns>
		/// An uninitialized <see cref="DeferredField-1"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="initializer"/> is null.
		/// </exception>
		public IDeferredField<T> CreateDeferred<T>(
			Func<T> initializer
		) {
			// The initializer is not called here; it runs only when the deferred field first loads
			// its value.
			var field = FieldFactory.CreateDeferred( initializer );
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="DeferredField-1"/>, adds it to the list,
		/// and returns it.
		/// </summary>
		/// <typeparam name="T">
		/// The type of value the <see cref="DeferredField-1" /> contains.
		/// </typeparam>
		/// <param name="initializer">
		/// The way to get the current value of the field.
		/// </param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <returns>
		/// An uninitialized <see cref="DeferredField-1"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="initializer"/> is null.
		/// </exception>
		public IDeferredField<T> CreateDeferred<T>(
			Func<T> initializer,
			EqualityComparison<T> equalityComparison
		) {
			var field = FieldFactory.CreateDeferred( initializer, equalityComparison );
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1"/>, adds it to the
		/// list, and returns it.
		/// </summary>
		/// <typeparam name="TField">
		/// The type of <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
		/// <typeparam name="TKey">
		/// The type of key of the <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
		/// <param name="value">The value of the field.</param>
		/// <param name="keySelector">
		/// The way to get the key of the field.
		/// </param>
		/// <returns>An initialized <see cref="KeyedDeferredField-1"/>.</returns>
		public IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TField value,
			Func<TField, TKey> keySelector
		) {
			var field = FieldFactory.CreateKeyedDeferred( value, keySelector );
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1"/>, adds it to the
		/// list, and returns it.
		/// </summary>
		/// <typeparam name="TField">
		/// The type of <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
		/// <typeparam name="TKey">
		/// The type of key of the <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
		/// <param name="value">The value of the field.</param>
		/// <param name="keySelector">
		/// The way to get the key of the field.
		/// </param>
		/// <param name="equalityComparison">
		/// The way to check if two values are the same.
		/// </param>
		/// <returns>An initialized <see cref="KeyedDeferredField-1"/>.</returns>
		public IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TField value,
			Func<TField, TKey> keySelector,
			EqualityComparison<TField> equalityComparison
		) {
			var field = FieldFactory.CreateKeyedDeferred(
				value,
				keySelector,
				equalityComparison
			);
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1" />, uses the provided
		/// initialization key to determine the initial value, adds it to the
		/// list, and returns it.
		/// </summary>
		/// <typeparam name="TField">
		/// The type of <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
		/// <typeparam name="TKey">
		/// The type of key of the <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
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
		public IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TKey initializerKey,
			Func<TKey, TField> initializer,
			Func<TField, TKey> keySelector
		) {
			// Named arguments choose the overload taking an initializer key rather than one taking
			// a value plus selector.
			var field = FieldFactory.CreateKeyedDeferred(
				initializerKey: initializerKey,
				initializer: initializer,
				keySelector: keySelector
			);
			Add( field );
			return field;
		}

		/// <summary>
		/// Creates a new <see cref="KeyedDeferredField-1" />, uses the provided
		/// initialization key to determine the initial value, adds it to the
		/// list, and returns it.
		/// </summary>
		/// <typeparam name="TField">
		/// The type of <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
		/// <typeparam name="TKey">
		/// The type of key of the <see cref="KeyedDeferredField-1"/>.
		/// </typeparam>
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
		public IKeyedDeferredField<TField, TKey> CreateKeyedDeferred<TField, TKey>(
			TKey initializerKey,
			Func<TKey, TField> initializer,
			Func<TField, TKey> keySelector,
			EqualityComparison<TField> equalityComparison
		) {
			var field = FieldFactory.CreateKeyedDeferred(
				initializerKey: initializerKey,
				initializer: initializer,
				keySelector: keySelector,
				equalityComparison: equalityComparison
			);
			Add( field );
			return field;
		}

		/// <summary>
		/// Adds the specified <see cref="IField" /> to the list.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public void Add( IField item ) {
			// No null or duplicate check: the same field added twice is committed and rolled back
			// twice.
			m_inner.Add( item );
		}

		/// <summary>
		/// Clears the list.
		/// </summary>
		public void Clear() {
			m_inner.Clear();
		}

		/// <summary>
		/// Returns whether this list contains the
		/// specified <see cref="IField"/>.
		/// </summary>
		/// <returns>
		/// Whether this list contains the
		/// specified <see cref="IField"/>.
		/// </returns>
		public bool Contains( IField item ) {
			// Membership uses IField equality, by reference unless the field overrides Equals.
			return m_inner.Contains( item );
		}

		/// <summary>
		/// Copies the entire contents of this list into the
		/// <paramref name="array"/> starting at the specified
		/// <paramref name="arrayIndex"/>.
		/// </summary>
		public void CopyTo( IField[] array, int arrayIndex ) {
			m_inner.CopyTo( array, arrayIndex );
		}

		/// <summary>
		/// The number of <see cref="IField"/>s stored in this list.
		/// </summary>
		public int Count {
			get { return m_inner.Count; }
		}

		/// <summary>
		/// Whether this list is read-only.
		/// </summary>
		public bool IsReadOnly {
			get { return false; }
		}

		/// <summary>
		/// Removes the specified <see cref="IField"/> from this list.
		/// </summary>
		/// <returns>
		/// Whether the specified <see cref="IField"/> was removed.
		/// </returns>
		public bool Remove( IField item ) {
			// Removes only the first matching entry when duplicates were added.
			return m_inner.Remove( item );
		}

		/// <summary>
		/// Returns an enumerator over the contained <see cref="IField"/>s.
		/// </summary>
		public System.Collections.Generic.IEnumerator<IField> GetEnumerator() {
			return m_inner.GetEnumerator();
		}

		/// <summary>
		/// The non-generic enumerator shares the inner list's enumerator, so changing the
		/// collection while iterating throws.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return m_inner.GetEnumerator();
		}
	}
}
