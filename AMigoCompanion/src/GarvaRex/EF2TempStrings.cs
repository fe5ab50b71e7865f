/*
 * Names a temperature scale by index: 0 and 1 are valid, others throw.
 */
namespace GarvaRex
{
    public static class EF2TempStrings
    {
        private static string[] strings = { "Celsius", "Farenheit" };

        public static string GetParam(int param)
        {
            return strings[param];
        }
    }
}
