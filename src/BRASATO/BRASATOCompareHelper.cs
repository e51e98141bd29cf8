using System;
using System.Text.RegularExpressions;

namespace BRASATO
{
    public static class BRASATOCompareHelper
    {
        public static bool CompareScript(string script1, string script2, bool ignoreCaseSensitive, bool checkComments, bool checkBrackets)
        {
            return string.Equals(Normalize(script1, checkComments, checkBrackets), Normalize(script2, checkComments, checkBrackets), ignoreCaseSensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        private static string Normalize(string script, bool checkComments, bool checkBrackets)
        {
            if (!checkComments)
            {
                script = Regex.Replace(script, @"--[^\r\n]*|/\*.*?\*/", " ", RegexOptions.Singleline);
            }
            if (!checkBrackets)
            {
                script = script.Replace("[", string.Empty).Replace("]", string.Empty);
            }
            return Regex.Replace(script, @"\s+", " ").Trim();
        }
    }
}
