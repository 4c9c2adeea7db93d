/*
 * Plain holder for a licence type, pass flag and result text.
 */
namespace VelsaDex
{
    class LicenceCheckResult
    {
        public string LicenseType = "";
        public bool LicenceOk = false;
        public string LicenseResult = "";
    }
}
