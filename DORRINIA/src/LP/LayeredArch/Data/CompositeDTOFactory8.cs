/*
 * Builds one converter that maps each data record to a composite of eight separately converted
 * values. The base class keeps eight converter factories and a combining function. Create first
 * asks each factory for its converter against a context record, then returns a delegate that, per
 * record, runs the eight converters and feeds their outputs to the combining function. The derived
 * class uses a CompositeDTO constructor as that function.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// The separate TCompositeDTO parameter lets callers pass any eight-argument combining
	/// function, not only the CompositeDTO one.
	/// </summary>
	public class CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, T8, TCompositeDTO> : IConverterFactory<IDataRecord, TCompositeDTO>
	{
		/// <summary>
		/// Set once in the constructor; factory N produces argument N of m_constructor.
		/// </summary>
		private IConverterFactory<IDataRecord, T1> m_firstConverterFactory;
		private IConverterFactory<IDataRecord, T2> m_secondConverterFactory;
		private IConverterFactory<IDataRecord, T3> m_thirdConverterFactory;
		private IConverterFactory<IDataRecord, T4> m_forthConverterFactory;
		private IConverterFactory<IDataRecord, T5> m_fifthConverterFactory;
		private IConverterFactory<IDataRecord, T6> m_sixthConverterFactory;
		private IConverterFactory<IDataRecord, T7> m_seventhConverterFactory;
		private IConverterFactory<IDataRecord, T8> m_eighthConverterFactory;
		/// <summary>
		/// Combines the eight values from one record into the result.
		/// </summary>
		private Func<T1, T2, T3, T4, T5, T6, T7, T8, TCompositeDTO> m_constructor;

		public CompositeDTOFactoryBase( IConverterFactory<IDataRecord, T1> firstConverterFactory,
										IConverterFactory<IDataRecord, T2> secondConverterFactory,
										IConverterFactory<IDataRecord, T3> thirdConverterFactory,
										IConverterFactory<IDataRecord, T4> forthConverterFactory,
										IConverterFactory<IDataRecord, T5> fifthConverterFactory,
										IConverterFactory<IDataRecord, T6> sixthConverterFactory,
										IConverterFactory<IDataRecord, T7> seventhConverterFactory,
										IConverterFactory<IDataRecord, T8> eighthConverterFactory,
										Func<T1, T2, T3, T4, T5, T6, T7, T8, TCompositeDTO> constructor )
		{
			// Nulls are rejected before any field is written; the first null parameter in order is
			// the one reported.
			if( firstConverterFactory == null ) { throw new ArgumentNullException( "firstConverterFactory" ); }
			if( secondConverterFactory == null ) { throw new ArgumentNullException( "secondConverterFactory" ); }
			if( thirdConverterFactory == null ) { throw new ArgumentNullException( "thirdConverterFactory" ); }
			if( forthConverterFactory == null ) { throw new ArgumentNullException( "forthConverterFactory" ); }
			if( fifthConverterFactory == null ) { throw new ArgumentNullException( "fifthConverterFactory" ); }
			if( sixthConverterFactory == null ) { throw new ArgumentNullException( "sixthConverterFactory" ); }
			if( seventhConverterFactory == null ) { throw new ArgumentNullException( "seventhConverterFactory" ); }
			if( eighthConverterFactory == null ) { throw new ArgumentNullException( "eighthConverterFactory" ); }
			if( constructor == null ) { throw new ArgumentNullException( "constructor" ); }

			// The factories are only stored here and stay unused until Create.
			m_firstConverterFactory		= firstConverterFactory;
			m_secondConverterFactory	= secondConverterFactory;
			m_thirdConverterFactory		= thirdConverterFactory;
			m_forthConverterFactory		= forthConverterFactory;
			m_fifthConverterFactory		= fifthConverterFactory;
			m_sixthConverterFactory		= sixthConverterFactory;
			m_seventhConverterFactory	= seventhConverterFactory;
			m_eighthConverterFactory	= eighthConverterFactory;
			m_constructor				= constructor;
		}

		/// <summary>
		/// Splits setup from per-record work: the eight factories are called once here, and the
		/// returned delegate reuses their converters. For example, 4 records give 32 converter
		/// calls and 4 combining calls after 8 factory calls.
		/// </summary>
		public Converter<IDataRecord, TCompositeDTO> Create( IDataRecord context )
		{
			// Factories are called in order from first to eighth with the same context; if one
			// throws, the later ones are skipped and no delegate results.
			Converter<IDataRecord, T1> firstConverter	= m_firstConverterFactory.Create( context );
			Converter<IDataRecord, T2> secondConverter	= m_secondConverterFactory.Create( context );
			Converter<IDataRecord, T3> thirdConverter	= m_thirdConverterFactory.Create( context );
			Converter<IDataRecord, T4> forthConverter	= m_forthConverterFactory.Create( context );
			Converter<IDataRecord, T5> fifthConverter	= m_fifthConverterFactory.Create( context );
			Converter<IDataRecord, T6> sixthConverter	= m_sixthConverterFactory.Create( context );
			Converter<IDataRecord, T7> seventhConverter	= m_seventhConverterFactory.Create( context );
			Converter<IDataRecord, T8> eighthConverter	= m_eighthConverterFactory.Create( context );

			// The delegate captures the eight local converters made above.
			return delegate( IDataRecord dr )
			{
				// Left-to-right argument evaluation runs the converters on dr from first to
				// eighth; a throw from any one stops the rest and the combining call.
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ),
					forthConverter( dr ),
					fifthConverter( dr ),
					sixthConverter( dr ),
					seventhConverter( dr ),
					eighthConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Sets TCompositeDTO to CompositeDTO of the same eight types and adds nothing else.
	/// </summary>
	public class CompositeDTOFactory<T1, T2, T3, T4, T5, T6, T7, T8> : CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, T8, CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8>>
	{
		/// <summary>
		/// Forwards the factories to the base along with a lambda that passes the eight values
		/// unchanged and in order to CompositeDTO.
		/// </summary>
		public CompositeDTOFactory( IConverterFactory<IDataRecord, T1> firstConverterFactory,
									IConverterFactory<IDataRecord, T2> secondConverterFactory,
									IConverterFactory<IDataRecord, T3> thirdConverterFactory,
									IConverterFactory<IDataRecord, T4> forthConverterFactory,
									IConverterFactory<IDataRecord, T5> fifthConverterFactory,
									IConverterFactory<IDataRecord, T6> sixthConverterFactory,
									IConverterFactory<IDataRecord, T7> seventhConverterFactory,
									IConverterFactory<IDataRecord, T8> eighthConverterFactory )
			: base( firstConverterFactory, secondConverterFactory, thirdConverterFactory, forthConverterFactory, fifthConverterFactory, sixthConverterFactory, seventhConverterFactory, eighthConverterFactory,
				( dto1, dto2, dto3, dto4, dto5, dto6, dto7, dto8 ) => new CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8>( dto1, dto2, dto3, dto4, dto5, dto6, dto7, dto8 ) )
		{
		}
	}
}
