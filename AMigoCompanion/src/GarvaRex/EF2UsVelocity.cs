/*
 * Turns a US velocity-unit enum value into its label, FPM or FPS, from a static table built once.
 */
using System.Collections.Generic;

namespace GarvaRex
{
    public static class EF2UsVelocity
    {
        private static readonly Dictionary<EF2UsVelocityUnits, string> units =
            new Dictionary<EF2UsVelocityUnits, string>()
            {
                { EF2UsVelocityUnits.FPM, "FPM" },
                { EF2UsVelocityUnits.FPS, "FPS" },
            };


        public static string GetParam(EF2UsVelocityUnits param)
        {
            if (units.TryGetValue(param, out string res))
            {
                return res;
            }

            // Undefined or unlisted values yield an empty string instead of throwing.
            return string.Empty;
        }
    }
}
