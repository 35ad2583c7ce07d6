/*
 * Contract for every rule: judge one queue and write any explanation to the given writer.
 */
using System.IO;
using DORRINIA.NOC.JobQueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal interface IQueueStatusRule {
        RuleResult Evaluate( QueueStatus queue, TextWriter logger );
    }
}
