using System.Threading.RateLimiting;

namespace ixronex.Libraries.RestClient.Models
{
    public class ResiliencyOptions
    {
        /// <summary>
        /// Builds a new instance on every read, so changing the returned object never alters what
        /// later reads of Default return.
        /// </summary>
        public static ResiliencyOptions Default
        {
            get
            {
                return new ResiliencyOptions();
            }
        }

        public string PollyServiceKey { get; set; }

        /// <summary>
        /// The timeout, retry and circuit breaker switches all start false, and RateLimiter and
        /// PollyServiceKey start null.
        /// </summary>
        public bool UseTimeoutPolicy { get; set; } = false;

        public bool UseRetryPolicy { get; set; } = false;

        public bool UseCircuitBreakerPolicy { get; set; } = false;

        /// <summary>
        /// Optionaler Rate-Limiter für die Resilience-Pipeline.
        /// </summary>
        public RateLimiter RateLimiter { get; set; }

        /// <summary>
        /// Number of retries for failed requests.
        /// </summary>
        public int RetryCount { get; set; } = 3;

        /// <summary>
        /// Base timeout in seconds for retry attempts.
        /// </summary>
        public int RetryTimeoutBase { get; set; } = 2;

        /// <summary>
        /// Number of exceptions allowed before circuit breaker opens.
        /// </summary>
        public int CircuitBreakerFailureThreshold { get; set; } = 5;

        /// <summary>
        /// Seconds the circuit breaker remains open after tripping.
        /// </summary>
        public int CircuitBreakerDurationSeconds { get; set; } = 30;

        /// <summary>
        /// Timeout duration in seconds for requests.
        /// </summary>
        public int TimeoutSeconds { get; set; } = 30;
    }
}
