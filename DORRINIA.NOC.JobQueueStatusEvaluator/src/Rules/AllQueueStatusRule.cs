/*
 * Combines child rules so that a queue is Unhealthy only when no child reports Healthy;
 * NotApplicable children are ignored. Children log into a private buffer that is copied to the
 * caller's writer only on an Unhealthy outcome, so healthy queues produce no output.
 */
using System.IO;
using System.Text;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal sealed class AllQueueStatusRule : IQueueStatusRule {
        private readonly IQueueStatusRule[] m_rules;

        internal AllQueueStatusRule( IQueueStatusRule[] rules ) {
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
        /// Every child is evaluated, with no early exit. For example, Unhealthy, NotApplicable,
        /// Unhealthy gives Unhealthy, while any single Healthy gives Healthy. With no children, or
        /// only NotApplicable ones, the flag stays true and the result is Unhealthy. This method
        /// never returns NotApplicable.
        /// </summary>
        private RuleResult EvaluateRules( QueueStatus queue, StringWriter logger ) {
            bool isUnhealthy = true;

            for( var i = 0; i < m_rules.Length; i += 1 ) {
                var rule = m_rules[i];
                var result = rule.Evaluate( queue, logger );
                switch( result ) {
                case RuleResult.Healthy:
                    isUnhealthy = false;
                    break;
                }
            }

            if( isUnhealthy ) {
                return RuleResult.Unhealthy;
            }
            return RuleResult.Healthy;
        }
    }
}
