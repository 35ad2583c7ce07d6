using System;

namespace DORRINIA.LP.LayeredArch {
	/// <summary>
	/// Extension methods for fields
	/// </summary>
	public static class FieldExtensions {
		/// <summary>
		/// Returns an adapted read-only field.
		/// </summary>
		public static IReadOnlyField<TOutput> Adapt<TInput, TOutput>(
			this IReadOnlyField<TInput> field,
			Converter<TInput, TOutput> adapter
		) {
			// The field and adapter are handed to ReadOnlyFieldAdapter, unlike Convert, which
			// reads the values immediately.
			return new ReadOnlyFieldAdapter<TInput, TOutput>( field, adapter );
		}


		/// <summary>
		/// Returns a read-only field converted from one type to another.
		/// </summary>
		public static IReadOnlyField<TOutput> Convert<TInput, TOutput>(
			this IReadOnlyField<TInput> field,
			Converter<TInput, TOutput> converter
		) {
			// This is a one-time snapshot taken now. The converter runs twice, once for each
			// value, and later changes to the source field are not reflected.
			return new ReadOnlyField<TOutput>(
				initialValue: converter( field.InitialValue ),
				value: converter( field.Value ),
				modified: field.Modified
			);
		}

	}
}
