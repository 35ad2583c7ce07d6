/*
 * Reads queue statuses from JSON shaped as a root object whose "JobTypes" array holds objects with
 * a string "Name", an integer "QueueLength" and a "MaxAge" time span. Parsing is all or nothing:
 * the helpers return null at the first malformed entry, and TryParse turns that null, or any
 * thrown exception, into false. An empty array is valid and gives an empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Queues {
    internal static class JsonQueuesStatusesParser {
        /// <summary>
        /// The catch-all covers both malformed JSON text and value conversion failures thrown
        /// inside TryGetValue.
        /// </summary>
        internal static bool TryParse( string json, out IEnumerable<QueueStatus> queueStatuses ) {
            JObject rootObj;
            try {
                rootObj = JObject.Parse( json );
                queueStatuses = ParseRoot( rootObj );
                return queueStatuses != null;
            } catch {
                queueStatuses = null;
                return false;
            }
        }

        private static IEnumerable<QueueStatus> ParseRoot( JObject rootObj ) {
            JToken jobTypesToken;
            if( !rootObj.TryGetValue( "JobTypes", out jobTypesToken ) ) {
                return null;
            }

            var jobTypesArray = jobTypesToken as JArray;
            if( jobTypesArray == null ) {
                return null;
            }

            var queueStatuses = ParseJobTypes( jobTypesArray );
            return queueStatuses;
        }

        private static IEnumerable<QueueStatus> ParseJobTypes( JArray queuesArray ) {
            var result = new List<QueueStatus>();

            for( var i = 0; i < queuesArray.Count; i += 1 ) {
                var queueToken = queuesArray[i];
                // One bad element rejects the whole input rather than skipping that queue.
                if( queueToken == null ) {
                    return null;
                }

                var queueObj = queueToken as JObject;
                if( queueObj == null ) {
                    return null;
                }

                var queueStatus = ParseJobType( queueObj );
                if( queueStatus == null ) {
                    return null;
                }

                result.Add( queueStatus );
            }

            return result;
        }

        private static QueueStatus ParseJobType( JObject queueObject ) {
            string name;
            if( !TryGetValue( queueObject, "Name", JTokenType.String, out name ) ) {
                return null;
            }

            long queueLength;
            if( !TryGetValue( queueObject, "QueueLength", JTokenType.Integer, out queueLength ) ) {
                return null;
            }

            // serialized using a timespan custom format
            // with encodes a timespan as hh:mm:ss
            // the simple way to deserialize this format is to interpret it as
            // a string then re-parse it as a timespan
            string maxAgeString;
            TimeSpan maxAge;
            // A native TimeSpan token is tried first. Otherwise a string such as "01:30:00"
            // becomes 1 hour 30 minutes, while a missing MaxAge or unparsable text rejects the
            // queue.
            if( !TryGetValue( queueObject, "MaxAge", JTokenType.TimeSpan, out maxAge ) ) {
                if( TryGetValue( queueObject, "MaxAge", JTokenType.String, out maxAgeString ) ) {
                    if( !TimeSpan.TryParse( maxAgeString, out maxAge ) ) {
                        return null;
                    }
                } else {
                    return null;
                }
            }

            var queueStatus = new QueueStatus( name, queueLength, maxAge );
            return queueStatus;
        }

        /// <summary>
        /// The token type must match exactly, so a QueueLength written as 5.0 (a Float token) or
        /// "5" (a String token) is rejected rather than converted. A missing property likewise
        /// returns false with the default value.
        /// </summary>
        private static bool TryGetValue<T>( JObject obj, string propertyName, JTokenType tokenType, out T value ) {
            JToken token;
            if( !obj.TryGetValue( propertyName, out token ) ) {
                value = default( T );
                return false;
            }
            if( token.Type != tokenType ) {
                value = default(T);
                return false;
            }

            value = token.Value<T>(); // this operation could fail
            return true;
        }
    }
}
