using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using DORRINIA.Core.Collections;
using DORRINIA.Core.Comparisons;
using DORRINIA.Core.Logic;
using DORRINIA.Core.Runtime;


namespace DORRINIA {
	/// <summary>
	/// Extension methods for .NET common classes.
	/// </summary>
	public static class DotNetExtensions {

		// System.Type extensions ///////////////////////////////////////////

		/// <summary>
		/// Finds the generic interfaces that conform to the provided generic type definition.
		/// </summary>
		/// <param name="type">The <see cref="System.Type"/> to to search for the provided generic type definition.</param>
		/// <param name="genericTypeDefinition">The generic type definition to determine if the provided type conforms to.</param>
		/// <returns>
		/// The generic interfaces that conform to the provided generic type definition.
		/// </returns>
		/// <remarks>
		/// The returned interfaces may be open or closed (meaning types are supplied for the generic parameters of the type definition).
		/// This method only works for interfaces and does not return base types that conform to the type definition.
		/// </remarks>
		public static IEnumerable<Type> FindGenericInterfaces(
			this Type type,
			Type genericTypeDefinition
		) {
			if( type == null ) {
				throw new ArgumentNullException( "type" );
			}
			if( genericTypeDefinition == null ) {
				throw new ArgumentNullException( "genericTypeDefinition" );
			}
			// A closed type such as IList<int> is rejected here. The match below compares generic
			// type definitions, so a closed type could never match.
			if( !genericTypeDefinition.IsGenericTypeDefinition ) {
				throw new ArgumentException( "The provided type is not a generic type definition." );
			}
			if( !genericTypeDefinition.IsInterface ) {
				throw new ArgumentException( "The provided generic type definition does not define an interface." );
			}

			// FindInterfaces returns only the interfaces the type implements, never the type
			// itself. That is why the definition's own instances are added separately below.
			var interfaces = type.FindInterfaces(
				(m, filterCriteria) => m.IsGenericType
					&& m.GetGenericTypeDefinition().Equals( genericTypeDefinition ),
				null
			);
			// This guarantees the caller an empty sequence, never null, when no interface matches.
			interfaces = interfaces ?? new Type[0];

			// This is true when the inspected type is itself an instance of the definition, such
			// as IList<int> checked against IList<>. Such a type does not list itself among its
			// own interfaces.
			var isInterfaceItself = type.IsGenericType
				&& type.GetGenericTypeDefinition().Equals(genericTypeDefinition);
			return isInterfaceItself
				? interfaces.Concat( type )
				: interfaces;
		}

		/// <summary>
		/// Returns true when the <see cref="Type"/> is assignable to <c>null</c>.
		/// </summary>
		/// <param name="this">The Type to inspect.</param>
		/// <returns><c>true</c> if the type is assignable to <c>null</c>; otherwise <c>false</c>.</returns>
		/// <remarks>
		/// Reference types always return true.
		/// Value types return true when they are a generic System.Nullable struct,
		/// otherwise they return false.
		/// </remarks>
		public static bool IsNullable(
			this Type @this
		) {
			// Primitive types are value types that are never Nullable<>. Returning early skips the
			// generic check.
			if( @this.IsPrimitive ) {
				return false;
			} else if( @this.IsValueType ) {
				if( @this.IsGenericType ) {
					var genericTypeDef = @this.GetGenericTypeDefinition();
					// Only Nullable<> counts. Any other generic struct returns false.
					if( genericTypeDef.Equals( typeof( Nullable<> ) ) ) {
						return true;
					}
				}
				return false;
			}
			// Every type that is not a value type reaches here. This includes interfaces, arrays
			// and open generic parameters that are not constrained to structs.
			return true;
		}

		/// <summary>
		/// Determines whether the type is a generic type of the specified generic type definition.
		/// </summary>
		/// <param name="this">The type to check.</param>
		/// <param name="genericTypeDefinition">The generic type definition to check for.</param>
		/// <returns><c>true</c> if the type is a generic type of the specified generic type definition; otherwise <c>false</c>.</returns>
		/// <remarks>
		/// This method indifferent to the type arguments used to specify a type defined with generics.
		/// For example, <c>typeof(HashSet&lt;int>).IsGenericTypeOf(typeof(HashSet&lt;>)) == true</c>.
		/// </remarks>
		public static bool IsGenericTypeOf(
			this Type @this,
			Type genericTypeDefinition
		) {
			// A non-generic type has no definition to compare. GetGenericTypeDefinition would
			// throw on it, so this check must come first.
			if( !@this.IsGenericType ) {
				return false;
			}
			var thisDefinition = @this.GetGenericTypeDefinition();
			var isOfDefinition = thisDefinition.Equals( genericTypeDefinition );
			return isOfDefinition;
		}



		// IDictionary<T> extensions ///////////////////////////////////////////////

		/// <summary>
		/// Adds a range of key-value pairs to the dictionary.
		/// </summary>
		/// <param name="dictionary">The dictionary to add the key-value pairs to.</param>
		/// <param name="values">The key-value pairs to add to the dictionary.</param>
		public static void AddRange<TKey, TValue>(
			this IDictionary<TKey, TValue> dictionary,
			IEnumerable<KeyValuePair<TKey, TValue>> values
		) {

			foreach( var value in values ) {
				// Add throws on a duplicate key. Pairs added before the duplicate stay in the
				// dictionary.
				dictionary.Add( value );
			}
		}

		/// <summary>
		/// Adds a range of values to the dictionary.
		/// </summary>
		/// <typeparam name="TKey">The type of the dictionaries keys.</typeparam>
		/// <typeparam name="TValue">The type of the dictionaries values.</typeparam>
		/// <param name="dictionary">The dictionary that the values will be added to.</param>
		/// <param name="values">The values to add to the dictionary.</param>
		/// <param name="keySelector">A function to extract a key from the value to be inserted in the dictionary.</param>
		public static void AddRange<TKey, TValue>(
			this IDictionary<TKey, TValue> dictionary,
			IEnumerable<TValue> values,
			Func<TValue, TKey> keySelector
		) {

			foreach( var value in values ) {
				var key = keySelector( value );
				// Add throws on a duplicate key. Entries added before it are kept.
				dictionary.Add( key, value );
			}
		}

		/// <summary>
		/// Adds a range of values to the dictionary.
		/// </summary>
		/// <typeparam name="TKey">The type of the dictionaries keys.</typeparam>
		/// <typeparam name="TValue">The type of the dictionaries values.</typeparam>
		/// <param name="dictionary">The dictionary that the values will be added to.</param>
		/// <param name="items">The items to extract add values from to add to the dictionary.</param>
		/// <param name="keySelector">A function to extract a key from the value to be inserted in the dictionary.</param>
		/// <param name="valueSelector">A function to extract the value from the item to be inserted in the dictionary.</param>
		public static void AddRange<TItem, TKey, TValue>(
			this IDictionary<TKey, TValue> dictionary,
			IEnumerable<TItem> items,
			Func<TItem, TKey> keySelector,
			Func<TItem, TValue> valueSelector
		) {

			foreach( var item in items ) {
				var key = keySelector( item );
				var value = valueSelector( item );
				// The key selector runs before the value selector for each item. A duplicate key
				// throws after both selectors have run.
				dictionary.Add( key, value );
			}
		}

		/// <summary>
		/// Gets the value of the provided key if it exists, otherwise, the default value is returned.
		/// </summary>
		/// <typeparam name="TKey">The type of the dictionaries key.</typeparam>
		/// <typeparam name="TValue">The type of the dictionaries value.</typeparam>
		/// <param name="dictionary">The dictionary to retrieve the value from.</param>
		/// <param name="key">The key to get the value of from the dictionary.</param>
		/// <param name="defaultValue">The default value to return if the key does not exist in the dictionary.</param>
		/// <returns>The value of the provided key if it exists, otherwise, the default value is returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when the key is <c>null</c>.</exception>
		public static TValue GetValue<TKey, TValue>(
			this IDictionary<TKey, TValue> dictionary,
			TKey key,
			TValue defaultValue
		) {

			TValue value;
			// Lookup behaviour, including whether a null key throws, depends on the dictionary
			// implementation behind the interface.
			if( dictionary.TryGetValue( key, out value ) ) {
				return value;
			}

			return defaultValue;
		}

		/// <summary>
		/// Gets a <see cref="String"/> as the specified generic type from the <see cref="IDictionary{TKey, TValue}"/>.
		/// </summary>
		/// <typeparam name="T">The value type.</typeparam>
		/// <param name="dictionary">The <see cref="IDictionary{TKey, TValue}"/> to get the value from.</param>
		/// <param name="key">The <see cref="String"/> key to get the value of.</param>
		/// <param name="defaultValue">The default value to return if the key does not exist in the dictionary.</param>
		/// <returns>The value of the key as the specified generic type if it exists, otherwise, the default value is returned.</returns>
		public static T GetValue<T>(
			this IDictionary<string, object> dictionary,
			string key,
			T defaultValue
		) {

			object value;
			// A stored value of another type returns the default just as a missing key does, so
			// the caller cannot tell the two apart. A stored null also returns the default,
			// because "is" is false for null.
			if( dictionary.TryGetValue( key, out value ) && value is T ) {
				return (T)value;
			}

			return defaultValue;
		}


