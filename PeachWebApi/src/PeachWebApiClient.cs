/*
 * An abstract base for a JSON-over-HTTP client. A derived class calls ExecuteMethod from one of
 * its own methods, and that caller's name, captured by CallerMemberName, becomes the path segment
 * of the request. The parameter is serialized with Newtonsoft.Json into a UTF-8 JSON body and
 * POSTed to RestUrl + "/" + method + "/". The reply then goes through Validate, which returns the
 * body for 200 or 204 and turns any other status into a ConnectionException. Transport failures
 * such as timeouts, DNS errors and refused connections are also wrapped as ConnectionException
 * with a readable message. The instance owns one HttpClient with a 30-second timeout, which
 * Dispose releases.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
namespace PeachWebApi
{
    public abstract class PeachWebApiClient : IDisposable
    {
        protected PeachWebApiClient(string rootUrl)
        {
            // This HttpClient belongs to the instance and is disposed in Dispose, so calls made
            // after disposal go to a disposed client.
            Client = new HttpClient();
            RestUrl = rootUrl;
            Client.Timeout = TimeSpan.FromSeconds(30);
        }
        protected PeachWebApiClient(string rootUrl, HttpMessageHandler handler)
        {
            // Same setup as the other constructor, but the caller supplies the message handler
            // that sends the requests.
            Client = new HttpClient(handler);
            RestUrl = rootUrl;
            Client.Timeout = TimeSpan.FromSeconds(30);
        }

        /// <summary>
        /// The body is read before the status is checked so that a 400 reply can still be parsed
        /// for its error messages.
        /// </summary>
        async Task<string> Validate(HttpResponseMessage response)
        {
            string content = await response.Content.ReadAsStringAsync();
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.NoContent:
                    return content;
                case HttpStatusCode.BadRequest:
                    // A 400 reply only surfaces the first server message, and falls back to the
                    // generic text when the body has none or is not JSON.
                    ValidationErrors msg = null;
                    try { msg = Deserialize<ValidationErrors>(content); }
                    catch (JsonException) { }
                    if (msg?.Errors != null && msg.Errors.Length > 0)
                        throw new ConnectionException(msg.Errors[0]);
                    throw new ConnectionException("Communication Error Occured " + response.StatusCode);
                // A 500 reply gets a fixed message, and its body is not used.
                case HttpStatusCode.InternalServerError:
                    throw new ConnectionException("Server error occured");

                // Any other status, such as 201 or 404, names the enum member in the message, for
                // example "Communication Error Occured NotFound".
                default:
                    throw new ConnectionException("Communication Error Occured " + response.StatusCode);
            }            
        }
     
        /// <summary>
        /// url
        /// </summary>
        public string RestUrl { get; set; }
        public HttpClient Client { get; protected set; }

        /// <summary>
        /// If a derived method named GetUsers calls ExecuteMethod(x), the request goes to RestUrl +
        /// "/GetUsers/". The reply body is checked by Validate and then discarded.
        /// </summary>
        protected async Task ExecuteMethod(object parameter = null, [CallerMemberName]string method = "")
        {
            await PostAsync(parameter, method);
        }
        protected async Task<T> ExecuteMethod<T>(object parameter = null, [CallerMemberName]string method = "")
        {
            string result = await PostAsync(parameter, method);

            // Only a body that has passed Validate reaches this point, so error statuses never get
            // this far.
            return Deserialize<T>(result);
        }


        async Task<string> PostAsync(object parameter = null, string method="")
        {
            try
            {

                // A null parameter is serialized by Newtonsoft as the JSON text null and still
                // sent as the body.
                HttpResponseMessage response = await PostAsync(RestUrl + "/" + method + "/", new StringContent(Serialize(parameter), Encoding.UTF8, "application/json"));             

                return await Validate(response);
              
            }
            catch (Exception ex)
            {                
                throw ex;
            }
        }

        /// <summary>
        /// posts a GET request to the specified uri as an asynchronous
        /// operation.
        /// </summary>
        /// <param name="urlParams"></param>
        /// <returns></returns>
        /// <exception cref="ConnectionException"></exception>
        protected async Task<HttpResponseMessage> GetAsync(string urlParams="")
        {
            try
            {
                // urlParams is appended directly with no separator, so the caller supplies any
                // leading "/" or "?". The response is returned without going through Validate.
                return await Client.GetAsync(RestUrl + urlParams);
            }
            catch (TimeoutException tx)
            {
                throw new ConnectionException(tx, "Operation timedout");
            }
            catch (TaskCanceledException tx)
            {
                // HttpClient reports its own timeout as a cancelled task.
                throw new ConnectionException(tx, "Operation timedout");
            }
            catch (HttpRequestException ex)
            {
                // Only an inner SocketException with HostNotFound gets the message asking the user
                // to check their settings. Every other request failure is reported as a failed
                // connection.
                throw new ConnectionException(ex, (ex.InnerException as SocketException)?.SocketErrorCode == SocketError.HostNotFound
                    ? "Connection problems, please verify your connection settings"
                    : "Failed to make a connection to the server");
            }
            catch (WebException ex)
            {
                // Name resolution and connect failures get specific messages. Any other
                // WebException status uses the constructor's generic "problem with the connection"
                // text.
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        throw new ConnectionException(ex, "Connection problems, " +
                            "please verify your connection settings");
                    case WebExceptionStatus.ConnectFailure:
                        throw new ConnectionException(ex, "Failed to make a " +
                            "connection to the server");
                    default:
                        throw new ConnectionException(ex);
                }
            }
        }
        /// <summary>
        /// posts a POST request to the specified uri as an asynchronous
        /// operation.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        /// <exception cref="ConnectionException"></exception>
        async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
        {
            try
            {
                // Maps exceptions the same way as GetAsync, so callers of ExecuteMethod only see
                // ConnectionException for these transport failures.
                return await Client.PostAsync(url, content);
            }
            catch (TimeoutException tx)
            {
                throw new ConnectionException(tx, "Operation timedout");
            }
            catch (TaskCanceledException tx)
            {
                // HttpClient reports its own timeout as a cancelled task.
                throw new ConnectionException(tx, "Operation timedout");
            }
            catch (HttpRequestException ex)
            {
                throw new ConnectionException(ex, (ex.InnerException as SocketException)?.SocketErrorCode == SocketError.HostNotFound
                    ? "Connection problems, please verify your connection settings"
                    : "Failed to make a connection to the server");
            }
            catch (WebException ex)
            {
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        throw new ConnectionException(ex, "Connection problems, " +
                            "please verify your connection settings");
                    case WebExceptionStatus.ConnectFailure:
                        throw new ConnectionException(ex, "Failed to make a " +
                            "connection to the server");
                    default:
                        throw new ConnectionException(ex);
                }
            }
        }

        /// <summary>
        /// dispose resources
        /// </summary>
        public void Dispose()
        {
            // The null-conditional guards the case where Client was set to null through its
            // protected setter.
            Client?.Dispose();
            GC.SuppressFinalize(this);
        }

        protected T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        protected string Serialize<T>(T model)
        {

            return Newtonsoft.Json.JsonConvert.SerializeObject(model);
        }
    }

    /// <summary>
    /// The shape of the 400 body that Validate expects. For example, {"Errors":["Name is
    /// required"]} throws ConnectionException("Name is required").
    /// </summary>
    public class ValidationErrors
    {
        public string[] Errors { get; set; }
    }
}
