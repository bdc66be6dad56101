/*
 * Holds the JSON REST client's options; only the resiliency settings so far, plus a shared default
 * instance.
 */
using System.Text.Json;

namespace ixronex.Libraries.RestClient.Models
{
    public class JsonRestClientOptions
    {
        /// <summary>
        /// Stays null unless assigned, since the constructor sets nothing.
        /// </summary>
        public ResiliencyOptions Resiliency { get; set; }

        /// <summary>
        /// One shared, non-readonly instance, so changing it or its properties affects every caller
        /// that uses Default.
        /// </summary>
        public static JsonRestClientOptions Default =
            new JsonRestClientOptions();

        public JsonRestClientOptions()
        {
            // Nothing to do here.
        }
    }
}
