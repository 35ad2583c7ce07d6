/*
 * Runs the evaluator end to end. It parses the command line, checks that the input and rules files
 * exist, loads queue statuses from JSON and a rule tree from XML, then evaluates each queue and
 * returns the number of unhealthy queues as the exit code. Each setup failure prints to standard
 * error and returns its own negative code, so a caller can tell a setup failure (below zero) from
 * unhealthy queues (above zero).
 */
using System;
using System.Collections.Generic;
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;
using DORRINIA.NOC.JobQueueStatusEvaluator.Rules;

namespace DORRINIA.NOC.JobQueueStatusEvaluator {
    internal sealed class Program {
        internal static int Main( string[] args ) {
            // parse arguments
            ProgramArguments programArguments;
            string invalidArgumentsMessage;
            if( !ProgramArgumentsParser.TryParse( args, out programArguments, out invalidArgumentsMessage ) ) {
                // The parser's message, when present, is printed before the usage text, so the
                // user sees both the cause and the valid options.
                if( !invalidArgumentsMessage.IsNullOrEmpty() ) {
                    Console.Error.WriteLine( invalidArgumentsMessage );
                    Console.Error.WriteLine();
                }
                ProgramArgumentsParser.PrintUsage( Console.Error );
                return -1;
            }

            // process
            var result = Process( programArguments );
            return result;
        }

        private static int Process( ProgramArguments args ) {
            // Exit codes are -1 for bad arguments or a missing input file, -2 for a missing rules
            // file, -3 for unreadable queue data and -4 for unusable rules.
            if( !File.Exists( args.Input ) ) {
                Console.Error.WriteLine( "The input file \"{0}\" does not exist.", args.Input );
                return -1;
            }
            if( !File.Exists( args.Rules ) ) {
                Console.Error.WriteLine( "The rules file \"{0}\" does not exist.", args.Rules );
                return -2;
            }

            // read input
            IEnumerable<QueueStatus> queueStatuses;
            if( !TryReadQueueStatuses( args.Input, out queueStatuses ) ) {
                return -3;
            }

            // read rules
            IQueueStatusRule queueStatusRule;
            if( !TryCreateQueueStatusRule( args.Rules, out queueStatusRule ) ) {
                return -4;
            }

            // evaluate queues
            var result = QueueStatusRuleProcessor.Process( queueStatusRule, queueStatuses, Console.Out );
            return result;
        }

        private static bool TryReadQueueStatuses( string file, out IEnumerable<QueueStatus> queueStatuses ) {
            try {
                // The catch below covers I/O failures from reading the file; the JSON parser
                // reports format problems through its return value instead.
                var text = File.ReadAllText( file );
                if( !JsonQueuesStatusesParser.TryParse( text, out queueStatuses ) ) {
                    Console.Error.WriteLine( "The input file was in an invalid format." );
                    queueStatuses = null;
                    return false;
                }
                return true;
            } catch( Exception e ) {
                Console.Error.WriteLine( "Failed to read input file: {0}", e.Message );
                queueStatuses = null;
                return false;
            }
        }

        private static bool TryCreateQueueStatusRule( string file, out IQueueStatusRule rule ) {
            Exception exception;

            try {
                // Read failures land in the outer catch, while validation and rule-building errors
                // come back through the exception out parameter. The factory reads the schema
                // before its own try block, so a schema load failure also ends up in the outer
                // catch.
                var text = File.ReadAllText( file );
                if( !XmlQueueStatusRuleFactory.TryCreate( text, out rule, out exception ) ) {
                    if( exception != null ) {
                        Console.Error.WriteLine( "Failed to read rules: {0}", exception.Message );
                    } else {
                        Console.Error.WriteLine( "Failed to read rules." );
                    }
                    rule = null;
                    return false;
                }
                return true;
            } catch( Exception e ) {
                Console.Error.WriteLine( "Failed to read rules: {0}", e.Message );
                rule = null;
                return false;
            }
        }
    }
}
