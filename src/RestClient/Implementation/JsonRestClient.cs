using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Polly;
using Polly.Registry;
using System.Dynamic;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using ixronex.Libraries.Abstractions.Interfaces;
using ixronex.Libraries.RestClient.Models;

namespace ixronex.Libraries.RestClient;

/// <summary>
/// An abstract rest client for json content.
/// </summary>
public abstract class JsonRestClient : IJsonRestClient
{
    #region Constants

    /// <summary>
    /// Content media type.
    /// </summary>
    protected const string MediaType = "application/json";

    #endregion Constants

    #region Properties

    /// <inheritdoc cref="IRestClient.AutoEnsureStatusCode"/>
    public bool AutoEnsureStatusCode { get; set; } = true;

    /// <inheritdoc cref="IRestClient.Encoding"/>
    public Encoding Encoding { get; set; } = Encoding.UTF8;

    /// <inheritdoc cref="IJsonRestClient.SerializerOptions"/>
    public JsonSerializerOptions SerializerOptions { get; set; } = new JsonSerializerOptions
    {
        PropertyNameCaseInsensitive = true,
        AllowTrailingCommas = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
    };

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="options">Options for the rest client.</param>
    public JsonRestClient(HttpClient httpClient, JsonRestClientOptions options)
    {
        HttpClient = httpClient;
        this.Options = options;
        // OptionsAvailable is virtual and runs from the base constructor. A derived override
        // therefore executes before the derived constructor body, while its fields still hold
        // their defaults. When a chained constructor assigns Logger afterwards, Logger is still
        // null here.
        OptionsAvailable();
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    public JsonRestClient(HttpClient httpClient) : this(httpClient, JsonRestClientOptions.Default)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="options">Options for the rest client.</param>
    /// <param name="logger">The logger instance.</param>
    public JsonRestClient(HttpClient httpClient, JsonRestClientOptions options, ILogger<JsonRestClient> logger) : this(httpClient, options)
    {
        // Assigned after the chained constructor has already called OptionsAvailable, so that hook
        // sees a null Logger on this path.
        Logger = logger;
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="options">Options for the rest client.</param>
    /// <param name="serviceProvider">A <see cref="IServiceProvider"/> instance that is able to resolve further runtime dependencies.</param>
    public JsonRestClient(HttpClient httpClient, JsonRestClientOptions options, IServiceProvider serviceProvider)
    {
        HttpClient = httpClient;
        this.Options = options;
        ServiceProvider = serviceProvider;
        // ServiceProvider is set before the hook runs, but Logger is not.
        OptionsAvailable();
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="options">Options for the rest client.</param>
    /// <param name="serviceProvider">A <see cref="IServiceProvider"/> instance that is able to resolve further runtime dependencies.</param>
    /// <param name="logger">The logger instance.</param>
    public JsonRestClient(HttpClient httpClient, JsonRestClientOptions options, IServiceProvider serviceProvider, ILogger<JsonRestClient> logger) : this(httpClient, options, serviceProvider)
    {
        // As in the other logger constructors, OptionsAvailable has already run before Logger is
        // set.
        Logger = logger;
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="logger">The logger instance.</param>
    public JsonRestClient(HttpClient httpClient, ILogger<JsonRestClient> logger) : this(httpClient, JsonRestClientOptions.Default, logger)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="serviceProvider">A <see cref="IServiceProvider"/> instance that is able to resolve further runtime dependencies.</param>
    /// <param name="logger">The logger instance.</param>
    public JsonRestClient(HttpClient httpClient, IServiceProvider serviceProvider, ILogger<JsonRestClient> logger) : this(httpClient, JsonRestClientOptions.Default, serviceProvider, logger)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="key">The key for a keyed services registration that provides a configured <see cref="HttpClient"/>.</param>
    /// <param name="serviceProvider">A <see cref="IServiceProvider"/> instance that is able to resolve further runtime dependencies.</param>
    public JsonRestClient(string key, IServiceProvider serviceProvider) : this(key, JsonRestClientOptions.Default, serviceProvider)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and default options.
    /// </summary>
    /// <param name="key">The key for a keyed services registration that provides a configured <see cref="HttpClient"/>.</param>
    /// <param name="options">Options for the rest client.</param>
    /// <param name="serviceProvider">A <see cref="IServiceProvider"/> instance that is able to resolve further runtime dependencies.</param>
    /// <exception cref="ApplicationException">Thrown if no client is registered for the given key or no logger can be resolved.</exception>
    public JsonRestClient(string key, JsonRestClientOptions options, IServiceProvider serviceProvider)
    {
        ServiceProvider = serviceProvider;
        // GetKeyedService returns null when nothing is registered under the key. That null becomes
        // an ApplicationException naming the key.
        HttpClient = serviceProvider.GetKeyedService<HttpClient>(key) ?? throw new ApplicationException($"No HTTP client with key {key} configured.");
        Logger = serviceProvider.GetRequiredService<ILogger<JsonRestClient>>() ?? throw new ApplicationException("No logger was configured.");
        Options = options;
        // Unlike the other constructors, this path sets ServiceProvider and Logger before the hook
        // runs, so an override can use both.
        OptionsAvailable();
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="options">Options for the rest client.</param>
    /// <param name="logger">The logger instance.</param>
    public JsonRestClient(HttpClient httpClient, IOptionsSnapshot<JsonRestClientOptions> options, ILogger<JsonRestClient> logger) : this(httpClient, options.Value, logger)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and options.
    /// </summary>
    /// <param name="httpClient">The backing <see cref="HttpClient"/> that performs REST calls.</param>
    /// <param name="options">Options for the rest client.</param>
    /// <param name="logger">The logger instance.</param>
    /// <param name="serviceProvider">A <see cref="IServiceProvider"/> instance that is able to resolve further runtime dependencies.</param>
    public JsonRestClient(HttpClient httpClient, IOptionsSnapshot<JsonRestClientOptions> options, ILogger<JsonRestClient> logger, IServiceProvider serviceProvider) : this(httpClient, options.Value, serviceProvider, logger)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="JsonRestClient"/> with the given http client instance and options.
    /// </summary>
    /// <param name="key">The key for a keyed services registration that provides a configured <see cref="HttpClient"/>.</param>
    /// <param name="options">Options for the rest client.</param>
    /// <param name="serviceProvider">A <see cref="IServiceProvider"/> instance that is able to resolve further runtime dependencies.</param>
    public JsonRestClient(string key, IOptionsSnapshot<JsonRestClientOptions> options, IServiceProvider serviceProvider) : this(key, options.Value, serviceProvider)
    {
    }

    #endregion Constructors

    #region Methods

    /// <inheritdoc cref="IRestClient.AddHeaderValue(string, string)"/>
    public void AddHeaderValue(string headerName, string headerValue)
    {
        // DefaultRequestHeaders belong to the HttpClient, so the header goes on every later
        // request sent through that instance, including requests from other holders of it. Adding
        // a name that already exists appends another value instead of replacing it.
        HttpClient.DefaultRequestHeaders.Add(headerName, headerValue);
    }

    /// <inheritdoc cref="IRestClient.ChangeBaseAddress(Uri)" />
    public void ChangeBaseAddress(Uri uri)
    {
        // HttpClient throws InvalidOperationException if BaseAddress is changed after the instance
        // has started its first request.
        HttpClient.BaseAddress = uri;
    }

    /// <inheritdoc cref="IRestClient.GetAsync{TResult}(string)"/>
    public async Task<TResult?> GetAsync<TResult>(string relativeUrl)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Get);
    }

    /// <summary>
    /// Template method that is called whenever a response is received from the target.
    /// </summary>
    /// <param name="message"></param>
    /// <remarks>
    /// Do not rely on the HTTP instance, as there is no guarantee what actions may has already happened with the instance.
    /// </remarks>
    protected virtual Task AfterResponseReveivedAsync(HttpResponseMessage message)
    {
        // Runs inside the try block of RunDefaultAsync, once per attempt when a pipeline retries.
        // An exception from it is wrapped in HttpRequestException.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Template method that is called before a server request is performed.
    /// </summary>
    /// <param name="message"></param>
    protected virtual Task BeforeRequestAsync(HttpRequestMessage message)
    {
        // Runs once per attempt when a pipeline retries, and outside the try block, so its
        // exceptions are not wrapped.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Creates a <see cref="HttpRequestMessage" /> instance to be used in <see cref="RunDefaultAsync(string, HttpMethod, HttpContent, CancellationToken)" />.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">HTTP method.</param>
    /// <param name="requestBody">Optional content.</param>
    /// <returns>A prefilled instance of <see cref="HttpRequestMessage" />.</returns>
    protected virtual HttpRequestMessage CreateRequestMessage(string relativeUrl, HttpMethod method, string? requestBody)
    {
        var result = new HttpRequestMessage(method, relativeUrl);
        // A null or empty body leaves Content unset, so neither a body nor a content type is sent.
        if (!String.IsNullOrEmpty(requestBody))
        {
            result.Content = new StringContent(requestBody, Encoding, MediaType);
        }

        return result;
    }

    /// <summary>
    /// Creates a <see cref="HttpRequestMessage" /> instance to be used in <see cref="RunDefaultAsync(string, HttpMethod, HttpContent, CancellationToken)" />.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">HTTP method.</param>
    /// <param name="requestBody">Optional content.</param>
    /// <returns>A prefilled instance of <see cref="HttpRequestMessage" />.</returns>
    protected virtual HttpRequestMessage CreateRequestMessage(string relativeUrl, HttpMethod method, HttpContent? requestBody)
    {
        return new HttpRequestMessage(method, relativeUrl)
        {
            Content = requestBody,
        };
    }

    /// <summary>
    /// Creates a <see cref="HttpRequestMessage" /> instance to be used in <see cref="RunDefaultAsync(string, HttpMethod, CancellationToken)" />.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <param name="method">HTTP method.</param>
    /// <returns>A prefilled instance of <see cref="HttpRequestMessage" />.</returns>
    protected virtual HttpRequestMessage CreateRequestMessage(string relativeUrl, HttpMethod method)
    {
        return new HttpRequestMessage(method, relativeUrl);
    }

    /// <summary>
    /// Creates a copy of a <see cref="HttpRequestMessage" /> that was already sent, so that <see cref="RunResilientAsync(HttpRequestMessage)" /> can send it again.
    /// </summary>
    /// <param name="message">The message to copy.</param>
    /// <returns>A new instance of <see cref="HttpRequestMessage" /> with the same method, address, version, content, headers and options.</returns>
    protected virtual HttpRequestMessage CopyRequestMessage(HttpRequestMessage message)
    {
        // The copy takes the same HttpContent instance rather than a duplicate, so content headers
        // travel with it and are not copied separately below.
        var result = new HttpRequestMessage(message.Method, message.RequestUri)
        {
            Content = message.Content,
            Version = message.Version,
            VersionPolicy = message.VersionPolicy,
        };
        foreach (var header in message.Headers)
        {
            // Values are taken over without validation, so a value that was itself added without
            // validation is not rejected when copied.
            result.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        foreach (var option in message.Options)
        {
            // Options are copied by key name. The key is rebuilt with an object type so any value
            // type can be stored, and readers using the original typed key still find the value
            // under the same name.
            result.Options.Set(new HttpRequestOptionsKey<object?>(option.Key), option.Value);
        }

        return result;
    }

    /// <summary>
    /// Template method called when options are available to the client.
    /// </summary>
    protected virtual void OptionsAvailable()
    {
    }

    /// <summary>
    /// Runs the default logic to send a request to the server. This is executed when no resiliency pipeline or policies are configured.
    /// </summary>
    /// <param name="message">The message to send.</param>
    /// <param name="cancellationToken">Token that cancels the request, such as the one a resilience pipeline hands on.</param>
    protected virtual async ValueTask<HttpResponseMessage> RunDefaultAsync(HttpRequestMessage message, CancellationToken cancellationToken = default)
    {
        // This hook runs before the try block, so an exception from it is not wrapped and reaches
        // the caller or the pipeline exactly as thrown.
        await BeforeRequestAsync(message);
        // The catch filter lets cancellation through unwrapped, so a timeout strategy that
        // cancelled the token can recognise its own OperationCanceledException. Every other
        // failure becomes an HttpRequestException, which the default retry handling retries. This
        // includes a failure thrown by AfterResponseReveivedAsync.
        try
        {
            var result = await HttpClient.SendAsync(message, cancellationToken);
            await AfterResponseReveivedAsync(result);
            return result;
        }
        catch (Exception e) when (!cancellationToken.IsCancellationRequested)
        {
            throw new HttpRequestException("Could not perform request.", e);
        }
    }

    /// <summary>
    /// Runs the default logic to send a request to the server. This is executed when no resiliency pipeline or policies are configured.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the API endpoint.</param>
    /// <param name="method">The HTTP method to use.</param>
    /// <param name="cancellationToken">Token that cancels the request, such as the one a resilience pipeline hands on.</param>
    /// <returns>The unformatted response body.</returns>
    protected virtual async ValueTask<HttpResponseMessage> RunDefaultAsync(string relativeUrl, HttpMethod method, CancellationToken cancellationToken = default)
    {
        var message = CreateRequestMessage(relativeUrl, method);
        return await RunDefaultAsync(message, cancellationToken);
    }

    /// <summary>
    /// Sends a request to the server. This method uses different approaches depending on the configured resiliency policy.
    /// </summary>
    /// <param name="relativeUrl">Relative url to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <returns>The servers response.</returns>
    protected virtual async Task<HttpResponseMessage> SendRequestAsync(string relativeUrl, HttpMethod method)
    {
        HttpResponseMessage result;
        if (Options.Resiliency != null)
        {
            result = await RunResilientAsync(relativeUrl, method);
        }
        else
        {
            result = await RunDefaultAsync(relativeUrl, method);
        }

        return result;
    }

    /// <summary>
    /// Sends a request to the server. This method uses different approaches depending on the configured resiliency policy.
    /// </summary>
    /// <param name="message">The <see cref="HttpRequestMessage"/> to use to perform the request.</param>
    /// <returns>The servers response.</returns>
    protected virtual async Task<HttpResponseMessage> SendRequestAsync(HttpRequestMessage message)
    {
        HttpResponseMessage result;
        if (Options.Resiliency != null)
        {
            result = await RunResilientAsync(message);
        }
        else
        {
            result = await RunDefaultAsync(message);
        }

        return result;
    }

    /// <summary>
    /// Sends a request to the server. This method uses different approaches depending on the configured resiliency policy.
    /// </summary>
    /// <param name="relativeUrl">Relative url to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="requestBody">Content to send along.</param>
    /// <returns>The servers response.</returns>
    protected virtual async Task<HttpResponseMessage> SendRequestAsync(string relativeUrl, HttpMethod method, string requestBody)
    {
        // The string is always wrapped in content, even when empty. The string overload of
        // CreateRequestMessage, by contrast, drops an empty body.
        var content = new StringContent(requestBody, Encoding, MediaTypeHeaderValue.Parse(MediaType));
        return await SendRequestAsync(relativeUrl, method, content);
    }

    /// <summary>
    /// Sends a request to the server. This method uses different approaches depending on the configured resiliency policy.
    /// </summary>
    /// <param name="relativeUrl">Relative url to the endpoint.</param>
    /// <param name="method">The HTTP method.</param>
    /// <param name="content"><see cref="HttpContent"/> instance to send along.</param>
    /// <returns>The servers response.</returns>
    protected virtual async Task<HttpResponseMessage> SendRequestAsync(string relativeUrl, HttpMethod method, HttpContent content)
    {
        HttpResponseMessage result;
        if (Options.Resiliency != null)
        {
            result = await RunResilientAsync(relativeUrl, method, content);
        }
        else
        {
            result = await RunDefaultAsync(relativeUrl, method, content);
        }

        return result;
    }

    /// <summary>
    /// The Json rest client options.
    /// </summary>
    protected JsonRestClientOptions Options { get; }

    /// <summary>
    /// The backing http client.
    /// </summary>
    protected HttpClient HttpClient { get; }

    /// <summary>
    /// Framework service provider.
    /// </summary>
    protected IServiceProvider? ServiceProvider { get; }

    /// <summary>
    /// The client logger.
    /// </summary>
    protected ILogger? Logger { get; }

    /// <inheritdoc cref="IJsonRestClient.PerformDynamicRequestAsync(string, HttpMethod, string)"/>
    public async Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync(string relativeUrl, HttpMethod method, string requestBody)
    {
        var response = await SendRequestAsync(relativeUrl, method, requestBody);
        // RunDefaultAsync has already invoked AfterResponseReveivedAsync for this response. On
        // this path the hook therefore runs a second time for the same response.
        await AfterResponseReveivedAsync(response);
        // EnsureSuccessStatusCode throws HttpRequestException for any status outside 200 to 299,
        // and it does so before HandleResponseAsync runs. OnErrorAsync is therefore only reached
        // when AutoEnsureStatusCode is false.
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        var result = await response.Content.ReadAsStringAsync();
        await HandleResponseAsync(response, result);
        // This call uses the default serializer options, not SerializerOptions. The top-level JSON
        // must be an object. A body of null gives a null result, while an array, a scalar or an
        // empty body throws JsonException.
        var parsedResult = JsonSerializer.Deserialize<ExpandoObject>(result);

        return parsedResult?.ToDictionary(t => t.Key, t =>
        {
            if (t.Value is JsonElement element)
            {
                return element;
            }

            // Values of an ExpandoObject built by System.Text.Json are expected to be JsonElement.
            // Any other value maps to a default JsonElement, whose ValueKind is Undefined.
            return new JsonElement();
        });
    }

    /// <inheritdoc cref="IJsonRestClient.PerformDynamicRequestAsync(string, HttpMethod)"/>
    public async Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync(string relativeUrl, HttpMethod method)
    {
        // Deserializes through SerializerOptions straight into the dictionary, unlike the
        // body-taking overloads that go through ExpandoObject.
        return await PerformRequestAsync<IDictionary<string, JsonElement>>(relativeUrl, method);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformDynamicRequestAsync{TRequest}(string, HttpMethod, TRequest)"/>
    public async Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync<TRequest>(string relativeUrl, HttpMethod method, TRequest? requestItem)
    {
        return await PerformRequestAsync<IDictionary<string, JsonElement>?, TRequest?>(relativeUrl, method, requestItem);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformDynamicRequestAsync(HttpRequestMessage)"/>
    public async Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync(HttpRequestMessage requestMessage)
    {
        var response = await SendRequestAsync(requestMessage);
        // As in the string-body overload, the hook runs here a second time for the same response.
        await AfterResponseReveivedAsync(response);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        var result = await response.Content.ReadAsStringAsync();
        await HandleResponseAsync(response, result);
        var parsedResult = JsonSerializer.Deserialize<ExpandoObject>(result);

        return parsedResult?.ToDictionary(t => t.Key, t =>
        {
            if (t.Value is JsonElement element)
            {
                return element;
            }

            return new JsonElement();
        });
    }

    /// <inheritdoc cref="IJsonRestClient.PerformDynamicRequestAsync{TRequest}(string, HttpMethod, HttpContent)"/>
    public async Task<IDictionary<string, JsonElement>?> PerformDynamicRequestAsync<TRequest>(string relativeUrl, HttpMethod method, HttpContent requestContent)
    {
        return await PerformRequestAsync<IDictionary<string, JsonElement>>(relativeUrl, method, requestContent);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformOnewayRequestAsync(string, HttpMethod)"/>
    public async Task<HttpResponseMessage> PerformOnewayRequestAsync(string relativeUrl, HttpMethod method)
    {
        var response = await SendRequestAsync(relativeUrl, method);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        await HandleResponseAsync(response);

        return response;
    }

    /// <inheritdoc cref="IJsonRestClient.PerformOnewayRequestAsync(string, HttpMethod, string)"/>
    public async Task<HttpResponseMessage> PerformOnewayRequestAsync(string relativeUrl, HttpMethod method, string requestBody)
    {
        var response = await SendRequestAsync(relativeUrl, method, requestBody);
        // The hook has already run inside RunDefaultAsync and runs again here for the same
        // response.
        await AfterResponseReveivedAsync(response);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        await HandleResponseAsync(response);
        return response;
    }

    /// <inheritdoc cref="IJsonRestClient.PerformOnewayRequestAsync{TRequest}(string, HttpMethod, TRequest)"/>
    public async Task<HttpResponseMessage> PerformOnewayRequestAsync<TRequest>(string relativeUrl, HttpMethod method, TRequest requestItem)
    {
        // HttpContent passed through the generic overload is sent as it is instead of being
        // serialized to JSON.
        if (requestItem is HttpContent content)
        {
            return await PerformOnewayRequestAsync(relativeUrl, method, content);
        }

        // A null item is serialized to the JSON literal null and sent, whereas
        // PerformRequestAsync{TResult, TRequest} rejects a null item.
        var body = JsonSerializer.Serialize(requestItem, SerializerOptions);
        return await PerformOnewayRequestAsync(relativeUrl, method, body);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformOnewayRequestAsync(string, HttpMethod, HttpContent)"/>
    public async Task<HttpResponseMessage> PerformOnewayRequestAsync(string relativeUrl, HttpMethod method, HttpContent requestContent)
    {
        var response = await SendRequestAsync(relativeUrl, method, requestContent);
        // The hook has already run inside RunDefaultAsync and runs again here for the same
        // response.
        await AfterResponseReveivedAsync(response);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        await HandleResponseAsync(response);
        return response;
    }

    /// <inheritdoc cref="IJsonRestClient.PerformOnewayRequestAsync(HttpRequestMessage)"/>
    public async Task<HttpResponseMessage> PerformOnewayRequestAsync(HttpRequestMessage requestMessage)
    {
        var response = await SendRequestAsync(requestMessage);

        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        await HandleResponseAsync(response);

        return response;
    }

    /// <inheritdoc cref="IJsonRestClient.PerformRequestAsync{TResult, TRequest}(string, HttpMethod, TRequest)"/>
    public async Task<TResult?> PerformRequestAsync<TResult, TRequest>(string relativeUrl, HttpMethod method, TRequest requestItem)
    {
        // HttpContent passed as the request item bypasses serialization and goes to the content
        // overload.
        if (requestItem is HttpContent content)
        {
            return await PerformRequestAsync<TResult>(relativeUrl, method, content);
        }

        // Serialize always returns a string for a value, so body is null only for a null item,
        // which is rejected with ArgumentException.
        var body = requestItem is null ? null : JsonSerializer.Serialize(requestItem, SerializerOptions);
        return body is null ? throw new ArgumentException("The given instance could not be converted to JSON.", nameof(requestItem)) :
            await PerformRequestAsync<TResult>(relativeUrl, method, body);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformRequestAsync{TResult}(string, HttpMethod, HttpContent)"/>
    public async Task<TResult?> PerformRequestAsync<TResult>(string relativeUrl, HttpMethod method, HttpContent requestContent)
    {
        var response = await SendRequestAsync(relativeUrl, method, requestContent);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        var result = await response.Content.ReadAsStringAsync();
        await HandleResponseAsync(response, result);
        // The response body must be JSON that fits TResult. A literal null yields default, while
        // an empty body, such as that of a 204 response, throws JsonException.
        return JsonSerializer.Deserialize<TResult>(result, SerializerOptions);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformRequestAsync{TResult}(string, HttpMethod)"/>
    public async Task<TResult?> PerformRequestAsync<TResult>(string relativeUrl, HttpMethod method)
    {
        var response = await SendRequestAsync(relativeUrl, method);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        var result = await response.Content.ReadAsStringAsync();
        await HandleResponseAsync(response, result);
        return JsonSerializer.Deserialize<TResult>(result, SerializerOptions);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformRequestAsync{TResult}(string, HttpMethod, string)"/>
    public async Task<TResult?> PerformRequestAsync<TResult>(string relativeUrl, HttpMethod method, string requestBody)
    {
        var response = await SendRequestAsync(relativeUrl, method, requestBody);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        var result = await response.Content.ReadAsStringAsync();
        await HandleResponseAsync(response, result);
        return JsonSerializer.Deserialize<TResult>(result, SerializerOptions);
    }

    /// <inheritdoc cref="IJsonRestClient.PerformRequestAsync{TResult}(HttpRequestMessage)"/>
    public async Task<TResult?> PerformRequestAsync<TResult>(HttpRequestMessage message)
    {
        var response = await SendRequestAsync(message);
        if (AutoEnsureStatusCode)
        {
            response.EnsureSuccessStatusCode();
        }

        var result = await response.Content.ReadAsStringAsync();
        await HandleResponseAsync(response, result);
        return JsonSerializer.Deserialize<TResult>(result, SerializerOptions);
    }

    /// <summary>
    /// Template method for the behavior on an error response.
    /// </summary>
    /// <param name="response">The server response.</param>
    /// <param name="content">The actual content.</param>
    protected virtual Task OnErrorAsync(HttpResponseMessage response, string? content = null)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Template method for the behavior on a success response.
    /// </summary>
    /// <param name="response">The server response.</param>
    /// <param name="content">The actual content.</param>
    protected virtual Task OnSuccessAsync(HttpResponseMessage response, string? content = null)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs the default logic to send a request to the server. This is executed when no resiliency pipeline or policies are configured.
    /// </summary>
    /// <param name="relativeUrl">Relative URL to the API endpoint.</param>
    /// <param name="method">The HTTP method to use.</param>
    /// <param name="requestContent"><see cref="HttpContent"/> instance to share with the server.</param>
    /// <param name="cancellationToken">Token that cancels the request, such as the one a resilience pipeline hands on.</param>
    /// <returns>The unformatted response body.</returns>
    protected virtual async ValueTask<HttpResponseMessage> RunDefaultAsync(string relativeUrl, HttpMethod method, HttpContent requestContent, CancellationToken cancellationToken = default)
    {
        var message = CreateRequestMessage(relativeUrl, method, requestContent);
        await BeforeRequestAsync(message);

        // Same wrapping rule as the message overload: cancellation passes through unwrapped, and
        // any other failure, including one from AfterResponseReveivedAsync, becomes an
        // HttpRequestException.
        try
        {
            // The logged address comes from GetAbsoluteUri, while SendAsync resolves the request
            // address against BaseAddress itself.
            Logger?.LogDebug("Sending request to {Address}.", GetAbsoluteUri(message.RequestUri));
            var result = await HttpClient.SendAsync(message, cancellationToken);
            Logger?.LogDebug("Received resoine from {Address} with code {StatusCode}.", GetAbsoluteUri(message.RequestUri), result.StatusCode);
            await AfterResponseReveivedAsync(result);
            return result;
        }
        catch (Exception e) when (!cancellationToken.IsCancellationRequested)
        {
            throw new HttpRequestException("Could not perform request.", e);
        }
    }

    /// <summary>
    /// Returns the <see cref="Uri"/> instance based on the given relative one.
    /// </summary>
    /// <param name="relativeUri">The relative uri.</param>
    /// <returns>A combined uri based on the relative one that can be used in applications other than the <see cref="HttpClient"/> instance.</returns>
    private Uri? GetAbsoluteUri(Uri? relativeUri)
    {
        return relativeUri is not null ? relativeUri.IsAbsoluteUri ? relativeUri : new($"{HttpClient.BaseAddress}{relativeUri}") : null;
    }

    /// <summary>
    /// Handles the raw response and checks for success status codes.
    /// </summary>
    /// <param name="response">The response from the endpoint.</param>
    /// <param name="content">The actual content.</param>
    private async Task HandleResponseAsync(HttpResponseMessage response, string? content = null)
    {
        // Success means a status code from 200 to 299. When AutoEnsureStatusCode is true, callers
        // have already thrown on other codes, so the error branch runs only when it is false.
        if (response.IsSuccessStatusCode)
        {
            await OnSuccessAsync(response, content);
        }
        else
        {
            await OnErrorAsync(response, content);
        }
    }

    /// <summary>
    /// Retrieves the complete configured resiliency logic.
    /// </summary>
    /// <returns>A configured <see cref="ResiliencePipeline"/> instance.</returns>
    /// <exception cref="ApplicationException">Thrown if not configured or the pipeline could not be retrieved from DI.</exception>
    protected virtual ResiliencePipeline GetResiliencyPipeline()
    {
        // Last retrieved pipeline is stored in cache.
        if (ResiliencePipeline != null)
        {
            return ResiliencePipeline;
        }

        if (Options.Resiliency is null)
        {
            throw new ApplicationException("No resiliency congigured in options.");
        }

        // A pipeline is configured via DI.
        if (!String.IsNullOrEmpty(Options.Resiliency.PollyServiceKey))
        {
            if (ServiceProvider == null)
            {
                throw new ApplicationException("The PollyServiceKey is configured but no service provider was passed.");
            }
            // GetRequiredService throws if no ResiliencePipelineProvider<string> is registered,
            // before the key is ever looked at.
            var pipeline = ServiceProvider.GetRequiredService<ResiliencePipelineProvider<string>>();
            if (!pipeline.TryGetPipeline(Options.Resiliency.PollyServiceKey, out var resiliencePipeline))
            {
                throw new ApplicationException($"Could not retrieve resilience pipeline with key '{Options.Resiliency.PollyServiceKey}' from DI.");
            }

            return resiliencePipeline;
        }

        // Strategies run in the order they are added, and the first one added is outermost. The
        // rate limiter admits the whole call once. The timeout spans all retry attempts and their
        // delays. The circuit breaker, added last, sees each single attempt. Reordering these
        // calls changes those scopes.
        var resiliencyPipeline = new ResiliencePipelineBuilder();
        // Configure rate limiting
        if (Options.Resiliency.RateLimiter != null)
        {
            Logger?.LogDebug("Configuring rate limiter.");
            resiliencyPipeline.AddRateLimiter(Options.Resiliency.RateLimiter);
        }

        if (Options.Resiliency.UseTimeoutPolicy)
        {
            Logger?.LogDebug("Configuring timeout policy.");
            var timeoutStrategy = new Polly.Timeout.TimeoutStrategyOptions()
            {
                Timeout = TimeSpan.FromSeconds(Options.Resiliency.TimeoutSeconds),
                OnTimeout = OnTimeoutAsync,
            };
            resiliencyPipeline.AddTimeout(timeoutStrategy);
        }

        if (Options.Resiliency.UseRetryPolicy)
        {
            Logger?.LogDebug("Configuring retry policy.");
            // No ShouldHandle is set, so Polly retries on any exception except
            // OperationCanceledException. A response with an error status code is a result, not an
            // exception, so it is returned without a retry. The circuit breaker below uses the
            // same default.
            var retryStrategyOptions = new Polly.Retry.RetryStrategyOptions()
            {
                MaxRetryAttempts = Options.Resiliency.RetryCount,
                OnRetry = OnRetryAsync,
                DelayGenerator = GetRetryWaitTimeAsync,
            };
            resiliencyPipeline.AddRetry(retryStrategyOptions);
        }

        if (Options.Resiliency.UseCircuitBreakerPolicy)
        {
            Logger?.LogDebug("Configuring circuit breaker.");
            // A failure ratio of 1 opens the breaker only when every call sampled in its window
            // failed. MinimumThroughput makes it wait for at least CircuitBreakerFailureThreshold
            // calls first. With a threshold of 5, five failures within the window open it, while a
            // single success among them keeps it closed.
            var circuitBreakerOptions = new Polly.CircuitBreaker.CircuitBreakerStrategyOptions()
            {
                BreakDuration = TimeSpan.FromSeconds(Options.Resiliency.CircuitBreakerDurationSeconds),
                FailureRatio = 1,
                MinimumThroughput = Options.Resiliency.CircuitBreakerFailureThreshold,
                OnOpened = OnCircuitBreakerOpened,
                OnHalfOpened = OnCircuitBreakerHalfOpened,
                OnClosed = OnCircuitBreakerReset,
            };
            resiliencyPipeline.AddCircuitBreaker(circuitBreakerOptions);
        }

        // Polly validates the strategy options here. Out-of-range values from the resiliency
        // options therefore throw on the first resilient request, not at construction. The built
        // pipeline is kept, so later changes to the strategy settings have no effect on this
        // instance. Two concurrent first calls may each build a pipeline, and the later assignment
        // is kept.
        ResiliencePipeline = resiliencyPipeline.Build();

        return ResiliencePipeline;
    }

    /// <summary>
    /// Retrieves the wait time for the next retry attempt.
    /// </summary>
    /// <param name="args">Arguments used to retrieve the time.</param>
    /// <returns>Wait time for the next attempt.</returns>
    protected virtual ValueTask<TimeSpan?> GetRetryWaitTimeAsync(Polly.Retry.RetryDelayGeneratorArguments<object> args)
    {
        // Exponential backoff: RetryTimeoutBase raised to the attempt number, in seconds, plus 0
        // to 99 ms of random jitter so parallel clients do not retry in step. Polly counts the
        // first retry as attempt 0, so with a base of 2 the waits are about 1 s, 2 s and 4 s. The
        // null-forgiving operator holds because this delegate is only attached when Resiliency is
        // set.
        var result = TimeSpan.FromSeconds(Math.Pow(Options.Resiliency!.RetryTimeoutBase, args.AttemptNumber)) + TimeSpan.FromMilliseconds(Random.Shared.Next(0, 100));
        Logger?.LogDebug("Configuring retry time to {RetryTime}.", result);
        return ValueTask.FromResult<TimeSpan?>(result);
    }

    /// <summary>
    /// Template method called when the breaker switches to half open state.
    /// </summary>
    protected virtual ValueTask OnCircuitBreakerHalfOpened(Polly.CircuitBreaker.OnCircuitHalfOpenedArguments args)
    {
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Template method called when the breaker is opened.
    /// </summary>
    protected virtual ValueTask OnCircuitBreakerOpened(Polly.CircuitBreaker.OnCircuitOpenedArguments<object> args)
    {
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Template method called when the breaker is reset to closed.
    /// </summary>
    protected virtual ValueTask OnCircuitBreakerReset(Polly.CircuitBreaker.OnCircuitClosedArguments<object> args)
    {
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Template method called when a retry operation is performed.
    /// </summary>
    protected virtual ValueTask OnRetryAsync(Polly.Retry.OnRetryArguments<object> args)
    {
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Template method called when a timeout occured.
    /// </summary>
    protected virtual ValueTask OnTimeoutAsync(Polly.Timeout.OnTimeoutArguments args)
    {
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Uses the configured resiliency features to send a request.
    /// </summary>
    /// <param name="relativeUrl">Relative url to the API.</param>
    /// <param name="method">HTTP method.</param>
    /// <returns>The raw HTTP response.</returns>
    /// <exception cref="ApplicationException">Thrown if no configured resiliency could be executed.</exception>
    /// <remarks>
    /// Polly is currently limited to deliver a primed <see cref="ValueTask"/> when no result is returned. The configured logic is executed anyway.
    /// </remarks>
    protected virtual async ValueTask<HttpResponseMessage> RunResilientAsync(string relativeUrl, HttpMethod method)
    {
        // Each attempt creates a fresh request message from the URL, so no copy is needed. The
        // pipeline's token is passed on so that a timeout can cancel a send in progress.
        return await GetResiliencyPipeline().ExecuteAsync<HttpResponseMessage>(async token => await RunDefaultAsync(relativeUrl, method, token)) ?? throw new ApplicationException("Could not execute HTTP request.");
    }

    /// <summary>
    /// Uses the configured resiliency features to send a request.
    /// </summary>
    /// <param name="message">The <see cref="HttpRequestMessage"/> instance to use.</param>
    /// <returns>The raw HTTP response.</returns>
    /// <exception cref="ApplicationException">Thrown if no configured resiliency could be executed.</exception>
    /// <remarks>
    /// Polly is currently limited to deliver a primed <see cref="ValueTask"/> when no result is returned. The configured logic is executed anyway.
    /// </remarks>
    protected virtual async ValueTask<HttpResponseMessage> RunResilientAsync(HttpRequestMessage message)
    {
        var attempts = 0;
        // HttpClient throws if the same request message instance is sent a second time. Only the
        // first attempt therefore uses the caller's message, and every retry sends a copy. The
        // counter lives in the closure and is incremented once per attempt.
        return await GetResiliencyPipeline().ExecuteAsync<HttpResponseMessage>(async token => await RunDefaultAsync(attempts++ == 0 ? message : CopyRequestMessage(message), token)) ?? throw new ApplicationException("Could not execute HTTP request.");
    }

    /// <summary>
    /// Uses the configured resiliency features to send a request.
    /// </summary>
    /// <param name="relativeUrl">Relative url to the API.</param>
    /// <param name="method">HTTP method.</param>
    /// <param name="requestBody">Content of the request.</param>
    /// <returns>The raw HTTP response.</returns>
    /// <exception cref="ApplicationException">Thrown if no configured resiliency could be executed.</exception>
    /// <remarks>
    /// Polly is currently limited to deliver a primed <see cref="ValueTask"/> when no result is returned. The configured logic is executed anyway.
    /// </remarks>
    protected virtual async ValueTask<HttpResponseMessage> RunResilientAsync(string relativeUrl, HttpMethod method, HttpContent requestBody)
    {
        // Each attempt creates a new request message but gives it the same HttpContent instance as
        // the first attempt.
        return await GetResiliencyPipeline().ExecuteAsync<HttpResponseMessage>(async token => await RunDefaultAsync(relativeUrl, method, requestBody, token)) ?? throw new ApplicationException("Could not execute HTTP request.");
    }

    /// <summary>
    /// The last built resilience pipeline which is reused for subsequent requests.
    /// </summary>
    protected ResiliencePipeline? ResiliencePipeline { get; private set; }

    #endregion Methods

    #region IDeleteable implementations

    /// <inheritdoc cref="IJsonRestClient.DeleteAsync{TResult}(string, string?)"/>
    public async Task<TResult?> DeleteAsync<TResult>(string relativeUrl, string? requestBody)
    {
        // A null or empty body sends DELETE without content through the body-less overload.
        if (String.IsNullOrEmpty(requestBody))
        {
            return await DeleteAsync<TResult>(relativeUrl);
        }

        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Delete, requestBody);
    }

    /// <inheritdoc cref="IJsonRestClient.DeleteAsync{TResult, TRequest}(string, TRequest)"/>
    public async Task<TResult?> DeleteAsync<TResult, TRequest>(string relativeUrl, TRequest request)
    {
        return await PerformRequestAsync<TResult, TRequest>(relativeUrl, HttpMethod.Delete, request);
    }

    /// <inheritdoc cref="IJsonRestClient.DeleteAsync{TResult}(string, HttpContent)" />
    public async Task<TResult?> DeleteAsync<TResult>(string relativeUrl, HttpContent requestContent)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Delete, requestContent);
    }

    /// <inheritdoc cref="IJsonRestClient.DeleteAsync{TResult}(string)"/>
    public async Task<TResult?> DeleteAsync<TResult>(string relativeUrl)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Delete);
    }

    /// <inheritdoc cref="IJsonRestClient.DeleteEmptyAsync{TRequest}(string, TRequest)"/>
    public async Task<HttpResponseMessage> DeleteEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Delete, requestItem);
    }

    /// <inheritdoc cref="IJsonRestClient.DeleteEmptyAsync(string, string)" />
    public async Task<HttpResponseMessage> DeleteEmptyAsync(string relativeUrl, string requestBody)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Delete, requestBody);
    }

    /// <inheritdoc cref="IJsonRestClient.DeleteEmptyAsync(string, HttpContent)" />
    public async Task<HttpResponseMessage> DeleteEmptyAsync(string relativeUrl, HttpContent requestContent)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Delete, requestContent);
    }

    #endregion IDeleteable implementations

    #region IPatchable implementations

    /// <inheritdoc cref="IJsonRestClient.PatchAsync{TResult}(string, string)"/>
    public async Task<TResult?> PatchAsync<TResult>(string relativeUrl, string requestBody)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Patch, requestBody);
    }

    /// <inheritdoc cref="IJsonRestClient.PatchAsync{TResult, TRequest}(string, TRequest)"/>
    public async Task<TResult?> PatchAsync<TResult, TRequest>(string relativeUrl, TRequest request)
    {
        return await PerformRequestAsync<TResult, TRequest>(relativeUrl, HttpMethod.Patch, request);
    }

    /// <inheritdoc cref="IJsonRestClient.PatchAsync{TResult}(string, HttpContent)" />
    public async Task<TResult?> PatchAsync<TResult>(string relativeUrl, HttpContent requestContent)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Patch, requestContent);
    }

    /// <inheritdoc cref="IJsonRestClient.PatchAsync{TResult}(string)"/>
    public async Task<TResult?> PatchAsync<TResult>(string relativeUrl)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Patch);
    }

    /// <inheritdoc cref="IJsonRestClient.PatchEmptyAsync{TRequest}(string, TRequest)"/>
    public async Task<HttpResponseMessage> PatchEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Patch, requestItem);
    }

    /// <inheritdoc cref="IJsonRestClient.PatchEmptyAsync(string, string)" />
    public async Task<HttpResponseMessage> PatchEmptyAsync(string relativeUrl, string requestBody)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Patch, requestBody);
    }

    /// <inheritdoc cref="IJsonRestClient.PatchEmptyAsync(string, HttpContent)" />
    public async Task<HttpResponseMessage> PatchEmptyAsync(string relativeUrl, HttpContent requestContent)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Patch, requestContent);
    }

    #endregion IPatchable implementations

    #region IPostable implementations

    /// <inheritdoc cref="IJsonRestClient.PostAsync{TResult}(string, string)"/>
    public async Task<TResult?> PostAsync<TResult>(string relativeUrl, string requestBody)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Post, requestBody);
    }

    /// <inheritdoc cref="IJsonRestClient.PostAsync{TResult, TRequest}(string, TRequest)"/>
    public async Task<TResult?> PostAsync<TResult, TRequest>(string relativeUrl, TRequest request)
    {
        return await PerformRequestAsync<TResult, TRequest>(relativeUrl, HttpMethod.Post, request);
    }

    /// <inheritdoc cref="IJsonRestClient.PostAsync{TResult}(string, HttpContent)" />
    public async Task<TResult?> PostAsync<TResult>(string relativeUrl, HttpContent requestContent)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Post, requestContent);
    }

    /// <inheritdoc cref="IJsonRestClient.PostAsync{TResult}(string)"/>
    public async Task<TResult?> PostAsync<TResult>(string relativeUrl)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Post);
    }

    /// <inheritdoc cref="IJsonRestClient.PostEmptyAsync{TRequest}(string, TRequest)"/>
    public async Task<HttpResponseMessage> PostEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Post, requestItem);
    }

    /// <inheritdoc cref="IJsonRestClient.PostEmptyAsync(string, string)" />
    public async Task<HttpResponseMessage> PostEmptyAsync(string relativeUrl, string requestBody)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Post, requestBody);
    }

    #endregion IPostable implementations

    #region IPuttable implementations

    /// <inheritdoc cref="IJsonRestClient.PutAsync{TResult, TRequest}(string, TRequest)"/>
    public async Task<TResult?> PutAsync<TResult, TRequest>(string relativeUrl, TRequest request)
    {
        return await PerformRequestAsync<TResult, TRequest>(relativeUrl, HttpMethod.Put, request);
    }

    /// <inheritdoc cref="IJsonRestClient.PutAsync{TResult}(string, HttpContent)" />
    public async Task<TResult?> PutAsync<TResult>(string relativeUrl, HttpContent requestContent)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Put, requestContent);
    }

    /// <inheritdoc cref="IJsonRestClient.PutAsync{TResult}(string, string)"/>
    public async Task<TResult?> PutAsync<TResult>(string relativeUrl, string requestBody)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Put, requestBody);
    }

    /// <inheritdoc cref="IJsonRestClient.PutAsync{TResult}(string)"/>
    public async Task<TResult?> PutAsync<TResult>(string relativeUrl)
    {
        return await PerformRequestAsync<TResult>(relativeUrl, HttpMethod.Put);
    }

    /// <inheritdoc cref="IJsonRestClient.PutEmptyAsync{TRequest}(string, TRequest)"/>
    public async Task<HttpResponseMessage> PutEmptyAsync<TRequest>(string relativeUrl, TRequest requestItem)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Put, requestItem);
    }

    /// <inheritdoc cref="IJsonRestClient.PutEmptyAsync(string, HttpContent)" />
    public async Task<HttpResponseMessage> PutEmptyAsync(string relativeUrl, HttpContent requestContent)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Put, requestContent);
    }

    /// <inheritdoc cref="IJsonRestClient.PutEmptyAsync(string, string)" />
    public async Task<HttpResponseMessage> PutEmptyAsync(string relativeUrl, string requestBody)
    {
        return await PerformOnewayRequestAsync(relativeUrl, HttpMethod.Put, requestBody);
    }

    #endregion IPuttable implementations
}
