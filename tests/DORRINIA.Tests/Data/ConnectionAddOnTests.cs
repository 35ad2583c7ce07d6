/*
 * Stacks every connection add-on around one server connection and checks, in a single run, that
 * each layer does its part. The wrapper delegate builds the chain from the outside in: query-plan
 * capture, record counting, event publishing, command manipulation and logging, with the server's
 * own connection innermost. Handlers attached to the three singleton broadcasters collect what
 * each layer reports. The People handler records the text and timeout of each command it answers.
 * Subscriptions are removed in finally before the collected values are checked, so a failing
 * assertion inside the try still leaves no handler attached to the shared instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DORRINIA.Core.Data.Events;
using DORRINIA.Core.Data.MsSql.Diagnostics;
using DORRINIA.Core.Transactions;
using DORRINIA.LP.LayeredArch.Data;
using DORRINIA.LP.LayeredArch.Data.Ado;
using DORRINIA.LP.LayeredArch.Data.Dto;
using DORRINIA.LP.LayeredArch.Data.MsSql;
using DORRINIA.Tests.Text;
using SqlServerStandIn;
using Xunit;
using SqlCommand = DORRINIA.LP.LayeredArch.Data.SqlCommand;

namespace DORRINIA.Tests.Data {
	public class ConnectionAddOnTests {
		/// <summary>
		/// Column name of the plan table that the People handler returns ahead of the real data;
		/// its one cell, &lt;plan/&gt;, is what QueryExecuted later reports.
		/// </summary>
		private const string Showplan = "Microsoft SQL Server 2005 XML Showplan";

		[Fact]
		public void AddOnsStackOnTheConnection() {
			var server = new SqlServer();
			var timeouts = new List<int>();
			var texts = new List<string>();
			server.OnText( text => text.Contains( "FROM People" ), cmd => {
				timeouts.Add( cmd.CommandTimeout );
				texts.Add( cmd.CommandText );
				var people = SqlResult.Table( new[] { "Id", "Name" }, new object[] { 1, "ann" }, new object[] { 2, "bob" } );
				// The UPDATE's text ends with a SELECT @@ROWCOUNT, so it gets a plan table and a
				// __RowCount table of 2 instead of rows; ExecuteNonQuery then returns that 2.
				if( cmd.CommandText.Contains( "@@ROWCOUNT" ) ) {
					return new SqlResult( SqlResult.Table( new[] { Showplan }, new object[] { "<plan/>" } ), SqlResult.Table( new[] { "__RowCount" }, new object[] { 2 } ) );
				}
				return new SqlResult( SqlResult.Table( new[] { Showplan }, new object[] { "<plan/>" } ), people );
			} );
			// Commands whose text contains EXEC Step get a single row count of 1 and add nothing
			// to timeouts or texts.
			server.OnText( text => text.Contains( "EXEC Step" ), cmd => new SqlResult( SqlResult.Table( new[] { "__RowCount" }, new object[] { 1 } ) ) );
			var logger = new LoggingTests.Logger { IsDebugEnabled = true };
			var events = new List<DbCommandEventArgs>();
			var counts = new List<long[]>();
			var plans = new List<string>();
			EventHandler<DbCommandEventArgs> onCommand = ( s, e ) => events.Add( e );
			EventHandler<RecordCountEventArgs> onCount = ( s, e ) => counts.Add( e.RecordCounts.ToArray() );
			EventHandler<QueryPlanEventArgs> onPlan = ( s, e ) => plans.Add( e.QueryPlan );
			DbCommandEventBroadcaster.Instance.CommandExecuted += onCommand;
			RecordCountBroadcaster.Instance.ReaderClosed += onCount;
			QueryPlanBroadcaster.Instance.QueryExecuted += onPlan;
			try {
				// The callback given to CommandManipulationDbConnection sets CommandTimeout to 7
				// on the commands it passes, which the People handler records.
				Func<IDbConnection, IDbConnection> wrapper = inner =>
					new QueryPlanDbConnection(
						new RecordCountDbConnection(
							new EventPublishingDbConnectionWrapper(
								new CommandManipulationDbConnection(
									new LoggingDbConnectionWrapper( server.Connect( inner ), logger ),
									cmd => cmd.CommandTimeout = 7 ),
								DbCommandEventBroadcaster.Instance ),
							RecordCountBroadcaster.Instance ),
						QueryPlanBroadcaster.Instance );
				var database = new DTObjectDatabase( new MsSqlExtendedDatabase( DataAccessTests.ConnectionString, wrapper ) );

				var names = database.GetObjectReader( new SqlCommand( "SELECT Id, Name FROM People" ), r => r.GetString( 1 ) ).ToArray();
				Assert.Equal( new[] { "ann", "bob" }, names );
				Assert.Equal( 2, database.ExecuteNonQuery( new SqlCommand( "UPDATE People SET Name = Name FROM People" ) ) );
#pragma warning disable 618
				// StatefulTransaction is marked obsolete, so warning 618 is silenced around it;
				// the one Commit must still reach the server through every wrapper.
				using( var transaction = new StatefulTransaction() ) {
					database.ExecuteNonQuery( new SqlProcedure( "Step", transaction ) );
					database.ExecuteNonQuery( new SqlProcedure( "Step", transaction ) );
					transaction.Commit();
				}
#pragma warning restore 618
				Assert.Equal( 1, server.Commits );
			} finally {
				DbCommandEventBroadcaster.Instance.CommandExecuted -= onCommand;
				RecordCountBroadcaster.Instance.ReaderClosed -= onCount;
				QueryPlanBroadcaster.Instance.QueryExecuted -= onPlan;
			}

			// The first People command is the reader, carrying the statistics prefix; the second
			// is the UPDATE, ending with the row-count select and a newline.
			Assert.StartsWith( "SET STATISTICS XML ON;", texts[0] );
			Assert.EndsWith( "SELECT @@ROWCOUNT AS [__RowCount];" + Environment.NewLine, texts[1] );
			// Only the two People commands add to timeouts, and both saw the 7 set by the
			// manipulation layer.
			Assert.Equal( new[] { 7, 7 }, timeouts );
			Assert.Equal( new[] { "<plan/>", "<plan/>" }, plans );
			// One count per result set of the first closed reader: the plan table's single row,
			// then the two people.
			Assert.Equal( new long[] { 1, 2 }, counts[0] );
			Assert.IsType<ReaderQueryEventArgs>( events[0] );
			Assert.Contains( logger.Lines, line => line.StartsWith( "DEBUG Executing reader query" ) );
			Assert.Equal( server.Opens, server.Closes );
		}
	}
}
