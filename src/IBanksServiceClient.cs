/*
 * Declares the bank dictionary operations that BanksServiceClient implements, each taking an
 * application id that selects the settings and headers for that call.
 */
using System;
using System.Threading.Tasks;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Dictionary.Banks.Apis.Models;
using Microsoft.AspNetCore.Mvc;

namespace GALREVAN.Dictionary.Banks.Client
{
    /// <summary>
    /// BanksClient Interface
    /// </summary>
    public interface IBanksServiceClient
    {
        #region BankGET
        /// <summary>
        /// The [FromQuery] attributes are ASP.NET Core binding hints and do not change a direct
        /// call; the defaults ask for page 1 with 20 items.
        /// </summary>
        Task<ResponsePagination<BankResponseModel>> GetBanks(Guid applicationId,[FromQuery] int page = 1,[FromQuery] int size = 20);
        Task<ResponsePagination<BankResponseModel>> GetBanks(Guid applicationId, string countryCode,[FromQuery] int page = 1,[FromQuery] int size = 20);
        Task<ResponseObject<BankResponseModel>> FindBank(Guid applicationId, string bankCode);
        #endregion

        #region BankPOST
        Task<ResponseObject<BankResponseModel>> CreateBank(Guid applicationId,BankRequestModel model);
        #endregion

        #region BankPUT
        Task<ResponseObject<BankResponseModel>> UpdateBank(Guid applicationId,string bankCode, BankRequestModel model);
        #endregion
        
        #region BankPatch
        Task<ResponseObject<BankResponseModel>> UpdatePatchBank(Guid applicationId,string bankCode, BankPatchRequestModel model);
        #endregion

        #region BankDELETE
        Task<ResponseObject<BankResponseModel>> DeleteBank(Guid applicationId,string bankCode);
        /// <summary>
        /// Takes an array of bank codes and reports the outcome as a boolean rather than a bank
        /// model.
        /// </summary>
        Task<ResponseObject<bool>> DeleteManyBank(Guid applicationId, string[] deleteBankCodes);
        #endregion
    }
}
