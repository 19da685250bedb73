namespace Garvibex
{
    /// <summary>
    /// A product as Google Play shows it.
    /// </summary>
    public class GooglePlayIAPData
    {
        /// <summary>
        /// The store's text, such as a currency sign with its amount; it is shown but never parsed.
        /// </summary>
        private string m_LocalPriceString;

        public GooglePlayIAPData(string localPriceString)
        {
            m_LocalPriceString = localPriceString;
        }

        /// <summary>
        /// The price in the player's currency, as the store writes it.
        /// </summary>
        public string LocalPriceString
        {
            get { return m_LocalPriceString; }
        }
    }
}
