/*
 * Presents a non-generic sequence as a typed one by running each element through a converter
 * delegate. Each GetEnumerator call wraps a new source enumerator, so the sequence can be
 * enumerated more than once. Conversion is lazy: an element is converted only when its Current is
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.Core.Collections {
	public sealed class EnumerableConverter<TDestination> : IEnumerable<TDestination> {

		private IEnumerable m_source;
		private Converter<object, TDestination> m_converter;

		public EnumerableConverter( IEnumerable source, Converter<object, TDestination> converter ) {
			m_source = source;
			m_converter = converter;
		}

		public IEnumerator<TDestination> GetEnumerator() {
			return new Enumerator( m_source.GetEnumerator(), m_converter );
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		private sealed class Enumerator : IEnumerator<TDestination> {

			private IEnumerator m_enumerator;
			private Converter<object, TDestination> m_converter;

			private TDestination m_current;
			/// <summary>
			/// Starts true so that the first Current read after a MoveNext or Reset runs the
			/// converter. Both of those calls set it back to true.
			/// </summary>
			private bool m_isDirty = true;

			internal Enumerator( IEnumerator enumerator, Converter<object, TDestination> converter ) {
				m_enumerator = enumerator;
				m_converter = converter;
			}

			public void Reset() {
				m_isDirty = true;
				m_enumerator.Reset();
			}

			public TDestination Current {
				get {
					// Reading Current twice on the same element calls the converter once and
					// returns the stored result. Skipping Current for an element means that
					// element is never converted.
					if( m_isDirty ) {
						m_current = m_converter( m_enumerator.Current );
						m_isDirty = false;
					}
					return m_current;
				}
			}

			public void Dispose() {
				if( m_enumerator is IDisposable ) {
					((IDisposable)m_enumerator).Dispose();
				}
			}

			object IEnumerator.Current {
				get { return Current; }
			}

			public bool MoveNext() {
				m_isDirty = true;

				bool hasValue = m_enumerator.MoveNext();

				// The source enumerator is disposed as soon as it reports the end, so a loop that
				// runs to completion releases it even if the caller never disposes this
				// enumerator. A later Dispose call disposes it again.
				if( !hasValue && m_enumerator is IDisposable ) {
					((IDisposable)m_enumerator).Dispose();
				}

				return hasValue;
			}
		}
	}
}
