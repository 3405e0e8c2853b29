/*
 * Reads switches and their values from the process command line, which is fetched again on every
 * call. Every getter goes through GetArgument, which takes the token that follows the first exact,
 * case-sensitive match of the switch. The default-value overloads return the fallback when that
 * token is missing. The out overloads return whether it was found and otherwise set 0, false or
 * null.
 */
namespace NordaVan.TCore.TUtilities.TStatic
{
    using System;

    public class CmdLineHelper
    {

        public static bool HasArgument(string arg, int parameterCount = 0)
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i < args.Length; ++i)
            {
                // The switch counts only if at least parameterCount tokens follow it: for [app,
                // -w, 5], "-w" passes with 1 (1+1<3) but not with 2 (1+2=3).
                if (args[i] == arg && i + parameterCount < args.Length)
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetArgument(string arg)
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == arg)
                {
                    // Steps onto the next token, even one that looks like another switch. If the
                    // switch is last, i reaches Length, the loop ends and null is returned.
                    if (++i < args.Length) {
                        return args[i];
                    }
                }
            }
            return null;
        }

        public static float GetFloatArgument(string arg, float defaultValue = 0)
        {
            string val = GetArgument(arg);
            if (val == null) {
                return defaultValue;
            }
            // Convert.ToSingle parses with the current culture and throws FormatException on text
            // it cannot parse, rather than returning defaultValue.
            return Convert.ToSingle(val);
        }

        public static int GetIntArgument(string arg, int defaultValue = 0)
        {
            string val = GetArgument(arg);
            if (val == null) {
                return defaultValue;
            }
            return Convert.ToInt32(val);
        }

        public static bool GetBoolArgument(string arg, bool defaultValue = false)
        {
            string val = GetArgument(arg);
            if (val == null) {
                return defaultValue;
            }
            // Convert.ToBoolean accepts only "true" or "false", in any letter case, and throws on
            // other text.
            return Convert.ToBoolean(val);
        }

        public static string GetStringArgument(string arg, string defaultValue = "")
        {
            string val = GetArgument(arg);
            if (val == null) {
                return defaultValue;
            }
            return val;
        }

        public static bool GetFloatArgument(string arg, out float value)
        {
            string val = GetArgument(arg);
            // Conversion errors propagate here too, so true means only that a value token was
            // present.
            value = (val != null) ? Convert.ToSingle(val) : 0;
            return val != null;
        }

        public static bool GetIntArgument(string arg, out int value)
        {
            string val = GetArgument(arg);
            value = (val != null) ? Convert.ToInt32(val) : 0;
            return val != null;
        }

        public static bool GetBoolArgument(string arg, out bool value)
        {
            string val = GetArgument(arg);
            value = (val != null) ? Convert.ToBoolean(val) : false;
            return val != null;
        }

        public static bool GetStringArgument(string arg, out string value)
        {
            value = GetArgument(arg);
            return value != null;
        }
    }
}
