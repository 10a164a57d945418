/*
 * Declares an empty class whose only constructor does nothing.
 */
namespace SyteNex.Service
{
    class LicenceService
    {
        public LicenceService()
        {
        }
    }
}
