using System;
using System.Data;
using System.IO;
using System.Linq;
using DORRINIA;
using DORRINIA.Core.IO;
using DORRINIA.LP.LayeredArch;
using DORRINIA.LP.LayeredArch.Data;
using DORRINIA.LP.LayeredArch.Data.Dto;
using DORRINIA.LP.LayeredArch.Data.MsSql;
using SqlServerStandIn;

namespace LibraryExample {
	/// <summary>
	/// A short run of the library as a caller uses it.
	/// </summary>
	internal static class Program {
		public class Queue {
			public string Name { get; set; }
			public int Length { get; set; }
		}

		private static void Main() {
			var csv = "name,queue length\r\nMail,12\r\n\"Bulk, mail\",5400\r\nReports,3\r\nBilling,250\r\n";
			var table = new DataTable();
			using( var reader = new CsvTextReader( new StringReader( csv ) ) ) {
				// The first line is the header row; its fields are read only to skip it, and the
				// columns are added by hand.
				string[] fields = reader.ReadLine();
				table.Columns.Add( "Name", typeof( string ) );
				table.Columns.Add( "Length", typeof( int ) );
				while( (fields = reader.ReadLine()) != null ) {
					Console.WriteLine( "{0} field(s): {1}".FormatInvariant( fields.Length, string.Join( " | ", fields ) ) );
					// int.Parse throws FormatException if a length field is not a whole number.
					table.Rows.Add( fields[0], int.Parse( fields[1] ) );
				}
			}

			// The stand-in for SQL Server answers the paged query from the rows read above.
			var server = new SqlServer().OnText( text => text.Contains( "FROM Queues" ), cmd => {
				var start = (int)( (IDataParameter)cmd.Parameters["__RowStart"] ).Value;
				var end = (int)( (IDataParameter)cmd.Parameters["__RowEnd"] ).Value;
				var page = table.Clone();
				// The row bounds are treated as 1-based and inclusive: with __RowStart 3 and
				// __RowEnd 4 it skips 2 rows and takes 2, which gives Mail and Reports in name
				// order.
				foreach( var row in table.Rows.Cast<DataRow>().OrderBy( row => row["Name"] ).Skip( start - 1 ).Take( end - start + 1 ) ) {
					page.ImportRow( row );
				}
				// Gives two result sets: a one-row TotalCount table holding the full row count (4
				// here), then the rows of the page.
				return new SqlResult( SqlResult.Table( new[] { "TotalCount" }, new object[] { table.Rows.Count } ), page );
			} );
			// server.Connect wraps each connection the data layer opens, so its commands reach the
			// handler above.
			var database = new DTObjectDatabase( new MsSqlExtendedDatabase( "Server=localhost;Database=Noc", server.Connect ) );
			var result = database.GetPagedObjectResult( new SqlCommand( "SELECT Name, Length FROM Queues" ), new PagingInfo( 2, 2 ), new[] { new SortingInfo( "Name", true ) }, PropertyBinder<Queue>.AllFields );
			Console.WriteLine( "Page {0} of the {1} queues by name:".FormatInvariant( result.PageNumber, result.TotalCount ) );
			foreach( var queue in result.Objects ) {
				Console.WriteLine( "  {0}: {1}".FormatInvariant( queue.Name, queue.Length ) );
			}
		}
	}
}
