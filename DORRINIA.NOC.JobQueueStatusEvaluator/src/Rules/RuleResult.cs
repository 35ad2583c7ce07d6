/*
 * Outcome of a rule; NotApplicable means the rule did not judge the queue.
 */
namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal enum RuleResult {
        Healthy = 0,
        Unhealthy = 1,
        NotApplicable = 2
    }
}
