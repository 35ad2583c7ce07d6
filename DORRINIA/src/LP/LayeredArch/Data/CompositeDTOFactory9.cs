/*
 * Combines nine per-field converters into a single converter producing one composite object from
 * each data record. The base class holds nine converter factories and a combining function.
 * Calling Create with a context record asks each factory for its converter once. It then returns a
 * delegate that applies all nine converters to every record it is given and passes the nine
 * results to the combining function. The derived class picks a CompositeDTO constructor as that
 * function, so callers only provide the factories.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// Keeps the result type generic, so a caller may plug in any nine-argument combining function.
	/// </summary>
	public class CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, T8, T9, TCompositeDTO> : IConverterFactory<IDataRecord, TCompositeDTO>
	{
		/// <summary>
		/// Written only in the constructor; the factory at position N supplies argument N of
		/// m_constructor.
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
		/// <summary>
		/// Receives the nine converted values by position and returns the object for one record.
		/// </summary>
		private Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TCompositeDTO> m_constructor;

		public CompositeDTOFactoryBase( IConverterFactory<IDataRecord, T1> firstConverterFactory,
										IConverterFactory<IDataRecord, T2> secondConverterFactory,
										IConverterFactory<IDataRecord, T3> thirdConverterFactory,
										IConverterFactory<IDataRecord, T4> forthConverterFactory,
										IConverterFactory<IDataRecord, T5> fifthConverterFactory,
										IConverterFactory<IDataRecord, T6> sixthConverterFactory,
										IConverterFactory<IDataRecord, T7> seventhConverterFactory,
										IConverterFactory<IDataRecord, T8> eighthConverterFactory,
										IConverterFactory<IDataRecord, T9> ninthConverterFactory,
										Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TCompositeDTO> constructor )
		{
			// Every argument is null-checked before any field is assigned; the first null in
			// parameter order is reported.
			if( firstConverterFactory == null ) { throw new ArgumentNullException( "firstConverterFactory" ); }
			if( secondConverterFactory == null ) { throw new ArgumentNullException( "secondConverterFactory" ); }
			if( thirdConverterFactory == null ) { throw new ArgumentNullException( "thirdConverterFactory" ); }
			if( forthConverterFactory == null ) { throw new ArgumentNullException( "forthConverterFactory" ); }
			if( fifthConverterFactory == null ) { throw new ArgumentNullException( "fifthConverterFactory" ); }
			if( sixthConverterFactory == null ) { throw new ArgumentNullException( "sixthConverterFactory" ); }
			if( seventhConverterFactory == null ) { throw new ArgumentNullException( "seventhConverterFactory" ); }
			if( eighthConverterFactory == null ) { throw new ArgumentNullException( "eighthConverterFactory" ); }
			if( ninthConverterFactory == null ) { throw new ArgumentNullException( "ninthConverterFactory" ); }
			if( constructor == null ) { throw new ArgumentNullException( "constructor" ); }

			// References are kept as passed; no factory runs until Create is called.
			m_firstConverterFactory		= firstConverterFactory;
			m_secondConverterFactory	= secondConverterFactory;
			m_thirdConverterFactory		= thirdConverterFactory;
			m_forthConverterFactory		= forthConverterFactory;
			m_fifthConverterFactory		= fifthConverterFactory;
			m_sixthConverterFactory		= sixthConverterFactory;
			m_seventhConverterFactory	= seventhConverterFactory;
			m_eighthConverterFactory	= eighthConverterFactory;
			m_ninthConverterFactory		= ninthConverterFactory;
			m_constructor				= constructor;
		}

		/// <summary>
		/// Each factory's Create is called once here with context, and the returned delegate reuses
		/// those converters for every record. For example, converting 2 records costs 9 factory
		/// calls here, then 18 converter calls and 2 combining calls. No null check is made on
		/// context.
		/// </summary>
		public Converter<IDataRecord, TCompositeDTO> Create( IDataRecord context )
		{
			// Factories are called from first to ninth; an exception from one skips the later ones
			// and no delegate is returned.
			Converter<IDataRecord, T1> firstConverter	= m_firstConverterFactory.Create( context );
			Converter<IDataRecord, T2> secondConverter	= m_secondConverterFactory.Create( context );
			Converter<IDataRecord, T3> thirdConverter	= m_thirdConverterFactory.Create( context );
			Converter<IDataRecord, T4> forthConverter	= m_forthConverterFactory.Create( context );
			Converter<IDataRecord, T5> fifthConverter	= m_fifthConverterFactory.Create( context );
			Converter<IDataRecord, T6> sixthConverter	= m_sixthConverterFactory.Create( context );
			Converter<IDataRecord, T7> seventhConverter	= m_seventhConverterFactory.Create( context );
			Converter<IDataRecord, T8> eighthConverter	= m_eighthConverterFactory.Create( context );
			Converter<IDataRecord, T9> ninthConverter	= m_ninthConverterFactory.Create( context );

			// The anonymous method captures these nine local converters, so repeated calls do not
			// touch the factories again.
			return delegate( IDataRecord dr )
			{
				// C# evaluates the arguments left to right, so converters run on dr from first to
				// ninth and any exception stops the remaining ones and the combining call.
				return m_constructor(
					firstConverter( dr ),
					secondConverter( dr ),
					thirdConverter( dr ),
					forthConverter( dr ),
					fifthConverter( dr ),
					sixthConverter( dr ),
					seventhConverter( dr ),
					eighthConverter( dr ),
					ninthConverter( dr ) );
			};
		}
	}

	/// <summary>
	/// Fixes TCompositeDTO to CompositeDTO of the same nine types, adding no fields or methods.
	/// </summary>
	public class CompositeDTOFactory<T1, T2, T3, T4, T5, T6, T7, T8, T9> : CompositeDTOFactoryBase<T1, T2, T3, T4, T5, T6, T7, T8, T9, CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8, T9>>
	{
		/// <summary>
		/// Hands the factories to the base together with a lambda that passes the nine values, in
		/// order and unchanged, to the CompositeDTO constructor, so the base null checks still
		/// apply.
		/// </summary>
		public CompositeDTOFactory( IConverterFactory<IDataRecord, T1> firstConverterFactory,
									IConverterFactory<IDataRecord, T2> secondConverterFactory,
									IConverterFactory<IDataRecord, T3> thirdConverterFactory,
									IConverterFactory<IDataRecord, T4> forthConverterFactory,
									IConverterFactory<IDataRecord, T5> fifthConverterFactory,
									IConverterFactory<IDataRecord, T6> sixthConverterFactory,
									IConverterFactory<IDataRecord, T7> seventhConverterFactory,
									IConverterFactory<IDataRecord, T8> eighthConverterFactory,
									IConverterFactory<IDataRecord, T9> ninthConverterFactory )
			: base( firstConverterFactory, secondConverterFactory, thirdConverterFactory, forthConverterFactory, fifthConverterFactory, sixthConverterFactory, seventhConverterFactory, eighthConverterFactory, ninthConverterFactory,
				( dto1, dto2, dto3, dto4, dto5, dto6, dto7, dto8, dto9 ) => new CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8, T9>( dto1, dto2, dto3, dto4, dto5, dto6, dto7, dto8, dto9 ) )
		{
		}
	}
}
