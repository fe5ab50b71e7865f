/*
 * Each static class turns a value of one unit enum into a short text label through a fixed
 * dictionary built before the class is first used. GetParam looks the value up with TryGetValue
 * and returns the label. Any value without an entry, such as a number cast to the enum that
 * matches no listed member, gets an empty string. Each label spells the same text as its key's
 * member name. The classes share no state, and none changes its dictionary after building it.
 */
using System.Collections.Generic;

namespace GarvaRex
{
    public static class SiArea
    {
        /// <summary>
        /// Holds only CM2 and M2, so any other SiAreaUnit value yields an empty label.
        /// </summary>
        private static Dictionary<SiAreaUnit, string> siUnits = new Dictionary<SiAreaUnit, string>
        {
            {SiAreaUnit.CM2, "CM2"},
            {SiAreaUnit.M2, "M2"}
        };

        /// <summary>
        /// Returns the label for param, or string.Empty when the lookup fails. It cannot throw on a
        /// null key, since an enum value is never null.
        /// </summary>
        public static string GetParam(SiAreaUnit param)
        {
            string parameter;
            if (siUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }

    public static class SiPressure
    {
        /// <summary>
        /// Percent has an entry here and in UsPressure. The keys belong to different enum types,
        /// but both map to the text "Percent".
        /// </summary>
        private static Dictionary<SiPressureUnit, string> siUnits = new Dictionary<SiPressureUnit, string>
        {
            {SiPressureUnit.Bar, "Bar"},
            {SiPressureUnit.KPa, "KPa"},
            {SiPressureUnit.MBar, "MBar"},
            {SiPressureUnit.MMH2O, "MMH2O"},
            {SiPressureUnit.MMHG, "MMHG"},
            {SiPressureUnit.Pa, "Pa"},
            {SiPressureUnit.Percent, "Percent"}
        };

        public static string GetParam(SiPressureUnit param)
        {
            string parameter;
            if (siUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }

    public static class SiVelocity
    {
        /// <summary>
        /// Lists MPH besides MPS and MPM; the G5 mapper's SI velocity switch sends MPH to the same
        /// code as MPM.
        /// </summary>
        private static Dictionary<SiVelUnit, string> siUnits = new Dictionary<SiVelUnit, string>
        {
            {SiVelUnit.MPS, "MPS"},
            {SiVelUnit.MPM, "MPM"},
            {SiVelUnit.MPH, "MPH"},
        };

        public static string GetParam(SiVelUnit param)
        {
            string parameter;
            if (siUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }

            return string.Empty;
        }
    }

    public static class SiFlow
    {
        /// <summary>
        /// M3M has a label here, while the G5 flow switch gives it the default code "4".
        /// </summary>
        private static Dictionary<SiFlowUnit, string> siUnits = new Dictionary<SiFlowUnit, string>
        {
            {SiFlowUnit.LS, "LS"},
            {SiFlowUnit.LM, "LM"},
            {SiFlowUnit.M3M, "M3M"},
            {SiFlowUnit.M3H, "M3H"}
        };

        public static string GetParam(SiFlowUnit param)
        {
            string parameter;
            if (siUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }

    public static class UsArea
    {
        private static Dictionary<UsAreaUnit, string> usUnits = new Dictionary<UsAreaUnit, string>
        {
            {UsAreaUnit.FT2, "FT2"},
            {UsAreaUnit.IN2, "IN2"}
        };

        public static string GetParam(UsAreaUnit param)
        {
            string parameter;
            if (usUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }

    public static class UsFlow
    {
        /// <summary>
        /// Only CFM and CFH are listed; any other UsFlowUnit value yields an empty label.
        /// </summary>
        private static Dictionary<UsFlowUnit, string> usUnits = new Dictionary<UsFlowUnit, string>
        {
            {UsFlowUnit.CFM, "CFM"},
            {UsFlowUnit.CFH, "CFH"}
        };

        public static string GetParam(UsFlowUnit param)
        {
            string parameter;
            if (usUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }

    public static class UsVelocity
    {
        private static Dictionary<UsVelUnit, string> usUnits = new Dictionary<UsVelUnit, string>
        {
            {UsVelUnit.FPS, "FPS"},
            {UsVelUnit.FPM, "FPM"},
            {UsVelUnit.FPH, "FPH"}
        };

        public static string GetParam(UsVelUnit param)
        {
            string parameter;
            if (usUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }

    public static class UsPressure
    {
        private static Dictionary<UsPressureUnit, string> usUnits = new Dictionary<UsPressureUnit, string>
        {
            {UsPressureUnit.INH20, "INH20"},
            {UsPressureUnit.INHG, "INHG"},
            {UsPressureUnit.Percent, "Percent"},
            {UsPressureUnit.PSI, "PSI"}
        };

        public static string GetParam(UsPressureUnit param)
        {
            string parameter;
            if (usUnits.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Uses its own enum type, so EF2SiVelocityUnits values cannot be passed to SiVelocity.GetParam
    /// without a cast, even where the labels match.
    /// </summary>
    public static class EF2SiVelocity
    {
        private static Dictionary<EF2SiVelocityUnits, string> units = new Dictionary<EF2SiVelocityUnits, string>
        {
            {EF2SiVelocityUnits.MPM, "MPM"},
            {EF2SiVelocityUnits.MPS, "MPS"}
        };

        public static string GetParam(EF2SiVelocityUnits param)
        {
            string parameter;
            if (units.TryGetValue(param, out parameter))
            {
                return parameter;
            }
            return string.Empty;
        }
    }
}
