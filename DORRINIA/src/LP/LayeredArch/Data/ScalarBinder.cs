/*
 * Provides a singleton factory that takes the first record of a result and builds a converter
 * turning each record's single field into a T. The field's type is read once, when the converter
 * is created. The DynamicDataConverter built for that source type and T is then reused for every
 * record the converter handles.
 */
using System;
using System.Data;
using DORRINIA.LP.LayeredArch.Data.Helpers;

namespace DORRINIA.LP.LayeredArch.Data
{
    public sealed class ScalarBinder<T>
    {
        private sealed class Factory : IConverterFactory<IDataRecord, T> 
        {
            private sealed class ValueCaster 
            {
                internal readonly T Value;

                public ValueCaster( T value )
                {
                    Value = value;
                }
            }

            Converter<IDataRecord, T> IFactory<IDataRecord, Converter<IDataRecord, T>>.Create( IDataRecord initial )
            {
                // Any field count other than one is rejected, including zero.
                if( initial.FieldCount != 1 )
                {
                    const string message = "The scalar binder cannot bind to a data record set with multiple fields.";
                    throw new DataBindingException( message );
                }

                Type sourceType = initial.GetFieldType( 0 );
                Type targetType = typeof(T);
                var dataConverter = new DynamicDataConverter( sourceType, targetType );

                Converter<IDataRecord,T> converter = delegate( IDataRecord record )
                {
                    var databaseValue = record.GetValue( 0 );
                    var dotNetValue = dataConverter.Convert( databaseValue );

                    // Reflection hands the converted value, typed only as object, to ValueCaster's
                    // T parameter instead of a compile-time cast.
                    var failsafeCaster = (ValueCaster)Activator.CreateInstance(
                        typeof( ValueCaster ),
                        dotNetValue
                    );

                    return failsafeCaster.Value;
                };

                return converter;
            }
        }

        static ScalarBinder()
        {
            Instance = new Factory();
        }

        public static IConverterFactory<IDataRecord, T> Instance { get; private set; }
    }
}
