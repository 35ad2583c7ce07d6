/*
 * Applies one rule tree to every queue and counts the queues judged Unhealthy. Healthy and
 * NotApplicable results add nothing, so three queues with one unhealthy give 1. The rule writes
 * its own log lines to the given writer.
 */
using System.Collections.Generic;
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;
using DORRINIA.NOC.JobQueueStatusEvaluator.Rules;

namespace DORRINIA.NOC.JobQueueStatusEvaluator {
    internal static class QueueStatusRuleProcessor {
        internal static int Process( IQueueStatusRule rule, IEnumerable<QueueStatus> queueStatuses, TextWriter logger ) {
            var result = 0;

            foreach( var queue in queueStatuses ) {
                var ruleResult = rule.Evaluate( queue, logger );
                switch( ruleResult ) {
                case RuleResult.Unhealthy:
                    result++;
                    break;
                }
            }

            return result;
        }
    }
}
