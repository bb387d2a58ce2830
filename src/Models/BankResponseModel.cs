namespace GALREVAN.Dictionary.Banks.Apis.Models
{
    /// <summary>
    /// Bank as returned by the service.
    /// </summary>
    public class BankResponseModel
    {
        /// <summary>
        /// Bank code, the bank's key in the routes.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Bank name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Code of the bank's country.
        /// </summary>
        public string CountryCode { get; set; }
    }
}
