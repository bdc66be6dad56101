// Stand-in for the JSON REST API that a caller of ixronex.Libraries.RestClient talks to; the example in
// examples/ExampleClient calls it. Not a real service: for any method and path it answers 200 (or the N of
// ?status=N) with a JSON object naming the request's method, path, body (null when there is none) and the value of
// the X-Example header. It listens where --urls says.
var app = WebApplication.Create(args);

app.Run(async context =>
{
    var request = context.Request;
    var body = await new StreamReader(request.Body).ReadToEndAsync();
    context.Response.StatusCode = int.TryParse(request.Query["status"], out var status) ? status : StatusCodes.Status200OK;
    await context.Response.WriteAsJsonAsync(new
    {
        method = request.Method,
        path = request.Path.Value,
        body = body.Length == 0 ? null : body,
        header = request.Headers["X-Example"].FirstOrDefault(),
    });
});

app.Run();
