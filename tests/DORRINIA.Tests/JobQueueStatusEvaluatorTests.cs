/*
 * Runs Program.Main with temp files for the queue JSON and the rules XML and checks its exit code
 * and console output. The Console collection keeps these tests from running in parallel with
 * others in that collection, since Run swaps the process-wide Console.Out and Console.Error. Each
 * test instance gets its own temp directory, which Dispose deletes with its contents. The exit
 * code is the number of unhealthy queues on success, or a negative value that tells which input
 * failed.
 */
using System;
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator;
using Xunit;

namespace DORRINIA.Tests {
	[Collection( "Console" )]
	public class JobQueueStatusEvaluatorTests : IDisposable {
		private const string Queues = @"{ ""JobTypes"": [
			{ ""Name"": ""MAIL"", ""QueueLength"": 12, ""MaxAge"": ""00:20:00"" },
			{ ""Name"": ""bulkmail"", ""QueueLength"": 50, ""MaxAge"": ""00:01:00"" },
			{ ""Name"": ""Billing"", ""QueueLength"": 900, ""MaxAge"": ""00:00:10"" },
			{ ""Name"": ""Reports"", ""QueueLength"": 1, ""MaxAge"": ""00:00:01"" } ] }";

		/// <summary>
		/// MAIL matches the queue rule named mail regardless of case, bulkmail matches the mail$
		/// pattern, Billing breaches only when both of its limits are exceeded, and the rest face
		/// the default length of 500.
		/// </summary>
		private const string Rules = @"<rules xmlns=""http://schemas.talsatro.com/noc/jobQueueStatusEvaluator/rules"">
			<queue name=""mail""><any><maxAge threshold=""00:10:00""/><queueLength threshold=""1000""/></any></queue>
			<regex pattern=""mail$""><queueLength threshold=""50""/></regex>
			<queue name=""Billing""><all><maxAge threshold=""00:30:00""/><queueLength threshold=""100""/></all></queue>
			<default><queueLength threshold=""500""/></default>
		</rules>";

		private readonly string m_dir = Directory.CreateTempSubdirectory().FullName;

		public void Dispose() {
			Directory.Delete( m_dir, true );
		}

		private string Write( string name, string text ) {
			var path = Path.Combine( m_dir, name );
			File.WriteAllText( path, text );
			return path;
		}

		/// <summary>
		/// Output and error go to one writer, and the finally block restores both streams and hands
		/// back the text even when Main throws.
		/// </summary>
		private static int Run( out string output, params string[] args ) {
			var stdout = Console.Out;
			var stderr = Console.Error;
			var writer = new StringWriter();
			Console.SetOut( writer );
			Console.SetError( writer );
			try {
				return Program.Main( args );
			} finally {
				Console.SetOut( stdout );
				Console.SetError( stderr );
				output = writer.ToString();
			}
		}

		[Fact]
		public void PrintsEachBreachAndReturnsTheUnhealthyCount() {
			string output;
			var code = Run( out output, "--input", Write( "q.json", Queues ), "--rules", Write( "r.xml", Rules ) );

			// MAIL's age of 20 minutes is over its 10 minute limit, and bulkmail's 50 messages
			// breach a threshold of 50, so a length equal to the threshold counts; Billing exceeds
			// only its length limit and Reports stays under 500.
			Assert.Equal( 2, code );
			Assert.Equal(
				new[] {
					"The queue \"MAIL\" contains a message with age 00:20:00 and exceeds the max age threshold of 00:10:00.",
					"The queue \"bulkmail\" contains 50 messages and exceeds the queue length threshold of 50."
				},
				output.Split( Environment.NewLine, StringSplitOptions.RemoveEmptyEntries )
			);
		}

		[Fact]
		public void RefusesBadRuns() {
			var input = Write( "q.json", Queues );
			var rules = Write( "r.xml", Rules );
			string output;

			// -1 is returned for argument problems and a missing input file, -2 for a missing
			// rules file, -3 for input that does not parse into the queue shape, and -4 for rules
			// that fail to load, such as a non-numeric threshold or rules without the namespace.
			Assert.Equal( -1, Run( out output, "--input", input ) );
			Assert.Contains( "rules not specified", output );
			Assert.Equal( -1, Run( out output, "--input", input, "--rules", rules, "extra" ) );
			Assert.Equal( -1, Run( out output, "--input", Path.Combine( m_dir, "none.json" ), "--rules", rules ) );
			Assert.Equal( -2, Run( out output, "--input", input, "--rules", Path.Combine( m_dir, "none.xml" ) ) );
			Assert.Equal( -3, Run( out output, "--input", Write( "bad.json", "{ \"JobTypes\": [ { \"Name\": \"a\", \"QueueLength\": \"1\", \"MaxAge\": \"00:01:00\" } ] }" ), "--rules", rules ) );
			Assert.Equal( -3, Run( out output, "--input", Write( "text.json", "not json" ), "--rules", rules ) );
			Assert.Equal( -4, Run( out output, "--input", input, "--rules", Write( "bad.xml", Rules.Replace( "threshold=\"500\"", "threshold=\"many\"" ) ) ) );
			Assert.Equal( -4, Run( out output, "--input", input, "--rules", Write( "nons.xml", "<rules><default/></rules>" ) ) );
		}
	}
}
