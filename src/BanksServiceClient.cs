/*
 * Calls a remote bank dictionary HTTP service on behalf of a given application id. It can list
 * banks (all or by country), look one up, create, replace, patch, delete a single bank, or delete
 * many. Every public method follows the same order: BuildUrl resolves the service root for the
 * application, BuildHttpClient rewrites the shared Client's default headers for that application,
 * then the request is sent and the body is deserialized with Newtonsoft.Json. Both helpers go
 * through GetBankSettings, which prefers per-application configuration and falls back to the
 * injected default settings. A deserialized response whose Data is null is turned into null for
 * the caller.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using GALREVAN.Framework.ServiceClient;
using GALREVAN.Dictionary.Banks.Apis.Models;
using GALREVAN.Framework.Configuration;
using System.Collections.Generic;
using GALREVAN.Framework.Common.Responses;
using Microsoft.AspNetCore.Mvc;

namespace GALREVAN.Dictionary.Banks.Client
{
    /// <summary>
    /// Banks Client Service
    /// </summary>
    public class BanksServiceClient : BaseServiceClient, IBanksServiceClient
    {
        /// <summary>
        /// Client Configuration
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Default settings, used whenever no configuration entry is found for the application id;
        /// the same object is also passed to the base class.
        /// </summary>
        private readonly BankServiceSettings _settings;
        /// <summary>
        /// Relative resource path appended to ServiceBaseUrl; the other routes extend it, e.g.
        /// "/v1/banks/countries/..." or "/v1/banks/delete/many".
        /// </summary>
        private string baseUrl = "/v1/banks";

        /// <summary>
        /// Creates the banks service client.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="settings">service settings</param>
        public BanksServiceClient(IConfiguration configuration, BankServiceSettings settings) : base(settings)
        {
            _configuration = configuration;
            _settings = settings;
        }

        #region BankGET
        /// <summary>
        /// Gets the banks.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="page">The page.</param>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        public async Task<ResponsePagination<BankResponseModel>> GetBanks(Guid applicationId,[FromQuery]int page = 1,[FromQuery] int size = 20)
        {
            var urlToCall = BuildUrl(applicationId, baseUrl);
            // Paging values go into the query string as given, with no range check here, e.g. page
            // 2 and size 50 give "/v1/banks?page=2&size=50" after the service root.
            urlToCall += $"?page={page}&size={size}";
            
            // Headers are rewritten on every call because the Client of this call flow may have been
            // set up for another application id.
            BuildHttpClient(applicationId);

            // The body is read and deserialized whatever the HTTP status code; an empty or
            // unparsable-to-null body and a body without Data both lead to a null return below.
            var res = JsonConvert.DeserializeObject<ResponsePagination<BankResponseModel>>(await (await Client.GetAsync(urlToCall)).Content.ReadAsStringAsync());
            if (res == null || res.Data == null)
            {
                return null;
            }
            return res;
        }
        /// <summary>
        /// Gets the banks.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="countryCode">country Code</param>
        /// <param name="page">The page.</param>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        public async Task<ResponsePagination<BankResponseModel>> GetBanks(Guid applicationId, string countryCode, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            // With countryCode "TR" the path becomes "/v1/banks/countries/TR/banks", then
            // ServiceBaseUrl is put in front and the paging query is added.
            var urlToCall = BuildUrl(applicationId, baseUrl + "/countries/" + countryCode + "/banks");
            urlToCall += $"?page={page}&size={size}";

            // Headers have to be set on the shared Client before the request is sent, as in every
            // other method here.
            BuildHttpClient(applicationId);

            var res = JsonConvert.DeserializeObject<ResponsePagination<BankResponseModel>>(await (await Client.GetAsync(urlToCall)).Content.ReadAsStringAsync());
            if (res == null || res.Data == null)
            {
                return null;
            }
            return res;
        }

        /// <summary>
        /// Finds the bank.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="bankCode">The code.</param>
        /// <returns></returns>
        public async Task<ResponseObject<BankResponseModel>> FindBank(Guid applicationId, string bankCode)
        {
            // The bank code becomes the last path segment, e.g. "/v1/banks/B1"; FindBank,
            // UpdateBank, UpdatePatchBank and DeleteBank all use this URL and differ only in HTTP
            // verb and body.
            var urlToCall = BuildUrl(applicationId, baseUrl + "/" + bankCode);

            BuildHttpClient(applicationId);

            var res = JsonConvert.DeserializeObject<ResponseObject<BankResponseModel>>(await (await Client.GetAsync(urlToCall)).Content.ReadAsStringAsync());
            if (res == null || res.Data == null)
            {
                return null;
            }
            return res;
        }
        #endregion

        #region BankPOST
        /// <summary>
        /// Creates the bank.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="model">model</param>
        /// <returns></returns>
        public async Task<ResponseObject<BankResponseModel>> CreateBank(Guid applicationId,BankRequestModel model)
        {
            var urlToCall = BuildUrl(applicationId, baseUrl);

            BuildHttpClient(applicationId);

            // The request model is serialized to a UTF-8 JSON body with content type
            // application/json.
            var requestStr = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

            var res = JsonConvert.DeserializeObject<ResponseObject<BankResponseModel>>(await (await Client.PostAsync(urlToCall, requestStr)).Content.ReadAsStringAsync());
            if (res == null || res.Data == null)
            {
                return null;
            }
            return res;
        }

        #endregion

        #region BankPUT
        /// <summary>
        /// Updates the bank.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="bankCode">The bankCode.</param>
        /// <param name="model">model</param>
        /// <returns></returns>
        public async Task<ResponseObject<BankResponseModel>> UpdateBank(Guid applicationId, string bankCode,BankRequestModel model)
        {
            var urlToCall = BuildUrl(applicationId, baseUrl + "/" + bankCode);

            BuildHttpClient(applicationId);

            var requestStr = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

            // PUT sends the full BankRequestModel to the bank's URL, while CreateBank posts the
            // same model type to the collection URL.
            var res = JsonConvert.DeserializeObject<ResponseObject<BankResponseModel>>(await (await Client.PutAsync(urlToCall, requestStr)).Content.ReadAsStringAsync());
            if (res == null || res.Data == null)
            {
                return null;
            }
            return res;
        }
        #endregion

        #region BankPATCH
        /// <summary>
        /// Updates the bank.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="bankCode">The bank code.</param>
        /// <param name="model">model</param>
        /// <returns></returns>
        public async Task<ResponseObject<BankResponseModel>> UpdatePatchBank(Guid applicationId, string bankCode, BankPatchRequestModel model)
        {
            var urlToCall = BuildUrl(applicationId, baseUrl + "/" + bankCode);

            BuildHttpClient(applicationId);

            var requestStr = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

            // PATCH carries a BankPatchRequestModel instead of the full request model; the
            // response is handled like the other single-bank calls.
            var res = JsonConvert.DeserializeObject<ResponseObject<BankResponseModel>>(await (await Client.PatchAsync(urlToCall, requestStr)).Content.ReadAsStringAsync());
            if (res == null || res.Data == null)
            {
                return null;
            }
            return res;
        }
        #endregion

        #region BankDELETE
        /// <summary>
        /// Deletes the bank.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="bankCode">The bankCode.</param>
        /// <returns></returns>
        public async Task<ResponseObject<BankResponseModel>> DeleteBank(Guid applicationId, string bankCode)
        {
            var urlToCall = BuildUrl(applicationId, baseUrl + "/" + bankCode);

            BuildHttpClient(applicationId);

            // A body without Data yields null, so a caller cannot tell an empty delete response
            // from a missing or unparsable one.
            var res = JsonConvert.DeserializeObject<ResponseObject<BankResponseModel>>(await (await Client.DeleteAsync(urlToCall)).Content.ReadAsStringAsync());
            if (res == null || res.Data == null)
            {
                return null;
            }
            return res;
        }
        /// <summary>
        /// Deletes many bank.
        /// </summary>
        /// <param name="applicationId">application Id</param>
        /// <param name="deleteBankCodes">The code.</param>
        /// <returns></returns>
        public async Task<ResponseObject<bool>> DeleteManyBank(Guid applicationId, string[] deleteBankCodes)
        {
            // Bulk delete is a POST, not a DELETE, with the codes as a JSON array body, e.g.
            // ["B1","B2"].
            var urlToCall = BuildUrl(applicationId, baseUrl + "/delete/many");

            BuildHttpClient(applicationId);

            var requestStr = new StringContent(JsonConvert.SerializeObject(deleteBankCodes), Encoding.UTF8, "application/json");

            var res = JsonConvert.DeserializeObject<ResponseObject<bool>>(await (await Client.PostAsync(urlToCall, requestStr)).Content.ReadAsStringAsync());
            // Only a null result is mapped to null here; Data is not checked, unlike in the other
            // methods.
            if (res == null)
            {
                return null;
            }
            return res;
        }
        #endregion


        /// <summary>
        /// Sets per-application headers on Client, whose DefaultRequestHeaders persist between
        /// calls; removing before adding keeps one value per header instead of accumulating them.
        /// </summary>
        protected virtual void BuildHttpClient(Guid applicationId)
        {
            var settings = GetBankSettings(applicationId);

            Client.DefaultRequestHeaders.Remove("X-ApplicationId");
            Client.DefaultRequestHeaders.Add("X-ApplicationId", applicationId.ToString());
            // Cleared first so that a configuration with no key sends no Authorization header at
            // all, and no X-PublicKey left from another application.
            Client.DefaultRequestHeaders.Remove("Authorization");
            Client.DefaultRequestHeaders.Remove("X-PublicKey");
            
            // Credentials are picked by precedence: APIKey, then BasicAuthKey, then PublicKey, and
            // only the first non-empty one is sent. APIKey and BasicAuthKey are used as the whole
            // Authorization value. PublicKey goes into X-PublicKey and, with a "Bearer " prefix,
            // into Authorization.
            if (!string.IsNullOrEmpty(settings.APIKey))
            {
                Client.DefaultRequestHeaders.Add("Authorization", settings.APIKey);
                
            }
            else if (!string.IsNullOrEmpty(settings.BasicAuthKey))
            {
                Client.DefaultRequestHeaders.Add("Authorization", settings.BasicAuthKey);
            }
            else if (!string.IsNullOrEmpty(settings.PublicKey))
            {
                Client.DefaultRequestHeaders.Add("X-PublicKey", settings.PublicKey);
                Client.DefaultRequestHeaders.Add("Authorization", "Bearer " + settings.PublicKey);
            }
        }

        /// <summary>
        /// Joins the application's ServiceBaseUrl and the path by plain string concatenation; no
        /// slash is added or removed.
        /// </summary>
        protected virtual string BuildUrl(Guid applicationId, string url)
        {
            var settings = GetBankSettings(applicationId);

            return settings.ServiceBaseUrl + url;
        }

        /// <summary>
        /// Looks up settings keyed by the application id's string form; when that lookup returns
        /// null, the default settings given to the constructor are used.
        /// </summary>
        protected virtual BankServiceSettings GetBankSettings(Guid applicationId)
        {
            BankServiceSettings settings = _configuration.GetSetting<BankServiceSettings>(applicationId.ToString());
            if(settings == null)
            {
                return _settings;
            }
            return settings;
        }
    }
}
