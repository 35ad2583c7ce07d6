/*
 * Immutable record of one queue as read from the input: its name, its message count and the MaxAge
 * it reports.
 */
using System;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Queues {
    internal sealed class QueueStatus {
        internal readonly string Name;
        internal readonly long QueueLength;
        internal readonly TimeSpan MaxAge;

        internal QueueStatus( string name, long queueLength, TimeSpan maxAge ) {
            Name = name;
            QueueLength = queueLength;
            MaxAge = maxAge;
        }
    }
}
