/*
 * Turns seven per-field record converters into one converter that yields a composite object per
 * data record. The base class stores seven converter factories plus a combining function. Create
 * builds the seven converters once for a context and returns a delegate that applies them all to
 * each record and combines the results. The derived class supplies a combining function that wraps
 * the values in a CompositeDTO.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// Leaves the result type open so a caller can pass any seven-argument combining function.
	/// </summary>
	public class CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, TCompositeDTO> : IConverterFactory<IDataRecord, TCompositeDTO>
	{
		/// <summary>
		/// Assigned only in the constructor; the factory in position N supplies argument N of
		/// m_constructor.
		/// </summary>
		private IConverterFactory<IDataRecord, T1> m_firstConverterFactory;
		private IConverterFactory<IDataRecord, T2> m_secondConverterFactory;
		private IConverterFactory<IDataRecord, T3> m_thirdConverterFactory;
		private IConverterFactory<IDataRecord, T4> m_forthConverterFactory;
		private IConverterFactory<IDataRecord, T5> m_fifthConverterFactory;
		private IConverterFactory<IDataRecord, T6> m_sixthConverterFactory;
		private IConverterFactory<IDataRecord, T7> m_seventhConverterFactory;
		/// <summary>
		/// Gets the seven converted values by position and builds one result.
		/// </summary>
		private Func<T1, T2, T3, T4, T5, T6, T7, TCompositeDTO> m_constructor;

		public CompositeDTOFactoryBase( IConverterFactory<IDataRecord, T1> firstConverterFactory,
										IConverterFactory<IDataRecord, T2> secondConverterFactory,
										IConverterFactory<IDataRecord, T3> thirdConverterFactory,
										IConverterFactory<IDataRecord, T4> forthConverterFactory,
										IConverterFactory<IDataRecord, T5> fifthConverterFactory,
										IConverterFactory<IDataRecord, T6> sixthConverterFactory,
										IConverterFactory<IDataRecord, T7> seventhConverterFactory,
										Func<T1, T2, T3, T4, T5, T6, T7, TCompositeDTO> constructor )
		{
			// Each argument is rejected on null before any field is set, in parameter order.
			if( firstConverterFactory == null ) { throw new ArgumentNullException( "firstConverterFactory" ); }
			if( secondConverterFactory == null ) { throw new ArgumentNullException( "secondConverterFactory" ); }
			if( thirdConverterFactory == null ) { throw new ArgumentNullException( "thirdConverterFactory" ); }
			if( forthConverterFactory == null ) { throw new ArgumentNullException( "forthConverterFactory" ); }
			if( fifthConverterFactory == null ) { throw new ArgumentNullException( "fifthConverterFactory" ); }
			if( sixthConverterFactory == null ) { throw new ArgumentNullException( "sixthConverterFactory" ); }
			if( seventhConverterFactory == null ) { throw new ArgumentNullException( "seventhConverterFactory" ); }
			if( constructor == null ) { throw new ArgumentNullException( "constructor" ); }

			// Stored as given; the factories are not called until Create.
			m_firstConverterFactory		= firstConverterFactory;
			m_secondConverterFactory	= secondConverterFactory;
			m_thirdConverterFactory		= thirdConverterFactory;
			m_forthConverterFactory		= forthConverterFactory;
			m_fifthConverterFactory		= fifthConverterFactory;
			m_sixthConverterFactory		= sixthConverterFactory;
			m_seventhConverterFactory	= seventhConverterFactory;
			m_constructor				= constructor;
		}

		/// <summary>
		/// The seven converters are made once per call with context, and the returned delegate
		/// reuses them. For example, with 5 records the delegate makes 35 converter calls and 5
		/// constructor calls after the 7 factory calls made here.
		/// </summary>
		public Converter<IDataRecord, TCompositeDTO> Create( IDataRecord context )
		{
			// Factories run in order from first to seventh; an exception from one stops the rest
			// and returns nothing.
			Converter<IDataRecord, T1> firstConverter	= m_firstConverterFactory.Create( context );
			Converter<IDataRecord, T2> secondConverter	= m_secondConverterFactory.Create( context );
			Converter<IDataRecord, T3> thirdConverter	= m_thirdConverterFactory.Create( context );
			Converter<IDataRecord, T4> forthConverter	= m_forthConverterFactory.Create( context );
			Converter<IDataRecord, T5> fifthConverter	= m_fifthConverterFactory.Create( context );
			Converter<IDataRecord, T6> sixthConverter	= m_sixthConverterFactory.Create( context );
			Converter<IDataRecord, T7> seventhConverter	= m_seventhConverterFactory.Create( context );

			// The delegate closes over these seven local converters rather than calling the
			// factories again.
			return delegate( IDataRecord dr )
			{
				// Arguments are evaluated left to right, so the converters run on dr from first to
				// seventh before the combining function is called.
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ),
					forthConverter( dr ),
					fifthConverter( dr ),
					sixthConverter( dr ),
					seventhConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Fixes the result type to CompositeDTO of the seven types, with no state of its own.
	/// </summary>
	public class CompositeDTOFactory<T1, T2, T3, T4, T5, T6, T7> : CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, CompositeDTO<T1, T2, T3, T4, T5, T6, T7>>
	{
		/// <summary>
		/// Passes the factories through to the base and adds a lambda that hands the seven values,
		/// in order, to the CompositeDTO constructor.
		/// </summary>
		public CompositeDTOFactory( IConverterFactory<IDataRecord, T1> firstConverterFactory,
									IConverterFactory<IDataRecord, T2> secondConverterFactory,
									IConverterFactory<IDataRecord, T3> thirdConverterFactory,
									IConverterFactory<IDataRecord, T4> forthConverterFactory,
									IConverterFactory<IDataRecord, T5> fifthConverterFactory,
									IConverterFactory<IDataRecord, T6> sixthConverterFactory,
									IConverterFactory<IDataRecord, T7> seventhConverterFactory )
			:base(firstConverterFactory, secondConverterFactory, thirdConverterFactory, forthConverterFactory, fifthConverterFactory, sixthConverterFactory, seventhConverterFactory,
			( dto1, dto2, dto3, dto4, dto5, dto6, dto7 ) => new CompositeDTO<T1, T2, T3, T4, T5, T6, T7>( dto1, dto2, dto3, dto4, dto5, dto6, dto7 ) )
		{
		}
	}
}
