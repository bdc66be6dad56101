// Example: a client derived from JsonRestClient that calls the stand-in server in stubs/EchoServer
// (or any server whose base address is given as the first argument) and prints what each call gave back.
using ixronex.Libraries.RestClient;

var client = new ExampleClient(new HttpClient { BaseAddress = new Uri(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/") });
client.AddHeaderValue("X-Example", "example-header");

Console.WriteLine($"GetAsync: {await client.GetAsync<Answer>("items/1")}");
Console.WriteLine($"PostAsync: {await client.PostAsync<Answer, Item>("items", new Item("book", 2))}");
var response = await client.PutEmptyAsync("items/1", new Item("pen", 1));
Console.WriteLine($"PutEmptyAsync: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
var properties = await client.PerformDynamicRequestAsync("items/1", HttpMethod.Patch, "{\"count\":3}");
Console.WriteLine($"PerformDynamicRequestAsync: {String.Join(", ", properties!.Select(p => $"{p.Key} = {p.Value}"))}");
Console.WriteLine($"DeleteAsync: {await client.DeleteAsync<Answer>("items/1")}");
try
{
    await client.GetAsync<Answer>("items/2?status=404");
}
catch (HttpRequestException e)
{
    Console.WriteLine($"GetAsync ?status=404: {e.GetType().Name}: {e.Message}");
}

/// <summary>
/// What the server saw of a request.
/// </summary>
record Answer(string Method, string Path, string? Body, string? Header);

/// <summary>
/// An item sent as JSON.
/// </summary>
record Item(string Name, int Count);

/// <summary>
/// A client for the example's API.
/// </summary>
class ExampleClient(HttpClient httpClient) : JsonRestClient(httpClient);
