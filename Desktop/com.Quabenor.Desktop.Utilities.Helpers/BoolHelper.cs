/*
 * Converts bytes and strings to bool; any nonzero byte is true, and any string that bool.Parse
 * rejects, including null, gives false.
 */
namespace com.Quabenor.Desktop.Utilities.Helpers
{
    public static class BoolHelper
    {
        public static bool ToBool(byte b)
        {
            return (b != 0);
        }

        public static bool ToBool(string b)
        {
            try 
            {
                return bool.Parse(b);
            } catch
            {
                return false;
            }
        }

    }
}