		/// <summary>
		/// Casts the specified dictionary's value to be of the specified generic type parameter.
		/// </summary>
		/// <typeparam name="TKey">The type of the dictionaries keys.</typeparam>
		/// <typeparam name="TValue">The type of the dictionaries values.</typeparam>
		/// <typeparam name="TValueResult">The new value type.</typeparam>
		/// <param name="dictionary">The <see cref="IDictionary{TKey,TValue}"/> to cast to the specified generic parameters.</param>
		/// <returns>The specified dictionary's value to be of the specified generic type parameter.</returns>
		public static IDictionary<TKey, TValueResult> Cast<TKey, TValue, TValueResult>(
			this IDictionary<TKey, TValue> dictionary
		)
			where TValue : TValueResult {

			// The wrapper is built around the given dictionary rather than a copy of its entries.
			var result = new CastedDictionary<TKey, TValueResult, TValue>(
				dictionary
			);
			return result;
		}


		// ICollection<T> extensions ///////////////////////////////////////////////

		/// <summary>
		/// Adds a range of items to the collection.
		/// </summary>
		/// <typeparam name="T">The collection type.</typeparam>
		/// <param name="collection">The collection to add the items to.</param>
		/// <param name="items">The items to add to the collection.</param>
		public static void AddRange<T>(
			this ICollection<T> collection,
			IEnumerable<T> items
		) {

			foreach( var item in items ) {
				collection.Add( item );
			}
		}

		/// <summary>
		/// Removes a range of times from the collection.
		/// </summary>
		/// <typeparam name="T">The collection type.</typeparam>
		/// <param name="collection">The collection to remove the elements from.</param>
		/// <param name="items">The elements to be removed from the collection.</param>
		public static void RemoveRange<T>(
			this ICollection<T> collection,
			IEnumerable<T> items
		) {

			foreach( var item in items ) {
				// Items not present are ignored. Each call to Remove removes at most one matching
				// occurrence.
				collection.Remove( item );
			}
		}



		// ILookup<,> extensions ////////////////////////////////////////////////

		/// <summary>
		/// Creates a new dictionary from the groupings.
		/// </summary>
		/// <typeparam name="TKey">The grouping key type.</typeparam>
		/// <typeparam name="TElement">The grouping element type.</typeparam>
		/// <param name="groupings">The groupings to create a dictionary from.</param>
		/// <returns>A new dictionary from the groupings.</returns>
		public static Dictionary<TKey, IEnumerable<TElement>> ToDictionary<TKey, TElement>(
			this IEnumerable<IGrouping<TKey, TElement>> groupings
		) {

			var dictionary = new Dictionary<TKey, IEnumerable<TElement>>();

			foreach (var grouping in groupings) {
				// Each group is copied into an array, so the dictionary values do not depend on
				// deferred group enumeration. A repeated key makes Add throw.
				dictionary.Add( grouping.Key, grouping.ToArray() );
			}

			return dictionary;
		}

		/// <summary>
		/// Creates a new dictionary from the groupings using the provided comparer for key comparison.
		/// </summary>
		/// <typeparam name="TKey">The grouping key type.</typeparam>
		/// <typeparam name="TElement">The grouping element type.</typeparam>
		/// <param name="groupings">The groupings to create a dictionary from.</param>
		/// <param name="comparer">The comparer to use when comparing groupings' keys to create the dictionary.</param>
		/// <returns>A new dictionary from the groupings using the provided comparer for key comparison.</returns>
		public static Dictionary<TKey, IEnumerable<TElement>> ToDictionary<TKey, TElement>(
			this IEnumerable<IGrouping<TKey, TElement>> groupings,
			IEqualityComparer<TKey> comparer
		) {

			var dictionary = new Dictionary<TKey, IEnumerable<TElement>>(
				comparer
			);

			foreach ( var grouping in groupings ) {
				// A repeated key, under the supplied comparer, makes Add throw.
				dictionary.Add( grouping.Key, grouping.ToArray() );
			}

			return dictionary;
		}

		/// <summary>
		/// Attempts to access the value of the specified key.
		/// </summary>
		/// <typeparam name="TKey">The key type.</typeparam>
		/// <typeparam name="TElement">The element type.</typeparam>
		/// <param name="lookup">The lookup to get the value from.</param>
		/// <param name="key">The key to get the value for.</param>
		/// <param name="elements">The elements of the key or null.</param>
		/// <returns>True when the key is present; otherwise, false.</returns>
		public static bool TryGetValue<TKey, TElement>(
			this ILookup<TKey, TElement> lookup,
			TKey key,
			out IEnumerable<TElement> elements
		) {

			// Contains is checked first, because the lookup indexer returns an empty sequence for
			// a missing key. That would make it impossible to tell a missing key from an empty
			// one.
			if( !lookup.Contains( key ) ) {
				elements = null;
				return false;
			}

			elements = lookup[ key ];
			return true;
		}


		// IComparer<> extensions //////////////////////////////////////////////

		/// <summary>
		/// Performs a then-by comparison when the first comparer returns zero.
		/// </summary>
		/// <typeparam name="T">The type to compare.</typeparam>
		/// <param name="source">The primary comparer.</param>
		/// <param name="comparer">The comparer to use when the first comparer returns zero.</param>
		/// <returns>A composite comparer.</returns>
		public static IComparer<T> ThenBy<T>(
			this IComparer<T> source,
			IComparer<T> comparer
		) {
			var comparers = new[] { source, comparer };
			// The source comparer comes first and the added comparer second. Order matters,
			// because the second is consulted only when the first reports a tie.
			return new CompositeComparer<T>( comparers );
		}

		/// <summary>
		/// Performs a then-by comparison when the first comparison returns zero.
		/// </summary>
		/// <typeparam name="T">The type to compare.</typeparam>
		/// <param name="source">The primary comparison.</param>
		/// <param name="comparison">The comparison to use when the first comparison returns zero.</param>
		/// <returns>A composite comparison.</returns>
		public static Comparison<T> ThenBy<T>(
			this Comparison<T> source,
			Comparison<T> comparison
		) {
			// The source comparison is consulted first. The result is exposed as a Comparison
			// delegate bound to the composite's Compare method.
			var comparisons = new[] { source, comparison };
			IComparer<T> compositeComparer = new CompositeComparer<T>( comparisons );
			return compositeComparer.Compare;
		}



		// StringBuilder extensions ////////////////////////////////////////////

		/// <summary>
		/// Clears the contents of the string builder.
		/// </summary>
		/// <param name="stringBuilder">The contents to clear.</param>
		public static void Clear( this StringBuilder stringBuilder ) {
			// This removes every character and leaves the builder empty.
			stringBuilder.Remove( 0, stringBuilder.Length );
		}


		// IDataRecord extensions ///////////////////////////////////////////////

		/// <summary>
		/// Gets the value from the specified field on the underlying record.
		/// </summary>
		/// <typeparam name="T">The type of value to return.</typeparam>
		/// <param name="record">The record to query the underlying value from.</param>
		/// <param name="field">The field of the underlying value to return.</param>
		/// <returns>The value of the specified field on the underlying record.</returns>
		public static T Get<T>(
			this IDataRecord record,
			string field
		) {
			// The name is resolved once to an ordinal. An unknown name fails inside GetOrdinal
			// before any value is read.
			var ordinal = record.GetOrdinal( field );
			return record.Get<T>( ordinal );
		}

		/// <summary>
		/// Gets the value from the specified field on the underlying record.
		/// </summary>
		/// <typeparam name="T">The type of value to return.</typeparam>
		/// <param name="record">The record to query the underlying value from.</param>
		/// <param name="ordinal">The ordinal number of the value to return.</param>
		/// <returns>The value of the specified field on the underlying record.</returns>
		public static T Get<T>(
			this IDataRecord record,
			int ordinal
		) {
			var value = record.GetValue( ordinal );
			var typedValue = ConvertValue<T>( value );
			return typedValue;
		}

		/// <summary>
		/// Gets the value from the specified field on the underlying record.
		/// </summary>
		/// <typeparam name="T">The type of value to return.</typeparam>
		/// <param name="record">The record to query the underlying value from.</param>
		/// <param name="field">The field of the underlying value to return.</param>
		/// <param name="defaultValue">The default value if the database value is null or DBNull.</param>
		/// <returns>
		/// The value of the specified field on the underlying record.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// Thrown when the record type does not match the field type.
		/// </exception>
		/// <exception cref="IndexOutOfRangeException">
		/// Thrown when a field with the specified name does not exist.
		/// </exception>
		public static T Get<T>(
			this IDataRecord record,
			string field,
			T defaultValue
		) {
			var ordinal = record.GetOrdinal( field );
			return record.Get<T>( ordinal, defaultValue );
		}

