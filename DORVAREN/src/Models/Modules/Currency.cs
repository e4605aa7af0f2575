using System.Linq;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// A country with its currency, as TempData.BindLocData lists them.
    /// </summary>
    public class Currency
    {
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string CurrencyName { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencySymbol { get; set; }
        public string CurrencySymbolPlacement { get; set; }

        /// <summary>
        /// The plain currency code, also once BindLocData has turned CurrencyCode into a label
        /// such as "France (EUR)".
        /// </summary>
        public string Code => CurrencyCode?.Split('(').Last().TrimEnd(')');
    }
}
