using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DORRINIA.LP.LayeredArch.Data.Helpers;

namespace DORRINIA.LP.LayeredArch.Data {
    /// <summary>
    /// Holds information about a table-valued SQL parameter, including
    /// can be used to represent data types such as id list, name list,
    /// key value list and index list.
    /// </summary>
    public class TableValuedSqlParameter<T> : SqlParameter, IValuedSqlParameter {
        /// <summary>
        /// Shared per closed generic type: every TableValuedSqlParameter&lt;Foo&gt; uses the same
        /// property list, and its order fixes the column order.
        /// </summary>
        private static readonly PropertyInfo[] m_properties;

        private readonly T[] m_items;
        private readonly Lazy<DataTable> m_dataTable;

        static TableValuedSqlParameter() {
            // Cache information about what properties we want to discover on the provided type.
            // We will use the same properties when we build the DataTable that will hold the data.
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;
            // Indexers are excluded because GetValue(item, null) below cannot read them and they
            // have no single column value.
            m_properties = typeof( T ).GetProperties( bindingFlags ).Where( p => p.GetIndexParameters().Length == 0 ).ToArray();
        }

        internal TableValuedSqlParameter(
            string name,
            IEnumerable<T> items
        )
            : base( name )
        {
            // Snapshots the items, so later changes to the source sequence do not alter the
            // parameter, and a lazy source is enumerated once.
            m_items = items.ToArray();
            // Built on first use and cached; not thread-safe, so concurrent first reads may race.
            // Later item mutations are not reflected once the table exists.
            m_dataTable = new Lazy<DataTable>( BuildTableData, isThreadSafe: false );
        }

        /// <summary>
        /// Gets the items that compose the parameter.
        /// </summary>
        public IEnumerable<T> Items {
            get { return m_items; }
        }

        string IValuedSqlParameter.Name {
            get { return Name; }
        }

        /// <summary>
        /// Gets the value of the parameter as a DataTable.
        /// </summary>
        object IValuedSqlParameter.Value {
            get { return m_dataTable.Value; }
        }

        Type IValuedSqlParameter.ValueType {
            get { return typeof( DataTable ); }
        }

        /// <summary>
        /// Builds a DataTable with the items provided to the parameter.
        /// </summary>
        private DataTable BuildTableData() {
            var results = new DataTable();
            // Records T on the table so consumers can recover the element type, for example to
            // find a TableValuedParameterTypeAttribute.
            results.ExtendedProperties.Add( "ValueType", typeof( T ) );

            // We build the DataTable based cached property information:
            // the schema part of the data table will contain the same
            // properties as the type "T".
            for ( int i = 0; i < m_properties.Length; i++ ) {
                PropertyInfo pi = m_properties[i];

                // Translate the type of this property into a supported DB type.
                DbType dbType;
                Type dbValueType;
                // An unsupported property type fails the whole parameter at first access to Value,
                // not at construction.
                if ( !DbParameterMapper.TryMapParameterType( pi.PropertyType, out dbType, out dbValueType ) ) {
                    string message = DotNetExtensions.FormatInvariant( "The type \"{0}\" is not supported.", pi.PropertyType.FullName );
                    throw new NotSupportedException( message );
                }

                var column = results.Columns.Add( pi.Name, dbValueType );
                // Every column accepts DBNull so that null property values can be stored.
                column.AllowDBNull = true;
            }

            // We build the data portion, once we have the schema.
            for ( int i = 0; i < m_items.Length; i++ ) {
                var item = m_items[i];

                DataRow row = results.NewRow();

                for ( int pCount = 0; pCount < m_properties.Length; pCount++ ) {
                    var property = m_properties[pCount];

                    // Extract the value for the property in the instance.
                    object propertyValue = property.GetValue( item, null );

                    // Translate, as needed, the value of the property into
                    // a format acceptable for ADO.NET.
                    DbType dbType;
                    object dbValue;
                    DbParameterMapper.MapParameter(
                        property.PropertyType,
                        propertyValue,
                        out dbType,
                        out dbValue
                    );
                    // Column index pCount matches the schema loop because both walk m_properties
                    // in the same order.
                    row[pCount] = dbValue;
                }

                // Finally, add the row to the table.
                results.Rows.Add( row );
            }

            return results;
        }
    }
}