		/// <summary>
		/// Gets the value from the specified field on the underlying record.
		/// </summary>
		/// <typeparam name="T">The type of value to return.</typeparam>
		/// <param name="record">The record to query the underlying value from.</param>
		/// <param name="ordinal">The ordinal number of the value to return.</param>
		/// <param name="defaultValue">The default value if the database value is null or DBNull.</param>
		/// <returns>
		/// The value of the specified field on the underlying record.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// Thrown when the record type does not match the field type.
		/// </exception>
		/// <exception cref="IndexOutOfRangeException">
		/// Thrown when the ordinal is outside the range of the record's fields.
		/// </exception>
		public static T Get<T>(
			this IDataRecord record,
			int ordinal,
			T defaultValue
		) {
			var value = record.GetValue( ordinal );
			// Both null and DBNull return the default, so ConvertValue below never sees a missing
			// value on this path.
			if( value == null || value == DBNull.Value ) {
				return defaultValue;
			}

			var typedValue = ConvertValue<T>( value );
			return typedValue;
		}

		/// <summary>
		/// DBNull becomes null before the cast. A reference type or Nullable&lt;T&gt; then yields
		/// null, while a plain value type such as int throws when null is unboxed.
		/// </summary>
		private static T ConvertValue<T>( object value ) {
			if( value is DBNull ) {
				value = null;
			}

			// This is an unboxing cast, not a conversion. For example, an Int64 field read as int
			// throws InvalidCastException, not a narrowing error.
			return (T)value;
		}


		// string extensions ///////////////////////////////////////////////////

		/// <summary>
		/// Determines whether the value is null or an empty string.
		/// </summary>
		/// <param name="value">The string value to be checked.</param>
		/// <returns><c>true</c> if string is null or empty; otherwise <c>false</c>.</returns>
		public static bool IsNullOrEmpty( this string value ) {
			return string.IsNullOrEmpty( value );
		}

		/// <summary>
		/// Trims the string to null if the result is empty.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <returns>The trimmed result or <c>null</c> if the result is empty.</returns>
		public static string TrimToNull( this string value ) {
			if( value == null ) {
				return null;
			}

			value = value.Trim();
			// A string made only of whitespace trims to empty and so becomes null.
			return value.Length > 0 ? value : null;
		}

		/// <summary>
		/// Trims the start of the string to null if the result is empty.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <returns>The trimmed result or <c>null</c> if the result is empty.</returns>
		public static string TrimStartToNull( this string value ) {
			if( value == null ) {
				return null;
			}

			value = value.TrimStart();
			return value.Length > 0 ? value : null;
		}

		/// <summary>
		/// Trims the end of the string to null if the result is empty.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <returns>The trimmed result or <c>null</c> if the result is empty.</returns>
		public static string TrimEndToNull( this string value ) {
			if( value == null ) {
				return null;
			}

			value = value.TrimEnd();
			return value.Length > 0 ? value : null;
		}

		/// <summary>
		/// Trims the string to null if the result is empty.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <param name="trimChars">The characters to trim.</param>
		/// <returns>The trimmed result or <c>null</c> if the result is empty.</returns>
		public static string TrimToNull( this string value, params char[] trimChars ) {
			if( value == null ) {
				return null;
			}

			value = value.Trim( trimChars );
			// Only the given characters are trimmed. An empty trimChars array trims whitespace, as
			// String.Trim does.
			return value.Length > 0 ? value : null;
		}

		/// <summary>
		/// Trims the start of the string to null if the result is empty.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <param name="trimChars">The characters to trim.</param>
		/// <returns>The trimmed result or <c>null</c> if the result is empty.</returns>
		public static string TrimStartToNull( this string value, params char[] trimChars ) {
			if( value == null ) {
				return null;
			}

			// Only the given characters are trimmed from the start. An empty array trims leading
			// whitespace.
			value = value.TrimStart( trimChars );
			return value.Length > 0 ? value : null;
		}

		/// <summary>
		/// Trims the end of the string to null if the result is empty.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <param name="trimChars">The characters to trim.</param>
		/// <returns>The trimmed result or <c>null</c> if the result is empty.</returns>
		public static string TrimEndToNull( this string value, params char[] trimChars ) {
			if( value == null ) {
				return null;
			}

			// Only the given characters are trimmed from the end. An empty array trims trailing
			// whitespace.
			value = value.TrimEnd( trimChars );
			return value.Length > 0 ? value : null;
		}

		/// <summary>
		/// Trims the string to empty when null is provided.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <returns>The trimmed result or <see cref="String.Empty"/> if null is provided.</returns>
		public static string TrimToEmpty( this string value ) {
			if( value == null ) {
				return string.Empty;
			}

			return value.Trim();
		}

		/// <summary>
		/// Trims the start of the string to empty when null is provided.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <returns>The trimmed result or <see cref="String.Empty"/> if null is provided.</returns>
		public static string TrimStartToEmpty( this string value ) {
			if( value == null ) {
				return string.Empty;
			}

			return value.TrimStart();
		}

		/// <summary>
		/// Trims the end of the string to empty when null is provided.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <returns>The trimmed result or <see cref="String.Empty"/> if null is provided.</returns>
		public static string TrimEndToEmpty( this string value ) {
			if( value == null ) {
				return string.Empty;
			}

			return value.TrimEnd();
		}

		/// <summary>
		/// Trims the string to empty when null is provided.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <param name="trimChars">The characters to trim.</param>
		/// <returns>The trimmed result or <see cref="String.Empty"/> if null is provided.</returns>
		public static string TrimToEmpty( this string value, params char[] trimChars ) {
			if( value == null ) {
				return string.Empty;
			}

			// An empty trimChars array trims whitespace, as String.Trim does.
			return value.Trim( trimChars );
		}

		/// <summary>
		/// Trims the start of the string to empty when null is provided.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <param name="trimChars">The characters to trim.</param>
		/// <returns>The trimmed result or <see cref="String.Empty"/> if null is provided.</returns>
		public static string TrimStartToEmpty( this string value, params char[] trimChars ) {
			if( value == null ) {
				return string.Empty;
			}

			return value.TrimStart( trimChars );
		}

		/// <summary>
		/// Trims the end of the string to empty when null is provided.
		/// </summary>
		/// <param name="value">The string to trim.</param>
		/// <param name="trimChars">The characters to trim.</param>
		/// <returns>The trimmed result or <see cref="String.Empty"/> if null is provided.</returns>
		public static string TrimEndToEmpty( this string value, params char[] trimChars ) {
			if( value == null ) {
				return string.Empty;
			}

			return value.TrimEnd( trimChars );
		}

		/// <summary>
		/// Trims the last character of a string.
		/// </summary>
		/// <param name="value">The string to trim the last character from.</param>
		/// <returns>A new string without the last character of the provided string or the provided string if null, empty, or <see cref="String.Empty"/>.</returns>
		public static string TrimLastCharacter( this string value ) {
			if( value != null && value.Length > 0 ) {
				// This removes one UTF-16 code unit. For example, "ab," becomes "ab".
				return value.Substring( 0, value.Length - 1 );
			}

			return value;
		}

		/// <summary>
		/// Trims the last character of a string when the last character is the provided character to trim.
		/// </summary>
		/// <param name="value">The string to trim the last character from.</param>
		/// <param name="trimChar">The character to trim when last on the string.</param>
		/// <returns>
		/// A new string without the last character of the provided string or the provided string if
		/// null, empty, or <see cref="String.Empty"/> or the last character is not the provided character to trim.
		/// </returns>
		public static string TrimLastCharacter( this string value, char trimChar ) {
			if( value != null && value.Length > 0 ) {
				// Only a single trailing instance is removed. For example, "a,," with ',' becomes
				// "a,".
				var lastChar = value[ value.Length - 1 ];
				if( lastChar == trimChar ) {
					return value.Substring( 0, value.Length - 1 );
				}

				return value;
			}

			return value;
		}

		/// <summary>
		/// Formats the specified arguments into the specified format string using the <see cref="CultureInfo.InvariantCulture"/> .
		/// </summary>
		/// <param name="value">The string containing the format items.</param>
		/// <param name="args">The objects to format into the format string containgin the format items.</param>
		/// <returns>A copy of format in which the format items have been replaced by the <see cref="String"/> representation of the corresponding objects.</returns>
		/// <exception cref="ArgumentNullException">Thrown when the format string or the object array is <c>null</c>.</exception>
		/// <exception cref="FormatException">Thrown when the index of a format items extends beyond the length of the provided args array.</exception>
		public static string FormatInvariant( this string value, params object[] args ) {
			// Invariant culture keeps numbers and dates the same on every machine. For example,
			// 1.5 always formats as "1.5".
			return string.Format( CultureInfo.InvariantCulture, value, args );
		}

		/// <summary>
		/// Normalizes any line endings in the string to be CRLF representing a new line across systems.
		/// </summary>
		/// <param name="value">The string to normalize the line endings of.</param>
		/// <returns>
		/// A copy of the string where any line endings have been normalized to be CRLF representing a new line.
		/// </returns>
		/// <remarks>
		/// Characters considered to be new lines are: CRLF, LFCR, CR, LF.
		/// </remarks>
		public static string NormalizeLineEndings( this string value ) {
			if( value != null ) {
				// In the pattern, CRLF and LFCR are listed before the single characters so that
				// each pair becomes one line break, not two. For example, "a\r\nb\n\rc\rd" becomes
				// "a\r\nb\r\nc\r\nd".
				return m_lineEndingsNormalizer.Replace( value, "\r\n" );
			}

			return null;
		}

