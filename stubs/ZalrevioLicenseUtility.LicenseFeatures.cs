// Stands in for the maker's licence library (namespace ZalrevioLicenseUtility): LicenseFeatures, the
// feature set of a licence tier. The real library is the maker's own and no registry serves it.
namespace ZalrevioLicenseUtility
{
    /// <summary>
    /// The feature set of the licence tier the last check gave. The stand-in only keeps the tier's name.
    /// </summary>
    public class LicenseFeatures
    {
        #region --Fields--

        private readonly string _licenseType;

        #endregion

        private LicenseFeatures(string licenseType)
        {
            _licenseType = licenseType;
        }

        #region --Methods--

        /// <summary>
        /// Returns the feature set of a product's licence tier.
        /// </summary>
        public static LicenseFeatures GetFeatures(string productName, string licenseType, DateTime? validUpto)
        {
            return new LicenseFeatures(string.IsNullOrWhiteSpace(licenseType) ? "FREE" : licenseType);
        }

        /// <summary>
        /// The tier's name as the title bar, badge and upgrade window show it.
        /// </summary>
        public string GetDisplayType()
        {
            return _licenseType;
        }

        #endregion
    }
}
