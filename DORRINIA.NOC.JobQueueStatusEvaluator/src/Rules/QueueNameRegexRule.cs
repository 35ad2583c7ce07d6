/*
 * Applies its inner rule only to queues whose name matches the pattern and reports NotApplicable
 * otherwise, so a chained rule moves on. IsMatch searches anywhere in the name, so the pattern
 * "order" matches "bulk-orders" unless it is anchored with ^ and $. Case handling comes from the
 * options the factory passes.
 */
using System.IO;
using System.Text.RegularExpressions;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal sealed class QueueNameRegexRule : IQueueStatusRule {
        private readonly Regex m_queueNameRegex;
        private readonly IQueueStatusRule m_innerRule;

        internal QueueNameRegexRule( Regex queueNameRegex, IQueueStatusRule innerRule ) {
            m_queueNameRegex = queueNameRegex;
            m_innerRule = innerRule;
        }

        RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
            var isMatch = m_queueNameRegex.IsMatch( queue.Name );
            if( isMatch ) {
                var result = m_innerRule.Evaluate( queue, logger );
                return result;
            }
            return RuleResult.NotApplicable;
        }
    }
}
