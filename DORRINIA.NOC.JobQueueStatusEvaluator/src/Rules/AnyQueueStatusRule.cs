/*
 * Combines child rules so that a queue is Unhealthy when any child reports Unhealthy; Healthy and
 * NotApplicable children change nothing. Child messages are buffered and forwarded to the caller's
 * writer only when the combined result is Unhealthy.
 */
using System.IO;
using System.Text;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal sealed class AnyQueueStatusRule : IQueueStatusRule {
        private readonly IQueueStatusRule[] m_rules;

        internal AnyQueueStatusRule( IQueueStatusRule[] rules ) {
            m_rules = rules;
        }

        RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
            var sb = new StringBuilder();
            using( var writer = new StringWriter( sb ) ) {
                var result = EvaluateRules( queue, writer );
                switch( result ) {
                case RuleResult.Unhealthy:
                    logger.Write( sb.ToString() );
                    break;
                }

                return result;
            }
        }

        /// <summary>
        /// All children still run, so the buffer holds a message from each failing child. For
        /// example, Healthy, Unhealthy gives Unhealthy, and no children gives Healthy. This method
        /// never returns NotApplicable.
        /// </summary>
        private RuleResult EvaluateRules( QueueStatus queue, StringWriter logger ) {
            bool isHealthy = true;

            for( var i = 0; i < m_rules.Length; i += 1 ) {
                var rule = m_rules[i];
                var result = rule.Evaluate( queue, logger );
                switch( result ) {
                case RuleResult.Unhealthy:
                    isHealthy = false;
                    break;
                }
            }

            if( isHealthy ) {
                return RuleResult.Healthy;
            }
            return RuleResult.Unhealthy;
        }
    }
}
