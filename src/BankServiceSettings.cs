using GALREVAN.Framework.ServiceClient.Configs;
using System.Collections.Generic;

namespace GALREVAN.Dictionary.Banks.Client
{
    /// <summary>
    /// Bank Service Settings
    /// </summary>
    public class BankServiceSettings : BaseServiceSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BankServiceSettings"/> class.
        /// </summary>
        public BankServiceSettings() : base()
        {

        }
    }
}
