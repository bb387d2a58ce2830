namespace GALREVAN.Dictionary.Banks.Apis.Models
{
    /// <summary>
    /// Partial update of a bank: a field left null is left unchanged.
    /// </summary>
    public class BankPatchRequestModel
    {
        /// <summary>
        /// New bank name, or null to keep it.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// New country code, or null to keep it.
        /// </summary>
        public string CountryCode { get; set; }
    }
}
