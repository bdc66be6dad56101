using System.Text.Json;

namespace ixronex.Libraries.Abstractions.Interfaces;

/// <summary>
/// A client that talks to a REST API with JSON content.
/// </summary>
public interface IJsonRestClient : IRestClient
{
    #region Properties

    /// <summary>
    /// Options used to serialize request items and deserialize response bodies.
    /// </summary>
    JsonSerializerOptions SerializerOptions { get; set; }

    #endregion Properties

    #region DELETE

    /// <summary>
    /// Performs a DELETE request with the given JSON body, or without a body if it is empty.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send, or <c>null</c> or empty for none.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> DeleteAsync<TResult>(string relativeUrl, string? requestBody);

    /// <summary>
    /// Performs a DELETE request with the given item serialized as JSON body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="request">The item to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> DeleteAsync<TResult, TRequest>(string relativeUrl, TRequest request);

    /// <summary>
    /// Performs a DELETE request with the given content.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> DeleteAsync<TResult>(string relativeUrl, HttpContent requestContent);

    /// <summary>
    /// Performs a DELETE request without a body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> DeleteAsync<TResult>(string relativeUrl);

    /// <summary>
    /// Performs a DELETE request with the given item serialized as JSON body, without reading the response body.
    /// </summary>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestItem">The item to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> DeleteEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem);

    /// <summary>
    /// Performs a DELETE request with the given JSON body, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> DeleteEmptyAsync(string relativeUrl, string requestBody);

    /// <summary>
    /// Performs a DELETE request with the given content, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> DeleteEmptyAsync(string relativeUrl, HttpContent requestContent);

    #endregion DELETE

    #region PATCH

    /// <summary>
    /// Performs a PATCH request with the given JSON body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PatchAsync<TResult>(string relativeUrl, string requestBody);

    /// <summary>
    /// Performs a PATCH request with the given item serialized as JSON body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="request">The item to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PatchAsync<TResult, TRequest>(string relativeUrl, TRequest request);

    /// <summary>
    /// Performs a PATCH request with the given content.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PatchAsync<TResult>(string relativeUrl, HttpContent requestContent);

    /// <summary>
    /// Performs a PATCH request without a body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PatchAsync<TResult>(string relativeUrl);

    /// <summary>
    /// Performs a PATCH request with the given item serialized as JSON body, without reading the response body.
    /// </summary>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestItem">The item to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PatchEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem);

    /// <summary>
    /// Performs a PATCH request with the given JSON body, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PatchEmptyAsync(string relativeUrl, string requestBody);

    /// <summary>
    /// Performs a PATCH request with the given content, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PatchEmptyAsync(string relativeUrl, HttpContent requestContent);

    #endregion PATCH

    #region POST

    /// <summary>
    /// Performs a POST request with the given JSON body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PostAsync<TResult>(string relativeUrl, string requestBody);

    /// <summary>
    /// Performs a POST request with the given item serialized as JSON body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="request">The item to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PostAsync<TResult, TRequest>(string relativeUrl, TRequest request);

    /// <summary>
    /// Performs a POST request with the given content.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PostAsync<TResult>(string relativeUrl, HttpContent requestContent);

    /// <summary>
    /// Performs a POST request without a body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PostAsync<TResult>(string relativeUrl);

    /// <summary>
    /// Performs a POST request with the given item serialized as JSON body, without reading the response body.
    /// </summary>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestItem">The item to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PostEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem);

    /// <summary>
    /// Performs a POST request with the given JSON body, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PostEmptyAsync(string relativeUrl, string requestBody);

    #endregion POST

    #region PUT

    /// <summary>
    /// Performs a PUT request with the given item serialized as JSON body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="request">The item to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PutAsync<TResult, TRequest>(string relativeUrl, TRequest request);

    /// <summary>
    /// Performs a PUT request with the given content.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PutAsync<TResult>(string relativeUrl, HttpContent requestContent);

    /// <summary>
    /// Performs a PUT request with the given JSON body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PutAsync<TResult>(string relativeUrl, string requestBody);

    /// <summary>
    /// Performs a PUT request without a body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PutAsync<TResult>(string relativeUrl);

