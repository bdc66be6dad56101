/*
 * Tests the JSON REST client against an in-process handler that answers each request with a
 * description of it, so every assertion reads back what was actually sent: method, path, body,
 * content type and header. Each test builds its own client, through Create or through the
 * service-provider constructors, so added headers, a changed base address or a circuit breaker's
 * failure count never carry over between tests. The resilience tests plug in failing, blocking or
 * endless handlers. They then check the handler's call count and the hook names the client
 * recorded, in order.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.RateLimiting;
using ixronex.Libraries.RestClient.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Polly;
using Polly.CircuitBreaker;
using Polly.RateLimiting;
using Polly.Timeout;

namespace ixronex.Libraries.RestClient.Tests;

public class JsonRestClientTests
{
    /// <summary>
    /// The trailing slash matters: resolving items/1 against this base gives the path /items/1, as
    /// GetReadsTypedResult checks.
    /// </summary>
    private static readonly Uri BaseAddress = new("http://api.test/");

    /// <summary>
    /// The expected bodies spell this property itemName, so the client's serializer options must
    /// write camelCase names.
    /// </summary>
    private record Item(string ItemName);

    /// <summary>
    /// A fresh handler is used unless one is given. Tests that pass no resiliency settings hand the
    /// client a null Resiliency through the null-forgiving operator.
    /// </summary>
    private static TestClient Create(TestHandler? handler = null, ResiliencyOptions? resiliency = null) =>
        new(new HttpClient(handler ?? new TestHandler()) { BaseAddress = BaseAddress }, new JsonRestClientOptions { Resiliency = resiliency! });

    [Fact]
    public async Task GetReadsTypedResult()
    {
        var echo = await Create().GetAsync<Echo>("items/1");

        // A GET carries no body, so Body, content type and header all echo back as null.
        Assert.Equal(new Echo("GET", "/items/1", null, null, null), echo);
    }

    [Fact]
    public async Task SendsTypedStringAndContentBodies()
    {
        var client = Create();

        var posted = await client.PostAsync<Echo, Item>("items", new Item("a"));
        var put = await client.PutAsync<Echo>("items", "[1]");
        var patched = await client.PatchAsync<Echo>("items", new StringContent("plain"));
        // An empty string body sends the DELETE without content, which is why the echo equals that
        // of a bodiless call.
        var deleted = await client.DeleteAsync<Echo>("items/1", "");

        // A typed item is serialized with an application/json content type, while the
        // StringContent checked below keeps its own text/plain type.
        Assert.Equal(("POST", "{\"itemName\":\"a\"}"), (posted!.Method, posted.Body));
        Assert.StartsWith("application/json", posted.ContentType);
        Assert.Equal(("PUT", "[1]"), (put!.Method, put.Body));
        Assert.Equal(("PATCH", "plain", "text/plain; charset=utf-8"), (patched!.Method, patched.Body, patched.ContentType));
        Assert.Equal(new Echo("DELETE", "/items/1", null, null, null), deleted);
        await Assert.ThrowsAsync<ArgumentException>(() => client.PostAsync<Echo, Item?>("items", null));
    }

    [Fact]
    public async Task OnewayCallsGiveRawResponse()
    {
        var client = Create();

        // The Empty variants return the raw response, so the test deserializes the echo itself
        // with the client's own serializer options.
        var put = await client.PutEmptyAsync("items/1", new Item("b"));
        var options = await client.PerformOnewayRequestAsync(new HttpRequestMessage(HttpMethod.Options, "items"));

        var echo = await put.Content.ReadFromJsonAsync<Echo>(client.SerializerOptions);
        Assert.Equal(("PUT", "{\"itemName\":\"b\"}"), (echo!.Method, echo.Body));
        Assert.Equal("OPTIONS", (await options.Content.ReadFromJsonAsync<Echo>(client.SerializerOptions))!.Method);
    }

    [Fact]
    public async Task DynamicCallsGivePropertiesAsJsonElements()
    {
        var client = Create();

        var fromString = await client.PerformDynamicRequestAsync("items", HttpMethod.Post, "{}");
        var fromItem = await client.PerformDynamicRequestAsync("items", HttpMethod.Put, new Item("c"));
        var fromMessage = await client.PerformDynamicRequestAsync(new HttpRequestMessage(HttpMethod.Delete, "items/2"));
        var withoutBody = await client.PerformDynamicRequestAsync("items", HttpMethod.Get);
        var fromContent = await client.PerformDynamicRequestAsync<object>("items", HttpMethod.Post, new StringContent("{}"));

        // The echoed request body is a JSON string and is read with GetString; a call without a
        // body gives a JSON null instead.
        Assert.Equal("{}", fromString!["body"].GetString());
        Assert.Equal("{\"itemName\":\"c\"}", fromItem!["body"].GetString());
        Assert.Equal("/items/2", fromMessage!["path"].GetString());
        Assert.Equal(JsonValueKind.Null, withoutBody!["body"].ValueKind);
        Assert.Equal(("POST", "/items"), (fromContent!["method"].GetString(), fromContent["path"].GetString()));
    }

    [Fact]
    public async Task HeaderAndBaseAddressApplyToEveryCall()
    {
        var client = Create();
        client.AddHeaderValue("X-Test", "yes");
        client.ChangeBaseAddress(new Uri("http://other.test/api/"));

        var got = await client.GetAsync<Echo>("items");
        var deleted = await client.DeleteAsync<Echo>("items");

        Assert.Equal(("/api/items", "yes"), (got!.Path, got.Header));
        Assert.Equal(("/api/items", "yes"), (deleted!.Path, deleted.Header));
    }

    [Fact]
    public async Task ErrorStatusThrowsOrReachesOnError()
    {
        var client = Create();

        // While AutoEnsureStatusCode is on, a 404 throws. Once it is off, the 500 below still
        // returns the deserialized body.
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync<Echo>("items?status=404"));
        client.AutoEnsureStatusCode = false;
        var failed = await client.GetAsync<Echo>("items?status=500");
        await client.GetAsync<Echo>("items");

        Assert.Equal("/items", failed!.Path);
        // Only the two calls made after the switch left hooks: error with the response text for
        // the 500, then success for the 200. The thrown 404 call added none.
        Assert.Equal(2, client.Hooks.Count);
        Assert.StartsWith("error {\"method\":\"GET\"", client.Hooks[0]);
        Assert.Equal("success", client.Hooks[1]);
    }

    [Fact]
    public async Task ConstructsFromKeyedServices()
    {
        var logger = new ListLogger();
        // The client looks up its HttpClient by key. A key with no registration, such as unknown
        // below, makes the constructor throw ApplicationException.
        var services = new ServiceCollection()
            .AddKeyedSingleton("api", new HttpClient(new TestHandler()) { BaseAddress = BaseAddress })
            .AddSingleton<ILogger<JsonRestClient>>(logger)
            .BuildServiceProvider();

        var echo = await new TestClient("api", services).PostAsync<Echo>("items", new StringContent("{}"));

        Assert.Equal(("POST", "{}"), (echo!.Method, echo.Body));
        // The logger receives exactly one line before the request and one after it, each with the
        // full resolved URL.
        Assert.Equal(["Sending request to http://api.test/items.", "Received resoine from http://api.test/items with code OK."], logger.Lines);
        Assert.Throws<ApplicationException>(() => new TestClient("unknown", services));
    }

    [Fact]
    public async Task ResiliencePipelineComesFromServicesByKey()
    {
        var services = new ServiceCollection()
            .Configure<JsonRestClientOptions>(o => o.Resiliency = new ResiliencyOptions { PollyServiceKey = "pipeline" })
            .AddResiliencePipeline("pipeline", b => b.AddRetry(new() { MaxRetryAttempts = 2, Delay = TimeSpan.Zero }))
            .BuildServiceProvider();
        var options = services.GetRequiredService<IOptionsSnapshot<JsonRestClientOptions>>();
        var failures = 2;
        // The handler throws for its first two calls. With two retry attempts the third call
        // succeeds, so Calls ends at 3.
        var handler = new TestHandler((request, _) => failures-- > 0 ? throw new HttpRequestException("down") : TestHandler.EchoAsync(request));

        var echo = await new TestClient(new HttpClient(handler) { BaseAddress = BaseAddress }, options, new ListLogger(), services).GetAsync<Echo>("items");

        Assert.Equal(("GET", 3), (echo!.Method, handler.Calls));
        // Without a service provider the keyed pipeline cannot be found, and the failure surfaces
        // when the request runs, not at construction.
        await Assert.ThrowsAsync<ApplicationException>(() => new TestClient(new HttpClient(new TestHandler()), options, new ListLogger()).GetAsync<Echo>("items"));
        // Both later clients share this options object, so changing the key here makes the next
        // lookup miss and throw too.
        options.Value.Resiliency.PollyServiceKey = "unknown";
        await Assert.ThrowsAsync<ApplicationException>(() => new TestClient(new HttpClient(new TestHandler()), options, new ListLogger(), services).GetAsync<Echo>("items"));
    }

    [Fact]
    public async Task RetriesAfterFailedCall()
    {
        var failures = 1;
        var handler = new TestHandler((request, _) => failures-- > 0 ? throw new HttpRequestException("down") : TestHandler.EchoAsync(request));
        // One failure with RetryCount 1 takes two handler calls: the first throws and the retry
        // succeeds, so the hooks read retry, then success.
        var client = Create(handler, new ResiliencyOptions { UseRetryPolicy = true, RetryCount = 1 });

        var echo = await client.GetAsync<Echo>("items");

        Assert.Equal(("GET", 2), (echo!.Method, handler.Calls));
        Assert.Equal(["retry", "success"], client.Hooks);

        // This resets the handler to fail once more. The prepared message is retried with its
        // content and header intact, bringing Calls from 2 to 4.
        failures = 1;
        var message = new HttpRequestMessage(HttpMethod.Post, "items") { Content = new StringContent("{}") };
        message.Headers.Add("X-Test", "a");
        echo = await client.PerformRequestAsync<Echo>(message);
        Assert.Equal(("POST", "{}", "a", 4), (echo!.Method, echo.Body, echo.Header, handler.Calls));
    }

    [Fact]
    public async Task RateLimiterRejectsConcurrentCall()
    {
        var gate = new TaskCompletionSource();
        var handler = new TestHandler(async (request, _) => { await gate.Task; return await TestHandler.EchoAsync(request); });
        // The gate holds the first call inside the handler, so it keeps the single permit.
        var client = Create(handler, new ResiliencyOptions { RateLimiter = new ConcurrencyLimiter(new() { PermitLimit = 1, QueueLimit = 0 }) });

        var first = client.GetAsync<Echo>("items");
        // With QueueLimit 0 the second call is rejected at once rather than waiting for the
        // permit.
        await Assert.ThrowsAsync<RateLimiterRejectedException>(() => client.GetAsync<Echo>("items"));
        gate.SetResult();

        Assert.Equal("GET", (await first)!.Method);
        // Calls stays at 1 because the rejected call never reached the handler.
        Assert.Equal(1, handler.Calls);
    }

    [Fact]
    public async Task TimeoutEndsSlowCall()
    {
        // This handler only finishes when its token is cancelled, so the timeout alone ends the
        // call, after about one second.
        var handler = new TestHandler(async (_, token) => { await Task.Delay(Timeout.Infinite, token); return new HttpResponseMessage(); });
        var client = Create(handler, new ResiliencyOptions { UseTimeoutPolicy = true, TimeoutSeconds = 1 });

        await Assert.ThrowsAsync<TimeoutRejectedException>(() => client.GetAsync<Echo>("items"));

        Assert.Equal(["timeout"], client.Hooks);
    }

    [Fact]
    public async Task CircuitBreakerOpensAfterThreshold()
    {
        var handler = new TestHandler((_, _) => throw new HttpRequestException("down"));
        // Every call fails. Two failures reach the threshold and open the circuit.
        var client = Create(handler, new ResiliencyOptions { UseCircuitBreakerPolicy = true, CircuitBreakerFailureThreshold = 2 });

        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync<Echo>("items"));
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync<Echo>("items"));
        // The open circuit fails this third call fast, without reaching the handler, so Calls
        // stays at 2 and the only hook recorded is opened.
        await Assert.ThrowsAsync<BrokenCircuitException>(() => client.GetAsync<Echo>("items"));

        Assert.Equal(2, handler.Calls);
        Assert.Equal(["opened"], client.Hooks);
    }
}
