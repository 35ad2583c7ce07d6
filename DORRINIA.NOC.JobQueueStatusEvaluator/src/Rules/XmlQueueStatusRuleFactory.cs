/*
 * Builds the rule tree from XML. The text is validated against the rules schema while it loads.
 * Each child of the root then becomes a top-level rule ("queue" name filter, "regex" name filter
 * or "default"), and each of these wraps an evaluation rule ("all", "any", "maxAge" or
 * "queueLength"). Several top-level rules are combined into a chained rule, so the first one that
 * applies decides each queue. Errors from validation through unsupported elements are caught in
 * TryCreate and returned as an exception instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal static class XmlQueueStatusRuleFactory {
        /// <summary>
        /// Element names are matched in this namespace; a rule element outside it falls through to
        /// the unsupported-rule error.
        /// </summary>
        private static readonly string XmlNs = "http://schemas.talsatro.com/noc/jobQueueStatusEvaluator/rules";

        internal static bool TryCreate( string xml, out IQueueStatusRule rule, out Exception exception ) {
            // The schema is read before the try block, so a failure loading it propagates to the
            // caller instead of coming back through the exception out parameter.
            var xmlSchema = RulesXmlSchema.XmlSchema;

            try {
                using( var xmlStream = new StringReader( xml ) ) {
                    var xmlReaderSettings = new XmlReaderSettings();
                    xmlReaderSettings.Schemas.Add( xmlSchema );
                    // With schema validation on, an invalid document throws during XDocument.Load
                    // and is caught below.
                    xmlReaderSettings.ValidationType = ValidationType.Schema;

                    using( var reader = XmlReader.Create( xmlStream, xmlReaderSettings ) ) {
                        var document = XDocument.Load( reader );

                        // Parse runs inside the try, so exceptions from building rules are also
                        // reported through the out parameter.
                        rule = Parse( document );
                        exception = null;
                        return true;
                    }
                }
            } catch( Exception e ) {
                rule = null;
                exception = e;
                return false;
            }
        }

        private static IQueueStatusRule Parse( XDocument document ) {
            var rulesE = document.Root;

            // CreateRules is a lazy iterator, and ToArray forces it here, so unsupported elements
            // throw now, inside TryCreate's try. A single rule is used as it is. Zero or several
            // rules go into a chained rule; an empty chain reports every queue NotApplicable.
            var rules = CreateRules( rulesE ).ToArray();
            if( rules.Length == 1 ) {
                var rule = rules[0];
                return rule;
            }

            var chainedRule = new ChainedQueueStatusRule( rules );
            return chainedRule;
        }

        private static IEnumerable<IQueueStatusRule> CreateRules( XElement rulesE ) {
            // Document order becomes evaluation order. A "default" element yields an evaluation
            // rule that never returns NotApplicable, so any rule listed after it is never
            // consulted.
            foreach( var queueE in rulesE.Elements() ) {
                if( queueE.Name.Equals( XName.Get( "queue", XmlNs )) ) {
                    var rule = CreateQueueNameRule( queueE );
                    yield return rule;
                } else if( queueE.Name.Equals( XName.Get( "regex", XmlNs ) ) ) {
                    var rule = CreateQueueNameRegexRule( queueE );
                    yield return rule;
                } else if( queueE.Name.Equals( XName.Get( "default", XmlNs ) ) ) {
                    var rule = CreateDefaultRule( queueE );
                    yield return rule;
                } else {
                    var message = "Rule not supported: {0}".FormatInvariant( queueE.Name.LocalName );
                    throw new NotImplementedException( message );
                }
            }
        }

        private static IQueueStatusRule CreateQueueNameRule( XElement ruleE ) {
            var nameA = ruleE.Attribute( "name" );
            var name = nameA.Value;

            // Only the first child element is used. If the element has none, First throws, and
            // TryCreate reports that as a failure.
            var evaluationRuleE = ruleE.Elements().First();
            var evaluationRule = CreateEvaluationRule( evaluationRuleE );

            var rule = new QueueNameRule( name, evaluationRule );
            return rule;
        }

        private static IQueueStatusRule CreateQueueNameRegexRule( XElement ruleE ) {
            var patternA = ruleE.Attribute( "pattern" );
            var pattern = patternA.Value;

            // The pattern is unanchored and ignores case. An invalid pattern throws
            // ArgumentException, which TryCreate catches.
            var regex = new Regex( pattern, RegexOptions.Singleline | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase );

            var evaluationRuleE = ruleE.Elements().First();
            var evaluationRule = CreateEvaluationRule( evaluationRuleE );

            var rule = new QueueNameRegexRule( regex, evaluationRule );
            return rule;
        }

        /// <summary>
        /// No name filter is added, so the returned rule judges every queue that reaches it.
        /// </summary>
        private static IQueueStatusRule CreateDefaultRule( XElement ruleE ) {
            var evaluationRuleE = ruleE.Elements().First();
            var evaluationRule = CreateEvaluationRule( evaluationRuleE );
            return evaluationRule;
        }

        private static IQueueStatusRule CreateEvaluationRule( XElement ruleE ) {
            if( ruleE.Name.Equals( XName.Get( "all", XmlNs ) ) ) {
                var rule = CreateAllRule( ruleE );
                return rule;
            }
            if( ruleE.Name.Equals( XName.Get( "any", XmlNs ) ) ) {
                var rule = CreateAnyRule( ruleE );
                return rule;
            }
            if( ruleE.Name.Equals( XName.Get( "maxAge", XmlNs ) ) ) {
                var rule = CreateMaxAgeThresholdRule( ruleE );
                return rule;
            }
            if( ruleE.Name.Equals( XName.Get( "queueLength", XmlNs ) ) ) {
                var rule = CreateQueueLengthThresholdRule( ruleE );
                return rule;
            }

            var message = "Rule not supported: {0}".FormatInvariant( ruleE.Name.LocalName );
            throw new NotImplementedException( message );
        }

        private static IQueueStatusRule CreateAllRule( XElement ruleE ) {
            // Each child element is converted recursively, so "all" and "any" can nest. An element
            // with no children gives an empty array.
            var rules = ruleE.Elements()
                .Select( CreateEvaluationRule )
                .ToArray();
            var rule = new AllQueueStatusRule( rules );
            return rule;
        }

        private static IQueueStatusRule CreateAnyRule( XElement ruleE ) {
            var rules = ruleE.Elements()
                .Select( CreateEvaluationRule )
                .ToArray();
            var rule = new AnyQueueStatusRule( rules );
            return rule;
        }

        private static IQueueStatusRule CreateQueueLengthThresholdRule( XElement ruleE ) {
            var thresholdA = ruleE.Attribute( "threshold" );
            var threshold = long.Parse( thresholdA.Value ); // schema ensures valid long value
            var rule = new QueueLengthThresholdRule( threshold );
            return rule;
        }

        private static IQueueStatusRule CreateMaxAgeThresholdRule( XElement ruleE ) {
            var thresholdA = ruleE.Attribute( "threshold" );
            // The threshold text uses TimeSpan format, e.g. "00:15:00" for fifteen minutes. A
            // malformed value throws, and TryCreate catches it.
            var threshold = System.TimeSpan.Parse( thresholdA.Value );
            var rule = new MaxAgeThresholdRule( threshold );
            return rule;
        }
    }
}
