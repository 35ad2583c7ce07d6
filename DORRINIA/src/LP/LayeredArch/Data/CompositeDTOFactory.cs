/*
 * Combines several per-type record converters into one converter that builds a composite object
 * from each IDataRecord row. Each base class holds one IConverterFactory per component type plus a
 * constructor delegate. Create asks every component factory for its converter against the same
 * context record, then returns a delegate that, for each row, runs every component converter in
 * order and passes the results to the constructor delegate. The derived CompositeDTOFactory
 * classes fix that delegate to build a CompositeDTO, while the base classes accept any combining
 * function. The variants for two to six components differ only in arity.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data {
	// Here are the CompositeDTOFactory classes for 2 to 6 DTOs.

	#region Two DTOs

	public class CompositeDTOFactoryBase< T1, T2, TCompositeDTO >
		: IConverterFactory< IDataRecord, TCompositeDTO >
	{

		/// <summary>
		/// Each component factory turns the context record into a converter for one part of the
		/// composite; these fields are set only in the constructor and never replaced.
		/// </summary>
		private IConverterFactory< IDataRecord, T1 > m_firstConverterFactory;
		private IConverterFactory< IDataRecord, T2 > m_secondConverterFactory;

		/// <summary>
		/// Combines the converted parts, in parameter order, into the result; the derived
		/// CompositeDTOFactory supplies one that builds a CompositeDTO, but any function of the
		/// parts works.
		/// </summary>
		private Func< T1, T2, TCompositeDTO > m_constructor;

		public CompositeDTOFactoryBase(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			Func< T1, T2, TCompositeDTO > constructor
		) {
			// Arguments are checked in declaration order, so when several are null the exception
			// names the first; failing here keeps Create from reaching a null factory later.
			if( firstConverterFactory == null ) {
				throw new ArgumentNullException( "firstConverterFactory" );
			}
			if( secondConverterFactory == null ) {
				throw new ArgumentNullException( "secondConverterFactory" );
			}
			if( constructor == null ) {
				throw new ArgumentNullException( "constructor" );
			}
			m_firstConverterFactory = firstConverterFactory;
			m_secondConverterFactory = secondConverterFactory;
			m_constructor = constructor;
		}

		/// <summary>
		/// Converters are obtained once per call, all from the same context record, and then reused
		/// for every row the returned delegate is given, so one Create call can serve many rows.
		/// </summary>
		public Converter< IDataRecord, TCompositeDTO > Create( IDataRecord context ) {
			// If either factory throws, Create fails before any delegate is returned.
			Converter< IDataRecord, T1 > firstConverter = m_firstConverterFactory.Create( context );
			Converter< IDataRecord, T2 > secondConverter = m_secondConverterFactory.Create( context );

			// The delegate captures both converters and m_constructor. For each row it runs the
			// first converter and then the second, since C# evaluates arguments left to right, and
			// hands both results to the constructor delegate; if the converters yield 7 and "x"
			// for a row, the constructor receives (7, "x").
			return delegate( IDataRecord dr ) {
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Fixes the result type to CompositeDTO&lt;T1, T2&gt;, so callers supply only the component
	/// factories.
	/// </summary>
	public class CompositeDTOFactory< T1, T2 >
		: CompositeDTOFactoryBase< T1, T2, CompositeDTO< T1, T2 > >
	{

		/// <summary>
		/// The lambda passed to the base just forwards both converted values to the
		/// CompositeDTO&lt;T1, T2&gt; constructor in the same order.
		/// </summary>
		public CompositeDTOFactory(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory
		) : base( firstConverterFactory, secondConverterFactory,
			( T1 dto1, T2 dto2 ) => { return new CompositeDTO< T1, T2 >( dto1, dto2 ); } ) {
		}
	}

	#endregion

	#region Three DTOs

	/// <summary>
	/// Same pattern as the two-component base with a third component factory; every part is
	/// converted from the same row and passed to the constructor delegate in order.
	/// </summary>
	public class CompositeDTOFactoryBase< T1, T2, T3, TCompositeDTO >
		: IConverterFactory< IDataRecord, TCompositeDTO >
	{
		private IConverterFactory< IDataRecord, T1 > m_firstConverterFactory;
		private IConverterFactory< IDataRecord, T2 > m_secondConverterFactory;
		private IConverterFactory< IDataRecord, T3 > m_thirdConverterFactory;

		private Func< T1, T2, T3, TCompositeDTO > m_constructor;

		public CompositeDTOFactoryBase(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory,
			Func< T1, T2, T3, TCompositeDTO > constructor
		) {
			// Checks run from the first factory to the third, then the constructor, so the first
			// null argument in that order is the one reported.
			if( firstConverterFactory == null ) {
				throw new ArgumentNullException( "firstConverterFactory" );
			}
			if( secondConverterFactory == null ) {
				throw new ArgumentNullException( "secondConverterFactory" );
			}
			if( thirdConverterFactory == null ) {
				throw new ArgumentNullException( "thirdConverterFactory" );
			}
			if( constructor == null ) {
				throw new ArgumentNullException( "constructor" );
			}
			m_firstConverterFactory = firstConverterFactory;
			m_secondConverterFactory = secondConverterFactory;
			m_thirdConverterFactory = thirdConverterFactory;
			m_constructor = constructor;
		}

		/// <summary>
		/// All three converters are created against the one context before the delegate is built,
		/// so a factory failure surfaces here rather than on the first row.
		/// </summary>
		public Converter< IDataRecord, TCompositeDTO > Create( IDataRecord context ) {
			Converter< IDataRecord, T1 > firstConverter = m_firstConverterFactory.Create( context );
			Converter< IDataRecord, T2 > secondConverter = m_secondConverterFactory.Create( context );
			Converter< IDataRecord, T3 > thirdConverter = m_thirdConverterFactory.Create( context );

			// Per row, the three converters run left to right and their results feed the
			// constructor delegate.
			return delegate( IDataRecord dr ) {
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Binds the constructor delegate to new CompositeDTO&lt;T1, T2, T3&gt;, with the parts in the
	/// same order as the factories.
	/// </summary>
	public class CompositeDTOFactory< T1, T2, T3 >
		: CompositeDTOFactoryBase< T1, T2, T3, CompositeDTO< T1, T2, T3 > >
	{

		public CompositeDTOFactory(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory
		) : base( firstConverterFactory, secondConverterFactory, thirdConverterFactory,
			( T1 dto1, T2 dto2, T3 dto3 ) => { return new CompositeDTO< T1, T2, T3 >( dto1, dto2, dto3 ); } ) {
		}
	}
	#endregion

	#region Four DTOs

	/// <summary>
	/// Four-component form of the same pattern; the field and parameter named forth hold the
	/// factory for T4.
	/// </summary>
	public class CompositeDTOFactoryBase< T1, T2, T3, T4, TCompositeDTO >
		: IConverterFactory< IDataRecord, TCompositeDTO >
	{
		private IConverterFactory< IDataRecord, T1 > m_firstConverterFactory;
		private IConverterFactory< IDataRecord, T2 > m_secondConverterFactory;
		private IConverterFactory< IDataRecord, T3 > m_thirdConverterFactory;
		private IConverterFactory< IDataRecord, T4 > m_forthConverterFactory;

		private Func< T1, T2, T3, T4, TCompositeDTO > m_constructor;

		public CompositeDTOFactoryBase(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory,
			IConverterFactory< IDataRecord, T4 > forthConverterFactory,
			Func< T1, T2, T3, T4, TCompositeDTO > constructor
		) {
			// As in the other arities, every argument is null-checked before any field is
			// assigned, so no field is set unless all arguments are present.
			if( firstConverterFactory == null ) {
				throw new ArgumentNullException( "firstConverterFactory" );
			}
			if( secondConverterFactory == null ) {
				throw new ArgumentNullException( "secondConverterFactory" );
			}
			if( thirdConverterFactory == null ) {
				throw new ArgumentNullException( "thirdConverterFactory" );
			}
			if( forthConverterFactory == null ) {
				throw new ArgumentNullException( "forthConverterFactory" );
			}
			if( constructor == null ) {
				throw new ArgumentNullException( "constructor" );
			}
			m_firstConverterFactory = firstConverterFactory;
			m_secondConverterFactory = secondConverterFactory;
			m_thirdConverterFactory = thirdConverterFactory;
			m_forthConverterFactory = forthConverterFactory;
			m_constructor = constructor;
		}

		/// <summary>
		/// Converters are built in component order from the same context; the returned delegate
		/// then calls each once per row, T1 through T4, before constructing the result.
		/// </summary>
		public Converter< IDataRecord, TCompositeDTO > Create( IDataRecord context ) {
			Converter< IDataRecord, T1 > firstConverter = m_firstConverterFactory.Create( context );
			Converter< IDataRecord, T2 > secondConverter = m_secondConverterFactory.Create( context );
			Converter< IDataRecord, T3 > thirdConverter = m_thirdConverterFactory.Create( context );
			Converter< IDataRecord, T4 > forthConverter = m_forthConverterFactory.Create( context );

			return delegate( IDataRecord dr ) {
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ),
					forthConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Supplies a constructor delegate that builds CompositeDTO&lt;T1, T2, T3, T4&gt; from the four
	/// converted parts.
	/// </summary>
	public class CompositeDTOFactory< T1, T2, T3, T4 >
		: CompositeDTOFactoryBase< T1, T2, T3, T4, CompositeDTO< T1, T2, T3, T4 > >
	{

		public CompositeDTOFactory(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory,
			IConverterFactory< IDataRecord, T4 > forthConverterFactory
		) : base( firstConverterFactory, secondConverterFactory, thirdConverterFactory,
			forthConverterFactory,
		( T1 dto1, T2 dto2, T3 dto3, T4 dto4 ) => {
				return new CompositeDTO< T1, T2, T3, T4 >( dto1, dto2, dto3, dto4 );
			} ) {
		}
	}
	#endregion

	#region Five DTOs

	/// <summary>
	/// Five-component form; apart from the fifth factory and its converter, it matches the smaller
	/// arities line for line.
	/// </summary>
	public class CompositeDTOFactoryBase< T1, T2, T3, T4, T5, TCompositeDTO >
		: IConverterFactory< IDataRecord, TCompositeDTO >
	{
		private IConverterFactory< IDataRecord, T1 > m_firstConverterFactory;
		private IConverterFactory< IDataRecord, T2 > m_secondConverterFactory;
		private IConverterFactory< IDataRecord, T3 > m_thirdConverterFactory;
		private IConverterFactory< IDataRecord, T4 > m_forthConverterFactory;
		private IConverterFactory< IDataRecord, T5 > m_fifthConverterFactory;

		private Func< T1, T2, T3, T4, T5, TCompositeDTO > m_constructor;

		public CompositeDTOFactoryBase(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory,
			IConverterFactory< IDataRecord, T4 > forthConverterFactory,
			IConverterFactory< IDataRecord, T5 > fifthConverterFactory,
			Func< T1, T2, T3, T4, T5, TCompositeDTO > constructor
		) {
			if( firstConverterFactory == null ) {
				throw new ArgumentNullException( "firstConverterFactory" );
			}
			if( secondConverterFactory == null ) {
				throw new ArgumentNullException( "secondConverterFactory" );
			}
			if( thirdConverterFactory == null ) {
				throw new ArgumentNullException( "thirdConverterFactory" );
			}
			if( forthConverterFactory == null ) {
				throw new ArgumentNullException( "forthConverterFactory" );
			}
			if( fifthConverterFactory == null ) {
				throw new ArgumentNullException( "fifthConverterFactory" );
			}
			if( constructor == null ) {
				throw new ArgumentNullException( "constructor" );
			}
			m_firstConverterFactory = firstConverterFactory;
			m_secondConverterFactory = secondConverterFactory;
			m_thirdConverterFactory = thirdConverterFactory;
			m_forthConverterFactory = forthConverterFactory;
			m_fifthConverterFactory = fifthConverterFactory;
			m_constructor = constructor;
		}

		/// <summary>
		/// Each of the five factories is asked for its converter once; the captured converters then
		/// serve every row passed to the returned delegate.
		/// </summary>
		public Converter< IDataRecord, TCompositeDTO > Create( IDataRecord context ) {
			Converter< IDataRecord, T1 > firstConverter = m_firstConverterFactory.Create( context );
			Converter< IDataRecord, T2 > secondConverter = m_secondConverterFactory.Create( context );
			Converter< IDataRecord, T3 > thirdConverter = m_thirdConverterFactory.Create( context );
			Converter< IDataRecord, T4 > forthConverter = m_forthConverterFactory.Create( context );
			Converter< IDataRecord, T5 > fifthConverter = m_fifthConverterFactory.Create( context );

			// Arguments are evaluated left to right, so the converters run first through fifth for
			// each row; a converter that throws stops the row before any later converter or the
			// constructor runs.
			return delegate( IDataRecord dr ) {
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ),
					forthConverter( dr ),
					fifthConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Fixes the result to CompositeDTO&lt;T1, T2, T3, T4, T5&gt;.
	/// </summary>
	public class CompositeDTOFactory< T1, T2, T3, T4, T5 >
		: CompositeDTOFactoryBase< T1, T2, T3, T4, T5, CompositeDTO< T1, T2, T3, T4, T5 > >
	{

		public CompositeDTOFactory(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory,
			IConverterFactory< IDataRecord, T4 > forthConverterFactory,
			IConverterFactory< IDataRecord, T5 > fifthConverterFactory
		) : base( firstConverterFactory, secondConverterFactory, thirdConverterFactory,
			forthConverterFactory,	fifthConverterFactory,
		( T1 dto1, T2 dto2, T3 dto3, T4 dto4, T5 dto5 ) => {
				return new CompositeDTO< T1, T2, T3, T4, T5 >( dto1, dto2, dto3, dto4, dto5 );
			} ) {
		}
	}
	#endregion

	#region Six DTOs

	/// <summary>
	/// Six-component form, the largest arity in this file; it follows the same
	/// construct-then-convert pattern.
	/// </summary>
	public class CompositeDTOFactoryBase< T1, T2, T3, T4, T5, T6, TCompositeDTO >
		: IConverterFactory< IDataRecord, TCompositeDTO >
	{
		private IConverterFactory< IDataRecord, T1 > m_firstConverterFactory;
		private IConverterFactory< IDataRecord, T2 > m_secondConverterFactory;
		private IConverterFactory< IDataRecord, T3 > m_thirdConverterFactory;
		private IConverterFactory< IDataRecord, T4 > m_forthConverterFactory;
		private IConverterFactory< IDataRecord, T5 > m_fifthConverterFactory;
		private IConverterFactory< IDataRecord, T6 > m_sixthConverterFactory;

		private Func< T1, T2, T3, T4, T5, T6, TCompositeDTO > m_constructor;

		public CompositeDTOFactoryBase(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory,
			IConverterFactory< IDataRecord, T4 > forthConverterFactory,
			IConverterFactory< IDataRecord, T5 > fifthConverterFactory,
			IConverterFactory< IDataRecord, T6 > sixthConverterFactory,
			Func< T1, T2, T3, T4, T5, T6, TCompositeDTO > constructor
		) {
			// The six factories and the constructor are checked in order before any field is set.
			if( firstConverterFactory == null ) {
				throw new ArgumentNullException( "firstConverterFactory" );
			}
			if( secondConverterFactory == null ) {
				throw new ArgumentNullException( "secondConverterFactory" );
			}
			if( thirdConverterFactory == null ) {
				throw new ArgumentNullException( "thirdConverterFactory" );
			}
			if( forthConverterFactory == null ) {
				throw new ArgumentNullException( "forthConverterFactory" );
			}
			if( fifthConverterFactory == null ) {
				throw new ArgumentNullException( "fifthConverterFactory" );
			}
			if( sixthConverterFactory == null ) {
				throw new ArgumentNullException( "sixthConverterFactory" );
			}
			if( constructor == null ) {
				throw new ArgumentNullException( "constructor" );
			}
			m_firstConverterFactory = firstConverterFactory;
			m_secondConverterFactory = secondConverterFactory;
			m_thirdConverterFactory = thirdConverterFactory;
			m_forthConverterFactory = forthConverterFactory;
			m_fifthConverterFactory = fifthConverterFactory;
			m_sixthConverterFactory = sixthConverterFactory;
			m_constructor = constructor;
		}

		/// <summary>
		/// The context record is used only to create the six converters; rows handled later go to
		/// the returned delegate, not to this method.
		/// </summary>
		public Converter< IDataRecord, TCompositeDTO > Create( IDataRecord context ) {
			Converter< IDataRecord, T1 > firstConverter = m_firstConverterFactory.Create( context );
			Converter< IDataRecord, T2 > secondConverter = m_secondConverterFactory.Create( context );
			Converter< IDataRecord, T3 > thirdConverter = m_thirdConverterFactory.Create( context );
			Converter< IDataRecord, T4 > forthConverter = m_forthConverterFactory.Create( context );
			Converter< IDataRecord, T5 > fifthConverter = m_fifthConverterFactory.Create( context );
			Converter< IDataRecord, T6 > sixthConverter = m_sixthConverterFactory.Create( context );

			// For each row the six converters run in order and the constructor delegate combines
			// their results; the delegate uses only what Create captured.
			return delegate( IDataRecord dr ) {
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ),
					forthConverter( dr ),
					fifthConverter( dr ),
					sixthConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Fixes the result type to CompositeDTO&lt;T1, T2, T3, T4, T5, T6&gt; and passes a lambda that
	/// builds it from the six parts in order.
	/// </summary>
	public class CompositeDTOFactory< T1, T2, T3, T4, T5, T6 >
		: CompositeDTOFactoryBase< T1, T2, T3, T4, T5, T6, CompositeDTO< T1, T2, T3, T4, T5, T6 > >
	{

		public CompositeDTOFactory(
			IConverterFactory< IDataRecord, T1 > firstConverterFactory,
			IConverterFactory< IDataRecord, T2 > secondConverterFactory,
			IConverterFactory< IDataRecord, T3 > thirdConverterFactory,
			IConverterFactory< IDataRecord, T4 > forthConverterFactory,
			IConverterFactory< IDataRecord, T5 > fifthConverterFactory,
			IConverterFactory< IDataRecord, T6 > sixthConverterFactory
		) : base( firstConverterFactory, secondConverterFactory, thirdConverterFactory,
			forthConverterFactory,	fifthConverterFactory, sixthConverterFactory,
		( T1 dto1, T2 dto2, T3 dto3, T4 dto4, T5 dto5, T6 dto6 ) => {
				return new CompositeDTO< T1, T2, T3, T4, T5, T6 >( dto1, dto2, dto3, dto4, dto5, dto6 );
			} ) {
		}
	}
	#endregion

}