		/// <summary>
		/// The pattern is compiled once and shared by every call.
		/// </summary>
		private static readonly Regex m_lineEndingsNormalizer = new Regex(
			@"\r\n|\n\r|\r|\n",
			RegexOptions.Compiled | RegexOptions.CultureInvariant
		);


		/// <summary>
		/// Strips the characters from the string based upon the provided predicate.
		/// </summary>
		/// <param name="value">The string of characters to be stripped.</param>
		/// <param name="predicate">The predicate to determine whether a character is stripped.</param>
		/// <returns>The string with the characters stripped based upon the provided predicate.</returns>
		public static string StripCharacters( this string value, Func<char, bool> predicate ) {

			// The builder capacity is the input length, because the result can never be longer
			// than the input.
			var cleanedStringBuilder = new StringBuilder( value.Length );
			for( var index = 0; index < value.Length; index++ ) {
				var character = value[ index ];
				// A true result removes the character. A false result keeps it.
				var strip = predicate( character );
				if( !strip ) {
					cleanedStringBuilder.Append( character );
				}
			}

			return cleanedStringBuilder.ToString();
		}

		/// <summary>
		/// Gets a value indicating if the specified character is in this string.
		/// </summary>
		/// <param name="value">The string to look within.</param>
		/// <param name="character">The character to look for in the string.</param>
		/// <returns>True if the character is in the string; false if the character is not in the string.</returns>
		public static bool Contains( this string value, char character ) {
			// This is an ordinal character search and does not depend on culture.
			var index = value.IndexOf( character );
			return index >= 0;
		}



		// XmlReader extensions ////////////////////////////////////////////////

		/// <summary>
		/// Moves forward until the xml reader is at an element node and determines if the node is an end element.
		/// </summary>
		/// <param name="xmlReader">The XmlReader to scan.</param>
		/// <returns>True when the node is an end element; otherwise, false.</returns>
		public static bool IsEndElement( this XmlReader xmlReader ) {

			// MoveToContent skips whitespace, comments and processing instructions, so the reader
			// may advance before the test runs.
			xmlReader.MoveToContent();
			return xmlReader.NodeType == XmlNodeType.EndElement;
		}

		/// <summary>
		/// Moves forward until the xml reader is at an element node and shallow compares the name of the current node to the provided name.
		/// </summary>
		/// <param name="xmlReader">The XmlReader to scan.</param>
		/// <param name="name">The name to compare.</param>
		/// <returns>True when the node is an end element with the provided name; otherwise, false.</returns>
		public static bool IsEndElement( this XmlReader xmlReader, string name ) {

			xmlReader.MoveToContent();
			// Names are compared without regard to case, so "Item" also matches "ITEM".
			return xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals( name, StringComparison.InvariantCultureIgnoreCase );
		}

		/// <summary>
		/// Moves forward until the xml reader is at an element node and shallow compares the name and namespace of the current node to the provided name and namespace.
		/// </summary>
		/// <param name="xmlReader">The XmlReader to scan.</param>
		/// <param name="localname">The local name to compare.</param>
		/// <param name="ns">The namespace to compare.</param>
		/// <returns>True when the node is an end element with the provided local name and namespace; otherwise, false.</returns>
		public static bool IsEndElement( this XmlReader xmlReader, string localname, string ns ) {

			xmlReader.MoveToContent();
			// The local name and the namespace are both compared without regard to case.
			return xmlReader.NodeType == XmlNodeType.EndElement
				&& xmlReader.LocalName.Equals( localname, StringComparison.InvariantCultureIgnoreCase )
				&& xmlReader.NamespaceURI.Equals( ns, StringComparison.InvariantCultureIgnoreCase );
		}


