/*
 * Maps the SI flow-unit enum to US labels, LS to CFM and M3H to CFH.
 */
using System.Collections.Generic;

namespace GarvaRex
{
    public static class EF2UsFlow
    {
        private static Dictionary<Ef2SiFlowUnits, string> units =
            new Dictionary<Ef2SiFlowUnits, string>()
            {
                { Ef2SiFlowUnits.LS, "CFM" },
                { Ef2SiFlowUnits.M3H, "CFH" }
            };

        public static string GetParam(Ef2SiFlowUnits param)
        {
            if (units.TryGetValue(param, out string res))
            {
                return res;
            }

            // LM has no entry here, so it returns an empty string.
            return string.Empty;
        }
    }
}
