/*
 * Tries rules in order and returns the first Healthy or Unhealthy result, so earlier rules take
 * precedence. A NotApplicable result, such as from a name filter that did not match, passes the
 * queue to the next rule. If no rule applies, or the array is empty, the result is NotApplicable,
 * which the processor does not count.
 */
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal sealed class ChainedQueueStatusRule : IQueueStatusRule {
        private readonly IQueueStatusRule[] m_rules;

        internal ChainedQueueStatusRule( IQueueStatusRule[] rules ) {
            m_rules = rules;
        }

        RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
            for( var i = 0; i < m_rules.Length; i += 1 ) {
                var rule = m_rules[i];
                var result = rule.Evaluate( queue, logger );
                switch( result ) {
                case RuleResult.Healthy:
                case RuleResult.Unhealthy:
                    // rule applied
                    return result;
                }
            }

            // no rule applied
            return RuleResult.NotApplicable;
        }
    }
}