		// IEnumerable<T> extensions ////////////////////////////////////////////

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source is less than the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <returns>True if the count is less than the provided value; false if the count is <c>0</c> or greater than or equal to the provided value.</returns>
		public static bool CountIsLessThan<T>(
			this IEnumerable<T> items,
			int count
		) {
			// A count of zero or less can never be exceeded from below, because no sequence has
			// fewer than zero items. The result is false without enumerating.
			if( count <= 0 ) {
				return false;
			}

			var index = 0;
			foreach( var item in items ) {
				index++;
				// The loop stops as soon as count items have been seen, so an infinite sequence
				// still ends once the limit is reached. For example, with count 3, the third item
				// returns false.
				if( index >= count ) {
					return false;
				}
			}

			// The sequence ran out before reaching count, so it held fewer than count items.
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source that match the provided predicate is less than the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <returns>True if the count is less than the provided value; false if the count is <c>0</c> or greater than or equal to the provided value.</returns>
		public static bool CountIsLessThan<T>(
			this IEnumerable<T> items,
			int count,
			Predicate<T> predicate
		) {
			// The count is checked before the predicate, so a count of zero or less returns false
			// even when predicate is null.
			if( count <= 0 ) {
				return false;
			}
			if( predicate == null ) {
				throw new ArgumentNullException( "predicate" );
			}

			// Only items that match the predicate advance the tally. Items that do not match are
			// still enumerated.
			var index = 0;
			foreach( var item in items ) {
				if( predicate( item ) ) {
					index++;
					if( index >= count ) {
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source is greater than the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <returns>True if the count is greater than the provided value; false if the count is <c>0</c> or less than or equal to the provided value.</returns>
		public static bool CountIsGreaterThan<T>(
			this IEnumerable<T> items,
			int count
		) {
			// Every sequence has more than a negative number of items, so the result is true
			// without enumerating. This holds even for an empty sequence.
			if( count < 0 ) {
				return true;
			}

			var index = 0;
			foreach( var item in items ) {
				index++;
				// The loop stops at the first item beyond count. For example, with count 2, the
				// third item returns true.
				if( index > count ) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source that match the provided predicate is greater than the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <returns>True if the count is greater than the provided value; false if the count is <c>0</c> or less than or equal to the provided value.</returns>
		public static bool CountIsGreaterThan<T>(
			this IEnumerable<T> items,
			int count,
			Predicate<T> predicate
		) {
			// The count is checked before the predicate, so a negative count returns true even
			// when predicate is null.
			if( count < 0 ) {
				return true;
			}
			if( predicate == null ) {
				throw new ArgumentNullException( "predicate" );
			}

			var index = 0;
			foreach( var item in items ) {
				if( predicate( item ) ) {
					index++;
					if( index > count ) {
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source is equal to the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <returns>True if the count is equal to the provided value; false if the count is <c>0</c> or less than or greater than the provided value.</returns>
		public static bool CountIsEqualTo<T>(
			this IEnumerable<T> items,
			int count
		) {
			// No sequence has a negative length, so a negative count is never equal.
			if( count < 0 ) {
				return false;
			}

			var index = 0;
			foreach( var item in items ) {
				index++;
				// The loop stops early once count is exceeded, so a long or endless sequence need
				// not be read to the end.
				if( index > count ) {
					return false;
				}
			}

			// This is reached only when the sequence ended with at most count items. For example,
			// with count 0 and an empty sequence, the result is true.
			return count == index;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source that match the provided predicate is equal to the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <returns>True if the count is equal to the provided value; false if the count is <c>0</c> or less than or greater than the provided value.</returns>
		public static bool CountIsEqualTo<T>(
			this IEnumerable<T> items,
			int count,
			Predicate<T> predicate
		) {
			// The count is checked before the predicate, so a negative count returns false even
			// when predicate is null.
			if( count < 0 ) {
				return false;
			}
			if( predicate == null ) {
				throw new ArgumentNullException( "predicate" );
			}

			var index = 0;
			foreach( var item in items ) {
				if( predicate( item ) ) {
					index++;
					if( index > count ) {
						return false;
					}
				}
			}

			return count == index;
		}


		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source is less than or equal to the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <returns>True if the count is less than or equal to the provided value; false if the count is <c>0</c> or greater than the provided value.</returns>
		public static bool CountIsLessThanOrEqualTo<T>(
			this IEnumerable<T> items,
			int count
		) {
			// A negative count can never bound a length from above, so the result is false without
			// enumerating.
			if( count < 0 ) {
				return false;
			}

			var index = 0;
			foreach( var item in items ) {
				index++;
				// The first item beyond count returns false at once, without reading the rest of
				// the sequence.
				if( index > count ) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source that match the provided predicate is less that or equal to the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <returns>True if the count is less than or equal to the provided value; false if the count is <c>0</c> or greater than the provided value.</returns>
		public static bool CountIsLessThanOrEqualTo<T>(
			this IEnumerable<T> items,
			int count,
			Predicate<T> predicate
		) {
			// The count is checked before the predicate, so a negative count returns false even
			// when predicate is null.
			if( count < 0 ) {
				return false;
			}
			if( predicate == null ) {
				throw new ArgumentNullException( "predicate" );
			}

			var index = 0;
			foreach( var item in items ) {
				if( predicate( item ) ) {
					index++;
					if( index > count ) {
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source is greater than or equal to the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <returns>True if the count is greater than or equal to the provided value; false if the count is less than the provided value.</returns>
		public static bool CountIsGreaterThanOrEqualTo<T>(
			this IEnumerable<T> items,
			int count
		) {
			// Every sequence, an empty one too, has at least zero items.
			if( count <= 0 ) {
				return true;
			}

			var index = 0;
			foreach( var item in items ) {
				index++;
				if( index >= count ) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets a value indicating whether the number of elements in the enumerable source that match the provided predicate is greather than or equal the provided value.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The enumerable whose elements should be enumerated.</param>
		/// <param name="count">The value to compare the count of the elements to.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <returns>True if the count is greater than or equal to the provided value; false if the count is less than the provided value.</returns>
		public static bool CountIsGreaterThanOrEqualTo<T>(
			this IEnumerable<T> items,
			int count,
			Predicate<T> predicate
		) {
			// The count is checked before the predicate, so a count of zero or less returns true
			// even when predicate is null.
			if (count <= 0) {
				return true;
			}
			if (predicate == null) {
				throw new ArgumentNullException( "predicate" );
			}

			var index = 0;
			foreach( var item in items ) {
				if( predicate( item ) ) {
					index++;
					if( index >= count ) {
						return true;
					}
				}
			}

			return false;
		}


		/// <summary>
		/// Invokes a function on all elements in the source.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence with the elements to operate over.</param>
		/// <param name="action">The function to use to operate on each element of the sequence.</param>
		public static void ForEach<T>(
			this IEnumerable<T> items,
			Action<T> action
		) {

			foreach( var item in items ) {
				action( item );
			}
		}

		/// <summary>
		/// Invokes a function on all elements in the source that match the provided predicate.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence with the elements to operate over.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <param name="action">The function to use to operate on each element of the sequence.</param>
		public static void ForEach<T>(
			this IEnumerable<T> items,
			Predicate<T> predicate,
			Action<T> action
		) {

			foreach( var item in items ) {
				if( predicate( item ) ) {
					action( item );
				}
			}
		}


		/// <summary>
		/// Determines whether any element of the sequence matches the provided predicate.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to search.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <returns><c>true</c> if an element matches the predicate; otherwise <c>false</c>.</returns>
		public static bool Exists<T>(
			this IEnumerable<T> items,
			Predicate<T> predicate
		) {

			foreach( var item in items ) {
				if( predicate( item ) ) {
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Concatenates the specified enumerable with the contents of the provided items.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The first sequence to concatenate.</param>
		/// <param name="addme">The sequence to concatenate to the first sequence.</param>
		/// <returns>
		/// A sequence that contains the concatenated elements of the two sequences.
		/// </returns>
		public static IEnumerable<T> Concat<T>(
			this IEnumerable<T> items,
			params T[] addme
		) {

			// The extra items are yielded only after the whole source has been enumerated.
			// Enumeration is deferred until the result is read.
			foreach( var item in items ) {
				yield return item;
			}

			foreach( var add in addme ) {
				yield return add;
			}
		}


		/// <summary>
		/// Joins the string representations of the elements using the provided separator.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The elements to join.</param>
		/// <param name="seperator">The text placed between the elements.</param>
		/// <returns>The joined text.</returns>
		public static string ToString<T>( this IEnumerable<T> items, string seperator ) {
			// A null element makes the formatter throw, because ToString is called on it.
			return ToString( items, seperator, item => item.ToString() );
		}

		/// <summary>
		/// Joins the formatted elements using the provided separator.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The elements to join.</param>
		/// <param name="seperator">The text placed between the elements.</param>
		/// <param name="formatter">The function that converts each element to text.</param>
		/// <returns>The joined text.</returns>
		/// <exception cref="ArgumentNullException">Thrown when the items or the separator is <c>null</c>.</exception>
		public static string ToString<T>( this IEnumerable<T> items, string seperator, Func<T, string> formatter ) {

			if( items == null ) {
				throw new ArgumentNullException( "items" );
			}
			if( seperator == null ) {
				throw new ArgumentNullException( "seperator" );
			}

			var stringBuilder = new StringBuilder();
			var itemCount = 0;
			foreach( var item in items ) {
				// A separator is added before every item except the first, even when items are
				// empty strings. For example, items "", "", "a" with "," give ",,a".
				if( itemCount > 0 ) {
					stringBuilder.Append( seperator );
				}
				itemCount++;

				var itemText = formatter( item );
				stringBuilder.Append( itemText );
			}

			return stringBuilder.ToString();
		}


		/// <summary>
		/// Wraps the sequence in a lazily populated cache.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to cache.</param>
		/// <returns>The cached sequence.</returns>
		public static IEnumerable<T> LazyCache<T>( this IEnumerable<T> items ) {
			// Only a wrapper is created here. The source is not read until the result is
			// enumerated.
			var cache = new LazyEnumerableCache<T>( items );
			return cache;
		}

		/// <summary>
		/// Wraps the sequence in a lazily populated cache of limited size.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to cache.</param>
		/// <param name="maxCacheSize">The maximum size of the cache.</param>
		/// <returns>The cached sequence.</returns>
		public static IEnumerable<T> LazyCache<T>(
			this IEnumerable<T> items,
			int maxCacheSize
		) {
			// Only a wrapper is created here, with the size limit passed through. The source is
			// not read until the result is enumerated.
			var cache = new LimitedLazyEnumerableCache<T>( items, maxCacheSize );
			return cache;
		}

		/// <summary>
		/// Wraps each element of the sequence with its position information.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to wrap.</param>
		/// <returns>The elements with their position information.</returns>
		public static IEnumerable<PositionInfo<T>> ToPositionInfo<T>( this IEnumerable<T> items ) {
			return new PositionEnumerable<T>( items );
		}


		/// <summary>
		/// Gets a value indicating whether the collection contains a single, valid item.
		/// </summary>
		/// <typeparam name="T">The type of item in the collection.</typeparam>
		/// <param name="items">The collection to examine.</param>
		/// <param name="item">The single item, if valid.</param>
		/// <returns>true if the collection contains a single item, otherwise false.</returns>
		public static bool TryGetSingle<T>(
			this IEnumerable<T> items,
			out T item
		) {

			// The enumerator is read directly so that at most two elements are pulled. This avoids
			// counting the whole sequence just to prove there is exactly one.
			using( var itemsEnumerator = items.GetEnumerator() ) {
				if( itemsEnumerator.MoveNext() ) {
					item = itemsEnumerator.Current;
					// A second element means the sequence is not single. Control then falls
					// through to reset item, so the out value is default(T) rather than the first
					// element.
					if( !itemsEnumerator.MoveNext() ) {
						return true;
					}
				}
			}

			// This is reached for an empty sequence and for two or more elements. In both cases
			// item is default(T).
			item = default(T);
			return false;
		}


		/// <summary>
		/// Converts a collection of one type to an equivalent collection of a less derivative type if at all possible
		/// </summary>
		/// <typeparam name="TIn">The type of the source elements.</typeparam>
		/// <typeparam name="TOut">The less derived type of the resulting elements.</typeparam>
		/// <param name="items">The sequence to convert.</param>
		/// <returns>The elements as the less derived type.</returns>
		public static IEnumerable<TOut> AsCovariant<TIn, TOut>( this IEnumerable<TIn> items )
			where TIn : TOut {

			// Each item is yielded as the base type, one by one, in source order. Enumeration is
			// deferred until the result is read.
			foreach( var item in items ) {
				yield return item;
			}
		}


		/// <summary>
		/// Attempts to get the first element that matches the provided predicate.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to search.</param>
		/// <param name="predicate">The function to test each source element for a condition.</param>
		/// <param name="firstItem">The first matching element, or the default value.</param>
		/// <returns><c>true</c> if a matching element was found; otherwise <c>false</c>.</returns>
		public static bool TryGetFirst<T>(
			this IEnumerable<T> items,
			Func<T, bool> predicate,
			out T firstItem
		) {

			// Enumeration stops at the first match, so any remaining items are never evaluated.
			foreach( var item in items ) {
				var isMatch = predicate( item );
				if( isMatch ) {
					firstItem = item;
					return true;
				}
			}

			firstItem = default(T);
			return false;
		}

		/// <summary>
		/// Attempts to get the first element of the sequence.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to read.</param>
		/// <param name="firstItem">The first element, or the default value.</param>
		/// <returns><c>true</c> if the sequence has an element; otherwise <c>false</c>.</returns>
		public static bool TryGetFirst<T>(
			this IEnumerable<T> items,
			out T firstItem
		) {

			// Only the first element is pulled. The loop returns inside its first iteration.
			foreach( var item in items ) {
				firstItem = item;
				return true;
			}

			firstItem = default(T);
			return false;
		}


		/// <summary>
		/// Splits the sequence into arrays of at most the provided size.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to split.</param>
		/// <param name="maxPartitionSize">The maximum number of elements in each partition.</param>
		/// <returns>The partitions of the sequence.</returns>
		public static IEnumerable<T[]> Partition<T>(
			this IEnumerable<T> items,
			int maxPartitionSize
		) {

			// One list is reused for every partition. Each partition is copied out into its own
			// array before the list is cleared.
			var buffer = new List<T>();
			foreach( var item in items ) {
				buffer.Add( item );

				// For example, seven items with size 3 give partitions of 3, 3 and 1. A size of
				// zero or less yields every item as its own array.
				if( buffer.Count >= maxPartitionSize ) {
					yield return buffer.ToArray();
					buffer.Clear();
				}
			}
			// The last partition is yielded only if it is not empty, so an empty source yields no
			// partitions.
			if( buffer.Count > 0 ) {
				yield return buffer.ToArray();
			}
		}


		/// <summary>
		/// Buffers the underlying enumerable into lists of the specified size, yielding
		/// each item in turn.
		/// </summary>
		/// <typeparam name="T">Item type</typeparam>
		/// <param name="items">The enumerable</param>
		/// <param name="bufferSize">The size of the internal buffer</param>
		/// <returns>An enumeration that returns buffered items of the underlying enumerable</returns>
		/// <remarks>
		/// This call is useful for streaming large enumerables, paging the underlying items
		/// a page at a time as the caller enumerates through items.
		/// </remarks>
		public static IEnumerable<T> Buffer<T>( this IEnumerable<T> items, int bufferSize ) {

			// A size of zero or less would make the page loop read nothing, so it is rejected
			// before any enumeration starts.
			if( bufferSize <= 0 ) {
				throw new ArgumentOutOfRangeException( "The buffer size must be at least 1." );
			}

			// The list starts with at most 16 slots, so a very large bufferSize does not allocate
			// a large array up front. It grows only as items actually arrive. For example,
			// bufferSize 1000 starts at 16 slots, and bufferSize 4 starts at 4.
			var initialCapacity = bufferSize > 16 ? 16 : bufferSize;
			var buffer = new List<T>( initialCapacity );

			// Items are pulled from the source in pages of bufferSize. The caller sees each page
			// only after the whole page has been read. For example, with bufferSize 3 and five
			// items, items 1 to 3 are read before item 1 is yielded, then items 4 and 5 are read
			// before item 4 is yielded. Disposing the outer enumerator early also disposes the
			// source enumerator through this using block.
			using( var enumerator = items.GetEnumerator() ) {
				while( true ) {
					// This is reset on every page. It marks a page that ended because the source
					// ran out, not because the page filled up.
					var reachedEnd = false;
					for( var index = 0; index < bufferSize; index++ ) {
						var hasValue = enumerator.MoveNext();

						if( hasValue ) {
							buffer.Add( enumerator.Current );
						}
						else {
							// Once MoveNext has returned false, it is not called again. The
							// partial page is still yielded below before the loop exits.
							reachedEnd = true;
							break;
						}
					}

					// An empty final page yields nothing, so a source with exactly bufferSize
					// items ends after one full page and one empty pass.
					for( var index = 0; index < buffer.Count; index++ ) {
						yield return buffer[index];
					}

					if( reachedEnd ) {
						break;
					}

					// The list is cleared only after every item of the page has been yielded,
					// because the caller is still reading from it during the yields.
					buffer.Clear();
				}
			}
		}


		/// <summary>
		/// Creates a hash set from the sequence using the default equality comparer.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The elements to add to the hash set.</param>
		/// <returns>A new hash set of the elements.</returns>
		public static HashSet<T> ToHashSet<T>( this IEnumerable<T> items ) {
			var hashSet = ToHashSet( items, EqualityComparer<T>.Default );
			return hashSet;
		}

		/// <summary>
		/// Creates a hash set from the sequence using the provided equality comparer.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The elements to add to the hash set.</param>
		/// <param name="comparer">The comparer used by the hash set.</param>
		/// <returns>A new hash set of the elements.</returns>
		public static HashSet<T> ToHashSet<T>(
			this IEnumerable<T> items,
			IEqualityComparer<T> comparer
		) {
			// Duplicates under the comparer collapse into a single entry.
			var hashSet = new HashSet<T>( items, comparer );
			return hashSet;
		}

		/// <summary>
		/// Creates a hash set of the keys selected from the sequence using the default equality comparer.
		/// </summary>
		/// <typeparam name="TKey">The key type.</typeparam>
		/// <typeparam name="TSource">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The elements to select the keys from.</param>
		/// <param name="keySelector">A function to extract a key from each element.</param>
		/// <returns>A new hash set of the keys.</returns>
		public static HashSet<TKey> ToHashSet<TKey, TSource>(
			this IEnumerable<TSource> items,
			Func<TSource, TKey> keySelector
		) {

			var hashSet = ToHashSet<TKey, TSource>(
				items,
				keySelector,
				EqualityComparer<TKey>.Default
			);
			return hashSet;
		}

		/// <summary>
		/// Creates a hash set of the keys selected from the sequence using the provided equality comparer.
		/// </summary>
		/// <typeparam name="TKey">The key type.</typeparam>
		/// <typeparam name="TSource">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The elements to select the keys from.</param>
		/// <param name="keySelector">A function to extract a key from each element.</param>
		/// <param name="comparer">The comparer used by the hash set.</param>
		/// <returns>A new hash set of the keys.</returns>
		public static HashSet<TKey> ToHashSet<TKey, TSource>(
			this IEnumerable<TSource> items,
			Func<TSource, TKey> keySelector,
			IEqualityComparer<TKey> comparer
		) {
			// The keys are projected lazily and materialised into the set in the next step.
			var keys = items
				.Select( keySelector );
			var hashSet = keys
				.ToHashSet( comparer );
			return hashSet;
		}


		/// <summary>
		/// Projects the elements for which the selector succeeds.
		/// </summary>
		/// <typeparam name="TIn">The type of the source elements.</typeparam>
		/// <typeparam name="TOut">The type of the selected values.</typeparam>
		/// <param name="items">The sequence to project.</param>
		/// <param name="trySelector">A function that attempts to select a value from an element.</param>
		/// <returns>The successfully selected values.</returns>
		public static IEnumerable<TOut> SelectWhere<TIn, TOut>(
			this IEnumerable<TIn> items,
			TryGetFunc<TIn, TOut> trySelector
		) {

			foreach( var item in items ) {
				TOut selected;
				// Only items where the selector reports success are yielded. Failed attempts are
				// skipped silently.
				if( trySelector( item, out selected ) ) {
					yield return selected;
				}
			}
		}


		/// <summary>
		/// Forces enumeration of the specified items.
		/// </summary>
		/// <typeparam name="T">The type of the elements contained in the enumerable.</typeparam>
		/// <param name="items">The sequence to enumerate.</param>
		public static void Enumerate<T>( this IEnumerable<T> items ) {
			// This reads every element and throws each one away. It is useful when the sequence
			// has side effects.
			using( var enumerator = items.GetEnumerator() ) {
				while( enumerator.MoveNext() ) { }
			}
		}


		// Dictionary<TKey, TValue> extensions /////////////////////////////////////////////////

		/// <summary>
		/// Gets the value of the key, adding a newly created value when the key does not exist.
		/// </summary>
		/// <typeparam name="TKey">The dictionary's key type.</typeparam>
		/// <typeparam name="TValue">The dictionary's value type.</typeparam>
		/// <param name="dictionary">The dictionary to examine.</param>
		/// <param name="key">The key to look up.</param>
		/// <param name="createFunction">A function that creates the value when the key does not exist.</param>
		/// <returns>The existing or newly added value.</returns>
		public static TValue GetValueOrAdd<TKey, TValue>(
			this Dictionary<TKey, TValue> dictionary,
			TKey key,
			Func<TValue> createFunction
		) {

			TValue value;
			// The create function runs only when the key is absent, so an expensive construction
			// is skipped for keys that already exist.
			if( !dictionary.TryGetValue( key, out value ) ) {
				value = createFunction();
				dictionary.Add( key, value );
			}

			return value;
		}

		/// <summary>
		/// Gets the value of the key, replacing it with a newly created value when it is missing
		/// or does not conform to the predicate.
		/// </summary>
		/// <typeparam name="TKey">The dictionary's key type.</typeparam>
		/// <typeparam name="TValue">The dictionary's value type.</typeparam>
		/// <param name="dictionary">The dictionary to examine.</param>
		/// <param name="key">The key to look up.</param>
		/// <param name="predicate">A predicate that must test true to return the existing value.</param>
		/// <param name="createFunction">A function that creates the replacement value.</param>
		/// <returns>The existing or newly created value.</returns>
		public static TValue GetValueOrReplace<TKey, TValue>(
			this Dictionary<TKey, TValue> dictionary,
			TKey key,
			Predicate<TValue> predicate,
			Func<TValue> createFunction
		) {

			// This passes TValue as the required type. A stored value is then replaced only when
			// it is missing, null, or fails the predicate.
			return GetValueOrReplace<TKey, TValue, TValue>(
				dictionary,
				key,
				predicate,
				createFunction
			);
		}

		/// <summary>
		/// Gets the value of the key, replacing it with a newly created value when it is missing
		/// or not of the specified type.
		/// </summary>
		/// <typeparam name="TKey">The dictionary's key type.</typeparam>
		/// <typeparam name="TValue">The dictionary's value type.</typeparam>
		/// <typeparam name="TValueType">The type the value must be of.</typeparam>
		/// <param name="dictionary">The dictionary to examine.</param>
		/// <param name="key">The key to look up.</param>
		/// <param name="createFunction">A function that creates the replacement value.</param>
		/// <returns>The existing or newly created value.</returns>
		public static TValueType GetValueOrReplace<TKey, TValue, TValueType>(
			this Dictionary<TKey, TValue> dictionary,
			TKey key,
			Func<TValueType> createFunction
		)
			where TValueType : TValue {

			// The predicate always passes, so only a missing key or a value of another type leads
			// to replacement.
			return GetValueOrReplace<TKey, TValue, TValueType>(
				dictionary,
				key,
				item => true,
				createFunction
			);
		}

		/// <summary>
		/// Gets a value from the dictionary at the specified key where the value
		/// must be of the generic type specified.
		/// </summary>
		/// <typeparam name="TKey">Key type</typeparam>
		/// <typeparam name="TValue">Value type</typeparam>
		/// <typeparam name="TValueType">The by-value type that must match</typeparam>
		/// <param name="dictionary">The dictionary to examine</param>
		/// <param name="key">The key item to look up</param>
		/// <param name="predicate">A predicate that must test true to return the value</param>
		/// <param name="createFunction">A constructor function to use to replace the value
		/// if none exists, or it does not conform to the predicate</param>
		/// <returns>The value of type TValueType</returns>
		public static TValueType GetValueOrReplace<TKey, TValue, TValueType>(
			this Dictionary<TKey, TValue> dictionary,
			TKey key,
			Predicate<TValueType> predicate,
			Func<TValueType> createFunction
		)
			where TValueType : TValue {

			// The create function runs in three cases: the key is missing, the stored value is not
			// a TValueType, or the stored value fails the predicate. The returned value is always
			// the one left in the dictionary.
			TValueType value;
			TValue possibleValue;
			if( dictionary.TryGetValue( key, out possibleValue ) ) {
				// A stored null fails the type test, because "is" is false for null, so it is
				// replaced with a newly created value.
				if( possibleValue is TValueType ) {
					value = (TValueType)possibleValue;
					var match = predicate( value );
					if( !match ) {
						value = createFunction();
						// The indexer overwrites the entry. Add would throw here, because the key
						// already exists.
						dictionary[key] = value;
					}
				}
				else {
					value = createFunction();
					dictionary[key] = value;
				}
			}
			else {
				value = createFunction();
				// Add is used because the key is known to be absent.
				dictionary.Add( key, value );
			}

			return value;
		}


		/// <summary>
		/// Will add the value if the key does not exist in the dictionary already.
		/// </summary>
		/// <typeparam name="TKey">The dictionary's key type.</typeparam>
		/// <typeparam name="TValue">The dictionary's value type.</typeparam>
		/// <param name="dictionary">The dictionary to add the value to if the key does not exist.</param>
		/// <param name="key">The key to add.</param>
		/// <param name="value">The value to add.</param>
		/// <returns><c>true</c> if the key and value was added, false otherwise.</returns>
		public static bool AddIfKeyDoesNotExist<TKey, TValue>(
			this Dictionary<TKey, TValue> dictionary,
			TKey key,
			TValue value
		) {
			// The value is already evaluated, so the closure only defers handing it over.
			return AddIfKeyDoesNotExist( dictionary, key, () => value );
		}

		/// <summary>
		/// Will add the value if the key does not exist in the dictionary already.
		/// </summary>
		/// <typeparam name="TKey">The dictionary's key type.</typeparam>
		/// <typeparam name="TValue">The dictionary's value type.</typeparam>
		/// <param name="dictionary">The dictionary to add the value to if the key does not exist.</param>
		/// <param name="key">The key to add.</param>
		/// <param name="valueFetcher">A function to get fetch the value to add, passed as a function call to prevent evaluation if the key already exists.</param>
		/// <returns><c>true</c> if the key and value was added, false otherwise.</returns>
		public static bool AddIfKeyDoesNotExist<TKey, TValue>(
			this Dictionary<TKey, TValue> dictionary,
			TKey key,
			Func<TValue> valueFetcher
		) {
			// The value fetcher is invoked only after the key is found to be absent, so its cost
			// is paid only when something is added.
			if( !dictionary.ContainsKey( key ) ) {
				dictionary.Add( key, valueFetcher() );
				return true;
			}

			return false;
		}


		/// <summary>
		/// Removes the provided keys from the dictionary.
		/// </summary>
		/// <typeparam name="TKey">The dictionary's key type.</typeparam>
		/// <typeparam name="TValue">The dictionary's value type.</typeparam>
		/// <param name="dictionary">The dictionary to remove the keys from.</param>
		/// <param name="keys">The keys to remove.</param>
		public static void RemoveRange<TKey, TValue>(
			this Dictionary<TKey, TValue> dictionary,
			IEnumerable<TKey> keys
		) {

			foreach( var key in keys ) {
				// Remove ignores keys that are absent, so missing keys do not throw.
				dictionary.Remove( key );
			}
		}


		// IDbCommand Extensions /////////////////////////////////////////////////////////

		/// <summary>
		/// Creates an input parameter and adds it to the command.
		/// </summary>
		/// <param name="dbCmd">The command to add the parameter to.</param>
		/// <param name="parameterName">The name of the parameter.</param>
		/// <param name="value">The value of the parameter; <c>null</c> is stored as <see cref="DBNull"/>.</param>
		/// <param name="dbType">The database type of the parameter.</param>
		/// <returns>The added parameter.</returns>
		public static IDataParameter CreateParameter(
			this IDbCommand dbCmd,
			string parameterName,
			object value,
			DbType dbType
		) {
			return dbCmd.CreateParameter( parameterName, value, dbType, ParameterDirection.Input );
		}

		/// <summary>
		/// Creates a parameter and adds it to the command.
		/// </summary>
		/// <param name="dbCmd">The command to add the parameter to.</param>
		/// <param name="parameterName">The name of the parameter.</param>
		/// <param name="value">The value of the parameter; <c>null</c> is stored as <see cref="DBNull"/>.</param>
		/// <param name="dbType">The database type of the parameter.</param>
		/// <param name="direction">The direction of the parameter.</param>
		/// <returns>The added parameter.</returns>
		public static IDataParameter CreateParameter(
			this IDbCommand dbCmd,
			string parameterName,
			object value,
			DbType dbType,
			ParameterDirection direction
		) {

			var parameter = dbCmd.CreateParameter();

			parameter.ParameterName = parameterName;
			// Null becomes DBNull, because ADO.NET providers expect DBNull, not null, to send a
			// database NULL.
			parameter.Value = value != null ? value : DBNull.Value;
			parameter.DbType = dbType;
			parameter.Direction = direction;

			// The parameter is added to the command before it is returned, so the caller must not
			// add it again.
			dbCmd.Parameters.Add( parameter );

			return parameter;
		}


		// IEnumerable<Predicate<T>> extensions ///////////////////////////////////////

		/// <summary>
		/// Combines the predicates with the provided logical operation.
		/// </summary>
		/// <typeparam name="T">The type of object the predicates operate against.</typeparam>
		/// <param name="predicates">The predicates to combine.</param>
		/// <param name="operator">How to combine the predicates.</param>
		/// <param name="trueIfEmpty">Sets whether or not the resulting predicate should return true if 0 predicates are provided.</param>
		/// <returns>A predicate that is the provided predicates combined with the logical operation.</returns>
		/// <exception cref="ArgumentException">Thrown when the logic operator is not supported.</exception>
		public static Predicate<T> Combine<T>(
			this IEnumerable<Predicate<T>> predicates,
			LogicOperator @operator,
			bool trueIfEmpty = false
		) {

			// The predicates are copied into an array once, here. Changes made to the source
			// sequence after this call do not affect the combined predicate, and the source is
			// enumerated only once.
			var predicatesArray = predicates.ToArray();

			// The empty check comes before the operator switch, so an unsupported operator is not
			// rejected when there are no predicates.
			if( predicatesArray.Length == 0 ) {
				return item => trueIfEmpty;
			}

			switch( @operator ) {
				case LogicOperator.And:
					// This is a short-circuit AND. Predicates run in array order and stop at the
					// first false, so later predicates may never see the item.
					return item => {
						for( var i = 0; i < predicatesArray.Length; i++ ) {
							var predicate = predicatesArray[i];
							var result = predicate( item );

							if( !result ) {
								return false;
							}
						}

						return true;
					};
				case LogicOperator.Or:
					// This is a short-circuit OR. Predicates run in array order and stop at the
					// first true.
					return item => {
						for( var i = 0; i < predicatesArray.Length; i++ ) {
							var predicate = predicatesArray[i];
							var result = predicate( item );

							if( result ) {
								return true;
							}
						}

						return false;
					};
				default:
					throw new ArgumentException( "Unsupported logic operator", "operator" );
			}
		}


		// IEnumerable<Func<T, bool>> extensions ///////////////////////////////////////

		/// <summary>
		/// Combines the predicates with the provided logical operation.
		/// </summary>
		/// <typeparam name="T">The type of object the predicates operate against.</typeparam>
		/// <param name="predicates">The predicates to combine.</param>
		/// <param name="operator">How to combine the predicates.</param>
		/// <param name="trueIfEmpty">Sets whether or not the resulting predicate should return true if 0 predicates are provided.</param>
		/// <returns>A predicate that is the provided predicates combined with the logical operation.</returns>
		/// <exception cref="ArgumentException">Thrown when the logic operator is not supported.</exception>
		public static Func<T, bool> Combine<T>(
			this IEnumerable<Func<T, bool>> predicates,
			LogicOperator @operator,
			bool trueIfEmpty = false
		) {

			// The predicates are copied into an array once, here. Changes made to the source
			// sequence after this call do not affect the combined predicate.
			var predicatesArray = predicates.ToArray();

			// The empty check comes before the operator switch, so an unsupported operator is not
			// rejected when there are no predicates.
			if( predicatesArray.Length == 0 ) {
				return item => trueIfEmpty;
			}

			switch( @operator ) {
				case LogicOperator.And:
					// This is a short-circuit AND. Predicates run in order and stop at the first
					// false.
					return item => {
						for( var i = 0; i < predicatesArray.Length; i++ ) {
							var predicate = predicatesArray[i];
							var result = predicate( item );

							if( !result ) {
								return false;
							}
						}

						return true;
					};
				case LogicOperator.Or:
					// This is a short-circuit OR. Predicates run in order and stop at the first
					// true.
					return item => {
						for( var i = 0; i < predicatesArray.Length; i++ ) {
							var predicate = predicatesArray[i];
							var result = predicate( item );

							if( result ) {
								return true;
							}
						}

						return false;
					};
				default:
					throw new ArgumentException( "Unsupported logic operator", "operator" );
			}
		}




		// Stream Extensions /////////////////////////////////////////////////////////

		/// <summary>
		/// Reads the stream to its end.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <returns>The bytes read from the stream.</returns>
		public static byte[] ReadAllBytes( this Stream stream ) {

			// The list grows as chunks arrive and is copied into an exact-size array at the end,
			// so the total length need not be known in advance.
			var bytes = new List<byte>();
			// This is a reused 64 KiB read buffer. Each chunk is appended to the list by value, so
			// reusing the buffer does not alter bytes that were already collected.
			var buffer = new byte[65536];

			while( true ) {
				// A read may return fewer bytes than the buffer holds. Only a return of zero or
				// less ends the loop.
				var read = stream.Read( buffer, 0, buffer.Length );
				if( read <= 0 ) {
					break;
				}

				// Only the first read bytes are copied, because the rest of the buffer still holds
				// data from earlier reads.
				bytes.AddRange( buffer.Take(read) );
			}

			return bytes.ToArray();
		}

		/// <summary>
		/// Reads the stream until its end or until the provided number of bytes has been read.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <param name="maxLength">The maximum number of bytes to return.</param>
		/// <returns>The bytes read from the stream.</returns>
		public static byte[] ReadAllBytes( this Stream stream, int maxLength ) {

			var bytes = new List<byte>();
			var buffer = new byte[65536];

			while( true ) {
				var read = stream.Read( buffer, 0, buffer.Length );
				if( read <= 0 ) {
					break;
				}

				// The whole chunk is appended first and trimmed afterwards, so the stream may have
				// been read past maxLength. Those extra bytes are dropped and not returned. For
				// example, with maxLength 100 and a 65536-byte read, 65436 bytes are removed.
				bytes.AddRange( buffer.Take(read) );
				// Stopping here prevents further reads once enough bytes have been collected.
				if( bytes.Count >= maxLength ) {
					bytes.RemoveRange( maxLength, bytes.Count - maxLength );
					break;
				}
			}

			return bytes.ToArray();
		}


		// NameValueCollection Extensions /////////////////////////////////////////

		/// <summary>
		/// Attempts to get the value of the key.
		/// </summary>
		/// <param name="collection">The collection to read from.</param>
		/// <param name="key">The key to look up.</param>
		/// <param name="value">The value of the key, or <c>null</c>.</param>
		/// <returns><c>true</c> if the key has a value; otherwise <c>false</c>.</returns>
		public static bool TryGet( this NameValueCollection collection, string key, out string value ) {
			// This returns null both for a missing key and for a key whose value is null.
			value = collection[key];
			return value != null;
		}

		/// <summary>
		/// Attempts to get and parse the value of the key.
		/// </summary>
		/// <typeparam name="T">The type of the parsed value.</typeparam>
		/// <param name="collection">The collection to read from.</param>
		/// <param name="key">The key to look up.</param>
		/// <param name="parser">A function that attempts to parse the value.</param>
		/// <param name="value">The parsed value, or the default value.</param>
		/// <returns><c>true</c> if the key has a value that was parsed; otherwise <c>false</c>.</returns>
		public static bool TryGet<T>(
			this NameValueCollection collection,
			string key,
			TryGetFunc<string, T> parser,
			out T value
		) {

			var stringValue = collection[key];
			if( stringValue != null ) {
				// A parser that fails may have set value. It is reset to default below, so callers
				// always get default(T) on failure.
				if( parser( stringValue, out value ) ) {
					return true;
				}
			}

			value = default(T);
			return false;
		}


		// IDisposable extensions /////////////////////////////////////////////////

		/// <summary>
		/// Attempts to safely dispose the object.
		/// </summary>
		/// <param name="disposable">The object to dispose.</param>
		/// <returns><c>true</c> if the object was disposed; otherwise <c>false</c>.</returns>
		/// <remarks>
		/// If an exception occurs, it is intentionally eaten and logged.
		/// </remarks>
		public static bool SafeDispose( this IDisposable disposable ) {
			return DisposeUtility.SafeDispose( disposable );
		}

		/// <summary>
		/// Attempts to safely dispose the object.
		/// </summary>
		/// <param name="disposable">The object to dispose.</param>
		/// <param name="doNotLog">Do not log the exception.</param>
		/// <returns><c>true</c> if the object was disposed; otherwise <c>false</c>.</returns>
		/// <remarks>
		/// If an exception occurs, it is intentionally eaten.
		/// </remarks>
		public static bool SafeDispose(
			this IDisposable disposable,
			bool doNotLog
		) {
			return DisposeUtility.SafeDispose( disposable, doNotLog );
		}

		/// <summary>
		/// Attempts to safely dispose the object.
		/// </summary>
		/// <param name="disposable">The object to dispose.</param>
		/// <param name="exception">The exception that occurred while disposing the object.</param>
		/// <returns><c>true</c> if the object was disposed; otherwise <c>false</c>.</returns>
		/// <remarks>
		/// The exception, if any, is returned to the caller and is not logged by this method.
		/// </remarks>
		public static bool SafeDispose(
			this IDisposable disposable,
			out Exception exception
		) {
			return DisposeUtility.SafeDispose( disposable, out exception );
		}

		/// <summary>
		/// Attempts to safely dispose the object.
		/// </summary>
		/// <param name="disposable">The object to dispose.</param>
		/// <param name="exception">The exception that occurred while disposing the object.</param>
		/// <param name="doNotLog">Do not log the returned exception.</param>
		/// <returns><c>true</c> if the object was disposed; otherwise <c>false</c>.</returns>
		/// <remarks>
		/// The exception, if any, is returned to the caller and is not logged by this method.
		/// </remarks>
		public static bool SafeDispose(
			this IDisposable disposable,
			out Exception exception,
			bool doNotLog
		) {
			return DisposeUtility.SafeDispose( disposable, out exception, doNotLog );
		}


		// Guid extensions /////////////////////////////////////////////////////////////

		/// <summary>
		/// Copies the bytes of the value into the provided array.
		/// </summary>
		/// <param name="value">The value to get the bytes of.</param>
		/// <param name="bytes">The array to copy the bytes into.</param>
		/// <param name="byteIndex">The index in the array at which copying begins.</param>
		public static void GetBytes( this Guid value, byte[] bytes, int byteIndex ) {

			var guidBytes = value.ToByteArray();
			// This copies 16 bytes in ToByteArray order. The array must have 16 slots free
			// starting at byteIndex.
			Array.Copy( guidBytes, 0, bytes, byteIndex, guidBytes.Length );
		}



		// Int32 extensions  /////////////////////////////////////////////////////////////

		/// <summary>
		/// Copies the bytes of the value into the provided array.
		/// </summary>
		/// <param name="value">The value to get the bytes of.</param>
		/// <param name="bytes">The array to copy the bytes into.</param>
		/// <param name="byteIndex">The index in the array at which copying begins.</param>
		public static void GetBytes( this int value, byte[] bytes, int byteIndex ) {

			var intBytes = BitConverter.GetBytes( value );
			// This copies 4 bytes in the machine's byte order, as BitConverter gives them.
			Array.Copy( intBytes, 0, bytes, byteIndex, intBytes.Length );
		}


		// Int64 extensions  /////////////////////////////////////////////////////////////

		/// <summary>
		/// Copies the bytes of the value into the provided array.
		/// </summary>
		/// <param name="value">The value to get the bytes of.</param>
		/// <param name="bytes">The array to copy the bytes into.</param>
		/// <param name="byteIndex">The index in the array at which copying begins.</param>
		public static void GetBytes( this long value, byte[] bytes, int byteIndex ) {

			var longBytes = BitConverter.GetBytes( value );
			// This copies 8 bytes in the machine's byte order, as BitConverter gives them.
			Array.Copy( longBytes, 0, bytes, byteIndex, longBytes.Length );
		}
	}
}
