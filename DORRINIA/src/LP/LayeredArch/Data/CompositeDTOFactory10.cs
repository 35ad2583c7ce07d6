/*
 * Merges ten per-field record converters into one converter that builds a single composite object
 * from each data record. The base class holds ten converter factories and a combining function.
 * Create asks every factory for its converter once, then returns a delegate that runs all ten
 * converters on each record it receives and passes their results to the combining function. The
 * derived class fixes that function to a CompositeDTO of the ten values, so callers only supply
 * factories.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// Generic over the result type, so any ten-argument combining function can be plugged in
	/// instead of the default composite.
	/// </summary>
	public class CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TCompositeDTO> : IConverterFactory<IDataRecord, TCompositeDTO>
	{
		/// <summary>
		/// Set only in the constructor; the factory in slot N feeds argument N of m_constructor.
		/// </summary>
		private IConverterFactory<IDataRecord, T1> m_firstConverterFactory;
		private IConverterFactory<IDataRecord, T2> m_secondConverterFactory;
		private IConverterFactory<IDataRecord, T3> m_thirdConverterFactory;
		private IConverterFactory<IDataRecord, T4> m_forthConverterFactory;
		private IConverterFactory<IDataRecord, T5> m_fifthConverterFactory;
		private IConverterFactory<IDataRecord, T6> m_sixthConverterFactory;
		private IConverterFactory<IDataRecord, T7> m_seventhConverterFactory;
		private IConverterFactory<IDataRecord, T8> m_eighthConverterFactory;
		private IConverterFactory<IDataRecord, T9> m_ninthConverterFactory;
		private IConverterFactory<IDataRecord, T10> m_tenthConverterFactory;
		/// <summary>
		/// Takes the ten converted values by position and returns the composite for one record.
		/// </summary>
		private Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TCompositeDTO> m_constructor;

		public CompositeDTOFactoryBase(	IConverterFactory<IDataRecord, T1> firstConverterFactory,
										IConverterFactory<IDataRecord, T2> secondConverterFactory,
										IConverterFactory<IDataRecord, T3> thirdConverterFactory,
										IConverterFactory<IDataRecord, T4> forthConverterFactory,
										IConverterFactory<IDataRecord, T5> fifthConverterFactory,
										IConverterFactory<IDataRecord, T6> sixthConverterFactory,
										IConverterFactory<IDataRecord, T7> seventhConverterFactory,
										IConverterFactory<IDataRecord, T8> eighthConverterFactory,
										IConverterFactory<IDataRecord, T9> ninthConverterFactory,
										IConverterFactory<IDataRecord, T10> tenthConverterFactory,
										Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TCompositeDTO> constructor )
		{
			// All arguments are checked before any field is assigned; the first null in parameter
			// order names the exception.
			if( firstConverterFactory == null ) { throw new ArgumentNullException( "firstConverterFactory" ); }
			if( secondConverterFactory == null ) { throw new ArgumentNullException( "secondConverterFactory" ); }
			if( thirdConverterFactory == null ) { throw new ArgumentNullException( "thirdConverterFactory" ); }
			if( forthConverterFactory == null ) { throw new ArgumentNullException( "forthConverterFactory" ); }
			if( fifthConverterFactory == null ) { throw new ArgumentNullException( "fifthConverterFactory" ); }
			if( sixthConverterFactory == null ) { throw new ArgumentNullException( "sixthConverterFactory" ); }
			if( seventhConverterFactory == null ) { throw new ArgumentNullException( "seventhConverterFactory" ); }
			if( eighthConverterFactory == null ) { throw new ArgumentNullException( "eighthConverterFactory" ); }
			if( ninthConverterFactory == null ) { throw new ArgumentNullException( "ninthConverterFactory" ); }
			if( tenthConverterFactory == null ) { throw new ArgumentNullException( "tenthConverterFactory" ); }
			if( constructor == null ) { throw new ArgumentNullException( "constructor" ); }

			m_firstConverterFactory		= firstConverterFactory;
			m_secondConverterFactory	= secondConverterFactory;
			m_thirdConverterFactory		= thirdConverterFactory;
			m_forthConverterFactory		= forthConverterFactory;
			m_fifthConverterFactory		= fifthConverterFactory;
			m_sixthConverterFactory		= sixthConverterFactory;
			m_seventhConverterFactory	= seventhConverterFactory;
			m_eighthConverterFactory	= eighthConverterFactory;
			m_ninthConverterFactory		= ninthConverterFactory;
			m_tenthConverterFactory		= tenthConverterFactory;
			m_constructor				= constructor;
		}

		/// <summary>
		/// Setup and per-record work are split: each factory's Create runs exactly once here with
		/// context, and the returned delegate reuses those ten converters. For example, one Create
		/// followed by 3 records costs 10 factory calls, 30 converter calls and 3 calls to
		/// m_constructor. context is passed on without a null check.
		/// </summary>
		public Converter<IDataRecord, TCompositeDTO> Create( IDataRecord context )
		{
			// Factories are asked in order, first to tenth; if one throws, later ones are not
			// called and no delegate is returned.
			Converter<IDataRecord, T1> firstConverter	= m_firstConverterFactory.Create( context );
			Converter<IDataRecord, T2> secondConverter	= m_secondConverterFactory.Create( context );
			Converter<IDataRecord, T3> thirdConverter	= m_thirdConverterFactory.Create( context );
			Converter<IDataRecord, T4> forthConverter	= m_forthConverterFactory.Create( context );
			Converter<IDataRecord, T5> fifthConverter	= m_fifthConverterFactory.Create( context );
			Converter<IDataRecord, T6> sixthConverter	= m_sixthConverterFactory.Create( context );
			Converter<IDataRecord, T7> seventhConverter	= m_seventhConverterFactory.Create( context );
			Converter<IDataRecord, T8> eighthConverter	= m_eighthConverterFactory.Create( context );
			Converter<IDataRecord, T9> ninthConverter	= m_ninthConverterFactory.Create( context );
			Converter<IDataRecord, T10> tenthConverter	= m_tenthConverterFactory.Create( context );

			// The anonymous method captures the ten local converters built for this context.
			return delegate( IDataRecord dr )
			{
				// C# evaluates arguments left to right, so the converters run on dr from first to
				// tenth before m_constructor is called; a throw from one skips the rest.
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ),
					forthConverter( dr ),
					fifthConverter( dr ),
					sixthConverter( dr ),
					seventhConverter( dr ),
					eighthConverter( dr ),
					ninthConverter( dr ),
					tenthConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Binds TCompositeDTO to CompositeDTO of the same ten types and adds no state.
	/// </summary>
	public class CompositeDTOFactory<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>>
	{
		/// <summary>
		/// The lambda forwards the ten values unchanged and in order to the CompositeDTO
		/// constructor, while the base still null-checks every factory.
		/// </summary>
		public CompositeDTOFactory(	IConverterFactory<IDataRecord, T1> firstConverterFactory,
									IConverterFactory<IDataRecord, T2> secondConverterFactory,
									IConverterFactory<IDataRecord, T3> thirdConverterFactory,
									IConverterFactory<IDataRecord, T4> forthConverterFactory,
									IConverterFactory<IDataRecord, T5> fifthConverterFactory,
									IConverterFactory<IDataRecord, T6> sixthConverterFactory,
									IConverterFactory<IDataRecord, T7> seventhConverterFactory,
									IConverterFactory<IDataRecord, T8> eighthConverterFactory,
									IConverterFactory<IDataRecord, T9> ninthConverterFactory,
									IConverterFactory<IDataRecord, T10> tenthConverterFactory )
			: base( firstConverterFactory, secondConverterFactory, thirdConverterFactory, forthConverterFactory, fifthConverterFactory, sixthConverterFactory, seventhConverterFactory, eighthConverterFactory, ninthConverterFactory, tenthConverterFactory,
				( dto1, dto2, dto3, dto4, dto5, dto6, dto7, dto8, dto9, dto10 ) => new CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>( dto1, dto2, dto3, dto4, dto5, dto6, dto7, dto8, dto9, dto10 ) )
		{
		}
	}
}