    /// <summary>
    /// Performs a PUT request with the given item serialized as JSON body, without reading the response body.
    /// </summary>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestItem">The item to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PutEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem);

    /// <summary>
    /// Performs a PUT request with the given content, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PutEmptyAsync(string relativeUrl, HttpContent requestContent);

    /// <summary>
    /// Performs a PUT request with the given JSON body, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PutEmptyAsync(string relativeUrl, string requestBody);

    #endregion PUT

    #region Generic requests

    /// <summary>
    /// Performs a request with the given item serialized as JSON body and deserializes the response body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <typeparam name="TRequest">Type of the request item; an <see cref="HttpContent"/> is sent unchanged.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestItem">The item to send.</param>
    /// <returns>The deserialized response body.</returns>
    /// <exception cref="ArgumentException">Thrown if the item is <c>null</c>.</exception>
    Task<TResult?> PerformRequestAsync<TResult, TRequest>(string relativeUrl, HttpMethod method, TRequest requestItem);

    /// <summary>
    /// Performs a request with the given content and deserializes the response body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PerformRequestAsync<TResult>(string relativeUrl, HttpMethod method, HttpContent requestContent);

    /// <summary>
    /// Performs a request without a body and deserializes the response body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PerformRequestAsync<TResult>(string relativeUrl, HttpMethod method);

    /// <summary>
    /// Performs a request with the given JSON body and deserializes the response body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PerformRequestAsync<TResult>(string relativeUrl, HttpMethod method, string requestBody);

    /// <summary>
    /// Sends the given request message and deserializes the response body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="message">The request message to send.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> PerformRequestAsync<TResult>(HttpRequestMessage message);

    /// <summary>
    /// Performs a request without a body, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PerformOnewayRequestAsync(string relativeUrl, HttpMethod method);

    /// <summary>
    /// Performs a request with the given JSON body, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PerformOnewayRequestAsync(string relativeUrl, HttpMethod method, string requestBody);

    /// <summary>
    /// Performs a request with the given item serialized as JSON body, without reading the response body.
    /// </summary>
    /// <typeparam name="TRequest">Type of the request item; an <see cref="HttpContent"/> is sent unchanged.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestItem">The item to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PerformOnewayRequestAsync<TRequest>(string relativeUrl, HttpMethod method, TRequest requestItem);

    /// <summary>
    /// Performs a request with the given content, without reading the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PerformOnewayRequestAsync(string relativeUrl, HttpMethod method, HttpContent requestContent);

    /// <summary>
    /// Sends the given request message, without reading the response body.
    /// </summary>
    /// <param name="requestMessage">The request message to send.</param>
    /// <returns>The raw HTTP response.</returns>
    Task<HttpResponseMessage> PerformOnewayRequestAsync(HttpRequestMessage requestMessage);

    /// <summary>
    /// Performs a request with the given JSON body and returns the properties of the JSON object in the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestBody">The JSON body to send.</param>
    /// <returns>The properties of the response object by name.</returns>
    Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync(string relativeUrl, HttpMethod method, string requestBody);

    /// <summary>
    /// Performs a request without a body and returns the properties of the JSON object in the response body.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <returns>The properties of the response object by name.</returns>
    Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync(string relativeUrl, HttpMethod method);

    /// <summary>
    /// Performs a request with the given item serialized as JSON body and returns the properties of the JSON object in the response body.
    /// </summary>
    /// <typeparam name="TRequest">Type of the request item.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestItem">The item to send.</param>
    /// <returns>The properties of the response object by name.</returns>
    Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync<TRequest>(string relativeUrl, HttpMethod method, TRequest? requestItem);

    /// <summary>
    /// Sends the given request message and returns the properties of the JSON object in the response body.
    /// </summary>
    /// <param name="requestMessage">The request message to send.</param>
    /// <returns>The properties of the response object by name.</returns>
    Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync(HttpRequestMessage requestMessage);

    /// <summary>
    /// Performs a request with the given content and returns the properties of the JSON object in the response body.
    /// </summary>
    /// <typeparam name="TRequest">Not used.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestContent">The content to send unchanged.</param>
    /// <returns>The properties of the response object by name.</returns>
    Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync<TRequest>(string relativeUrl, HttpMethod method, HttpContent requestContent);

    #endregion Generic requests
}
