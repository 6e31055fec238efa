/*
 * Declares a class with only an empty parameterless constructor and no other members.
 */
namespace Ralvelia.XsrScanOps
{
    public class Constants
    {
        public Constants()
        {
        }
    }
}
