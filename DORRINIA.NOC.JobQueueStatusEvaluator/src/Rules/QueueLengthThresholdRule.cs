/*
 * Marks a queue Unhealthy when its QueueLength reaches a fixed threshold, and logs the count. The
 * comparison is inclusive: with a threshold of 100, a length of 100 is Unhealthy and 99 is
 * Healthy. A threshold of 0 marks every queue with a non-negative length Unhealthy.
 */
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal sealed class QueueLengthThresholdRule : IQueueStatusRule {
        private readonly long m_queueLength;

        internal QueueLengthThresholdRule( long queueLength ) {
            m_queueLength = queueLength;
        }

        RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
            if( queue.QueueLength >= m_queueLength ) {
                logger.WriteLine(
                    "The queue \"{0}\" contains {1} messages and exceeds the queue length threshold of {2}.",
                    queue.Name,
                    queue.QueueLength,
                    m_queueLength
                );
                return RuleResult.Unhealthy;
            }
            return RuleResult.Healthy;
        }
    }
}
