/*
 * Marks a queue Unhealthy when its MaxAge reaches a fixed threshold, and logs why. The comparison
 * is inclusive: with a 00:10:00 threshold, exactly 00:10:00 is Unhealthy and 00:09:59 is Healthy.
 * This rule never returns NotApplicable.
 */
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal sealed class MaxAgeThresholdRule : IQueueStatusRule {
        private readonly System.TimeSpan m_maxAge;

        internal MaxAgeThresholdRule( System.TimeSpan maxAge ) {
            m_maxAge = maxAge;
        }

        RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
            if( queue.MaxAge >= m_maxAge ) {
                logger.WriteLine(
                    "The queue \"{0}\" contains a message with age {1} and exceeds the max age threshold of {2}.",
                    queue.Name,
                    queue.MaxAge,
                    m_maxAge
                );
                return RuleResult.Unhealthy;
            }
            return RuleResult.Healthy;
        }
    }
}
