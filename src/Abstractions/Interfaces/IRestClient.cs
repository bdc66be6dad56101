using System.Text;

namespace ixronex.Libraries.Abstractions.Interfaces;

/// <summary>
/// A client that talks to a REST API.
/// </summary>
public interface IRestClient
{
    #region Properties

    /// <summary>
    /// Whether an error status code of a response throws a <see cref="HttpRequestException"/>. Defaults to <c>true</c>.
    /// </summary>
    bool AutoEnsureStatusCode { get; set; }

    /// <summary>
    /// The encoding of request bodies that are sent as string.
    /// </summary>
    Encoding Encoding { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Adds a header value that is sent along with every request.
    /// </summary>
    /// <param name="headerName">Name of the header.</param>
    /// <param name="headerValue">Value of the header.</param>
    void AddHeaderValue(string headerName, string headerValue);

    /// <summary>
    /// Changes the base address that relative URLs are resolved against. Must be called before the first request.
    /// </summary>
    /// <param name="uri">The new base address.</param>
    void ChangeBaseAddress(Uri uri);

    /// <summary>
    /// Performs a GET request and deserializes the response body.
    /// </summary>
    /// <typeparam name="TResult">Type of the result.</typeparam>
    /// <param name="relativeUrl">Relative URL to the endpoint.</param>
    /// <returns>The deserialized response body.</returns>
    Task<TResult?> GetAsync<TResult>(string relativeUrl);

    #endregion Methods
}
