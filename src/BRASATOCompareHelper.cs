using System;
using System.Text.RegularExpressions;

namespace BRASATO
{
    public static class BRASATOCompareHelper
    {
        // String literals are matched before comments, so that what they hold is kept as it is; comments are matched
        // too, so that a quote in one starts no literal. A /* */ comment may hold others, as in T-SQL.
        private const string LiteralOrComment = @"'[^']*'|--[^\r\n]*|/\*(?>/\*(?<depth>)|\*/(?<-depth>)|(?!/\*|\*/).)*(?(depth)(?!))\*/";

        public static bool CompareScript(string script1, string script2, bool ignoreCaseSensitive, bool checkComments, bool checkBrackets)
        {
            return string.Equals(Normalize(script1, checkComments, checkBrackets), Normalize(script2, checkComments, checkBrackets), ignoreCaseSensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        private static string Normalize(string script, bool checkComments, bool checkBrackets)
        {
            if (!checkComments)
            {
                script = Regex.Replace(script, LiteralOrComment, m => m.Value.StartsWith("'") ? m.Value : " ", RegexOptions.Singleline);
            }
            if (!checkBrackets)
            {
                script = Regex.Replace(script, LiteralOrComment + @"|[\[\]]", m => m.Value.StartsWith("'") ? m.Value : m.Value.Replace("[", string.Empty).Replace("]", string.Empty), RegexOptions.Singleline);
            }
            return Regex.Replace(script, LiteralOrComment + @"|\s+", m => m.Value.StartsWith("'") ? m.Value : Regex.Replace(m.Value, @"\s+", " "), RegexOptions.Singleline).Trim();
        }
    }
}
