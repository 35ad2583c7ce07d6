/*
 * Applies its inner rule only to a queue whose name equals the configured one and reports
 * NotApplicable for every other queue. The comparison ignores case using the invariant culture, so
 * "Orders" matches "ORDERS". It compares whole names, so "Orders" does not match "Orders2". All
 * instances share one comparer.
 */
using System;
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal sealed class QueueNameRule : IQueueStatusRule {
        private static readonly StringComparer m_queueNameComparer = StringComparer.InvariantCultureIgnoreCase;

        private readonly string m_queueName;
        private readonly IQueueStatusRule m_innerRule;

        internal QueueNameRule( string queueName, IQueueStatusRule innerRule ) {
            m_queueName = queueName;
            m_innerRule = innerRule;
        }

        RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
            var queueNameMatch = m_queueNameComparer.Equals( m_queueName, queue.Name );
            if( queueNameMatch ) {
                var result = m_innerRule.Evaluate( queue, logger );
                return result;
            }
            return RuleResult.NotApplicable;
        }
    }
}
