/*
 * Calls the tenant web API for sign-in, pins, notifications, snags, estate issues and emergencies.
 * Each public call hands its model to ExecuteMethod, inherited from PeachWebApiClient, and names
 * the result type it expects; calls that expect nothing return a plain Task. The constructor swaps
 * the base client's HttpClient for one built on its own handler, so every request goes through the
 * certificate check set up there.
 */
using PeachWebApi;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace ValdeVo.Bll
{
    public class TennantApi : PeachWebApiClient, IDisposable
    {
        /// <summary>
        /// Kept as a field because the HttpClient built in the constructor sends all its requests
        /// through this handler.
        /// </summary>
        private HttpClientHandler handler;

        /// <summary>
        /// Reads the root address from the TENNANT_API_URL environment variable and falls back to a
        /// built-in address when it is not set.
        /// </summary>
        public TennantApi() : this(Environment.GetEnvironmentVariable("TENNANT_API_URL") ?? "https://login.tenant-portal.example/api/TennantApi") { }

        /// <summary>
        /// Gives the root address both to the base class and to the new HttpClient's BaseAddress,
        /// so the two always point to the same place.
        /// </summary>
        protected TennantApi(string rootUrl) : base(rootUrl)
        {
            handler = new HttpClientHandler();
            // Manual means the handler does not pick a client certificate from the machine's store
            // on its own.
            handler.ClientCertificateOptions = ClientCertificateOption.Manual;
            // Accepts the server certificate only when the platform found no SSL policy errors; a
            // name mismatch or an untrusted chain fails the request.
            handler.ServerCertificateCustomValidationCallback =
                (httpRequestMessage, cert, cetChain, policyErrors) =>
                {
                    return policyErrors == SslPolicyErrors.None;
                };
            // Replaces the base class's Client, so every later ExecuteMethod call sends through
            // this handler.
            Client = new HttpClient(handler);

            Client.BaseAddress = new Uri(rootUrl);
        }

        /// <summary>
        /// Each method below only forwards its model; how the model becomes a request is left to
        /// ExecuteMethod in the base class.
        /// </summary>
        public Task<Tennant> ChangePassword(ChangePasswordModel model)
        {
            return ExecuteMethod<Tennant>(model);
        }

        public Task<Tennant> Login(LoginModel model)
        {
            return ExecuteMethod<Tennant>(model);
        }

        public Task UpdateLongLat(UpdateLongLat model)
        {
            return ExecuteMethod(model);
        }

        public Task<string> GetPin(GetPinModel model)
        {
            return ExecuteMethod<string>(model);
        }

        public Task<List<Pin>> GetPinsV2(Tennant model)
        {
            return ExecuteMethod<List<Pin>>(model);
        }

        public Task<bool> HasExit(Tennant model)
        {
            return ExecuteMethod<bool>(model);
        }

        /// <summary>
        /// Internal, so only code in this assembly can change where the tenant's notifications go.
        /// </summary>
        internal Task<Tennant> UpdateNotifyUrl(Tennant model)
        {
            return ExecuteMethod<Tennant>(model);
        }

        public Task RequestVerification(Tennant model)
        {
            return ExecuteMethod(model);
        }

        public Task<List<TennantNotification>> GetNotifications(Tennant model)
        {
            return ExecuteMethod<List<TennantNotification>>(model);
        }

        public Task<List<TennantSnag>> GetSnags(Tennant model)
        {
            return ExecuteMethod<List<TennantSnag>>(model);
        }

        public Task<TennantSnag> ReportSnag(TennantSnag model)
        {
            return ExecuteMethod<TennantSnag>(model);
        }

        public Task<List<EstateIssue>> GetEstateIssues(Tennant model)
        {
            return ExecuteMethod<List<EstateIssue>>(model);
        }

        public Task<EstateIssue> ReportEstateIssue(EstateIssue model)
        {
            return ExecuteMethod<EstateIssue>(model);
        }

        public Task<Emergency> CreateEmergency(Emergency model)
        {
            return ExecuteMethod<Emergency>(model);
        }
    }
}
