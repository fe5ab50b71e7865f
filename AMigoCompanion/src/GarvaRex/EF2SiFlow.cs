/*
 * Turns a flow-unit enum value into a fixed label through a static lookup table.
 */
using System.Collections.Generic;

namespace GarvaRex
{
    public static class EF2SiFlow
    {
        private static Dictionary<Ef2SiFlowUnits, string> units =
            new Dictionary<Ef2SiFlowUnits, string>()
            {
                { Ef2SiFlowUnits.LS, "LS" },
                { Ef2SiFlowUnits.M3H, "M3H" },
                { Ef2SiFlowUnits.LM, "LM" },
            };

        public static string GetParam(Ef2SiFlowUnits param)
        {
            if (units.TryGetValue(param, out string res))
            {
                return res;
            }

            // Values without a table entry yield an empty string, not an exception.
            return string.Empty;
        }
    }

    
}
