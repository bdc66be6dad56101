using System.Text.Json;
using System.Text.RegularExpressions;
using ixronex.Libraries.RestClient;
using ixronex.Libraries.RestClient.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace ixronex.Libraries.RestClient.Tests;

/// <summary>
/// What the test server saw of a request.
/// </summary>
public record Echo(string Method, string Path, string? Body, string? ContentType, string? Header);

/// <summary>
/// Stands in for the server: by default answers with a JSON object naming what it received; <c>?status=N</c> sets the status.
/// </summary>
public class TestHandler(Func<HttpRequestMessage, CancellationToken, Task<HttpResponseMessage>>? respond = null) : HttpMessageHandler
{
    /// <summary>
    /// Number of requests received.
    /// </summary>
    public int Calls;

    /// <inheritdoc/>
    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Interlocked keeps the count exact when requests arrive in parallel; every attempt
        // counts, so retries raise it too.
        Interlocked.Increment(ref Calls);
        // The echo also answers when a custom responder returns a null task, so a responder can
        // handle some requests and leave the rest to the echo.
        return respond?.Invoke(request, cancellationToken) ?? EchoAsync(request);
    }

    /// <summary>
    /// Answers with what the request holds.
    /// </summary>
    public static async Task<HttpResponseMessage> EchoAsync(HttpRequestMessage request)
    {
        // The first "status=" digits anywhere in the query are used, e.g. "?status=503" gives 503;
        // a number beyond int range makes int.Parse throw.
        var status = Regex.Match(request.RequestUri!.Query, @"status=(\d+)");
        // Only the first X-Test value is kept, and a request without content gives a null body and
        // content type.
        var echo = new
        {
            method = request.Method.Method,
            path = request.RequestUri.AbsolutePath,
            body = request.Content is null ? null : await request.Content.ReadAsStringAsync(),
            contentType = request.Content?.Headers.ContentType?.ToString(),
            header = request.Headers.TryGetValues("X-Test", out var values) ? values.First() : null,
        };
        // Any parsed number is cast, even codes with no named status; the StringContent is sent as
        // text/plain, not as JSON.
        return new HttpResponseMessage(status.Success ? (System.Net.HttpStatusCode)int.Parse(status.Groups[1].Value) : System.Net.HttpStatusCode.OK)
        {
            Content = new StringContent(JsonSerializer.Serialize(echo)),
        };
    }
}

/// <summary>
/// A client as a caller derives it, noting which template methods were called.
/// </summary>
public class TestClient : JsonRestClient
{
    /// <summary>
    /// Creates a client with the given options.
    /// </summary>
    public TestClient(HttpClient httpClient, JsonRestClientOptions options) : base(httpClient, options) { }

    /// <summary>
    /// Creates a client from keyed services.
    /// </summary>
    public TestClient(string key, IServiceProvider serviceProvider) : base(key, serviceProvider) { }

    /// <summary>
    /// Creates a client from configured options.
    /// </summary>
    public TestClient(HttpClient httpClient, IOptionsSnapshot<JsonRestClientOptions> options, ILogger<JsonRestClient> logger) : base(httpClient, options, logger) { }

    /// <summary>
    /// Creates a client from configured options and services.
    /// </summary>
    public TestClient(HttpClient httpClient, IOptionsSnapshot<JsonRestClientOptions> options, ILogger<JsonRestClient> logger, IServiceProvider serviceProvider) : base(httpClient, options, logger, serviceProvider) { }

    /// <summary>
    /// Template methods called, in order.
    /// </summary>
    public List<string> Hooks { get; } = [];

    /// <inheritdoc/>
    protected override Task OnErrorAsync(HttpResponseMessage response, string? content = null)
    {
        // The content is kept in the entry so tests can check which error body reached the hook.
        Hooks.Add($"error {content}");
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    protected override Task OnSuccessAsync(HttpResponseMessage response, string? content = null)
    {
        Hooks.Add("success");
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    protected override ValueTask OnRetryAsync(Polly.Retry.OnRetryArguments<object> args)
    {
        Hooks.Add("retry");
        return ValueTask.CompletedTask;
    }

    /// <inheritdoc/>
    protected override ValueTask OnTimeoutAsync(Polly.Timeout.OnTimeoutArguments args)
    {
        Hooks.Add("timeout");
        return ValueTask.CompletedTask;
    }

    /// <inheritdoc/>
    protected override ValueTask OnCircuitBreakerOpened(Polly.CircuitBreaker.OnCircuitOpenedArguments<object> args)
    {
        Hooks.Add("opened");
        return ValueTask.CompletedTask;
    }
}

/// <summary>
/// A logger that keeps the lines it is given.
/// </summary>
public class ListLogger : ILogger<JsonRestClient>
{
    /// <summary>
    /// The formatted lines.
    /// </summary>
    public List<string> Lines { get; } = [];

    /// <inheritdoc/>
    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    /// <inheritdoc/>
    public bool IsEnabled(LogLevel logLevel) => true;

    /// <inheritdoc/>
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // Only the formatted text is kept; the level, event id and exception are not recorded
        // separately.
        Lines.Add(formatter(state, exception));
    }
}
