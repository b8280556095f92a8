/*
 * Holds a license's software name and text together with a key. When no key is given, the key is
 * derived from the software name by removing its spaces.
 */
namespace PrineVan.Mobile.Core.Licenses
{
    public class CoreLicense : ILicense
    {
        #region ILicense Members

        public string UniqueKey
        {
            get;
            private set;
        }

        public string SoftwareName
        {
            get;
            private set;
        }

        public string LicenseText
        {
            get;
            private set;
        }
        #endregion

        #region Constructors

        public CoreLicense(string softwareName, string licenseText, string uniqueKey = null)
        {
            SoftwareName = softwareName;
            LicenseText = licenseText;
            UniqueKey = uniqueKey ?? CreateUniqueKeyForSoftwareName(softwareName);
        }

        /// <summary>
        /// Removes only space characters, so "Core Library" becomes "CoreLibrary". A null or empty
        /// name yields an empty string instead of throwing.
        /// </summary>
        private string CreateUniqueKeyForSoftwareName(string softwareName)
        {
            if (string.IsNullOrEmpty(softwareName))
            {
                return string.Empty;
            }

            return softwareName.Replace(" ", "");
        }
        #endregion
    }
}
