/*
 * Defines the exception that the web API client throws for HTTP transport failures and for error
 * replies from the server.
 */
using System;

namespace PeachWebApi
{
    [Serializable]
    public class ConnectionException : Exception
    {
        public ConnectionException(Exception ex, string message) : base(message, ex)
        {
        }
        public ConnectionException(System.Net.WebException ex) : base("There is a problem with the connection", ex)
        {
            
        }
        public ConnectionException(string message) : base(message)
        {
        }
    }
}
