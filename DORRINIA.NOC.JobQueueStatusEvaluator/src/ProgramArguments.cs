/*
 * Turns the command-line arguments into the two required file paths using a Mono.Options option
 * set. The parser and the usage printer build that set from the same definitions, so the accepted
 * options and the printed help stay in step. Parsing fails, with a message for the user, on
 * malformed options, leftover arguments or a missing path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Options;

namespace DORRINIA.NOC.JobQueueStatusEvaluator {
    internal sealed class ProgramArguments {
        /// <summary>
        /// Path of the JSON file holding queue statuses; the parser only builds this object when
        /// both paths are non-empty.
        /// </summary>
        internal readonly string Input;
        internal readonly string Rules;

        internal ProgramArguments( string input, string rules ) {
            Input = input;
            Rules = rules;
        }
    }

    internal sealed class ProgramArgumentsParser {
        /// <summary>
        /// The trailing "=" makes each option require a value. The setters run during Parse, so if
        /// an option is repeated, the later value overwrites the earlier one.
        /// </summary>
        private static OptionSet CreateOptionSet( Action<string> inputSetter, Action<string> rulesSetter ) {
            var os = new OptionSet();

            os.Add( "input=", "The file which defines the job queues statuses.", inputSetter );
            os.Add( "rules=", "The file which defines the rules.", rulesSetter );

            return os;
        }

        internal static bool TryParse( string[] args, out ProgramArguments programArguments, out string invalidArgumentsMessage ) {
            string input = null;
            string rules = null;

            var os = CreateOptionSet(
                val => input = val,
                val => rules = val
            );

            List<string> extraneousArgs;
            try {
                // Parse returns the arguments it did not recognize and throws OptionException for
                // problems such as an option missing its value.
                extraneousArgs = os.Parse( args );
            } catch( OptionException e ) {
                invalidArgumentsMessage = string.Format( "Invalid arguments: {0}", e.Message );
                programArguments = null;
                return false;
            }

            // Any leftover argument, such as a stray file name without the input option, is
            // rejected rather than ignored.
            if( extraneousArgs.Count > 0 ) {
                invalidArgumentsMessage = string.Format( "Invalid arguments: {0}", string.Join( " ", extraneousArgs ) );
                programArguments = null;
                return false;
            }

            // The option set does not enforce that an option is present, so both paths are checked
            // here.
            if( input.IsNullOrEmpty() ) {
                programArguments = null;
                invalidArgumentsMessage = "Invalid arguments: input not specified";
                return false;
            }
            if( rules.IsNullOrEmpty() ) {
                programArguments = null;
                invalidArgumentsMessage = "Invalid arguments: rules not specified";
                return false;
            }

            programArguments = new ProgramArguments( input, rules );
            invalidArgumentsMessage = null;
            return true;
        }

        internal static void PrintUsage( TextWriter writer ) {
            // The setters do nothing because only the option descriptions are needed for printing.
            var os = CreateOptionSet(
                val => { },
                val => { }
            );

            os.WriteOptionDescriptions( writer );
        }
    }
}
