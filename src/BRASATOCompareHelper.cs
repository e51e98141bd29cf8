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
            // With ignoreCaseSensitive set, case is ignored inside string literals too.
            return string.Equals(Normalize(script1, checkComments, checkBrackets), Normalize(script2, checkComments, checkBrackets), ignoreCaseSensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        private static string Normalize(string script, bool checkComments, bool checkBrackets)
        {
            if (!checkComments)
            {
                script = OutsideLiterals(script, string.Empty, text => " ");
            }
            if (!checkBrackets)
            {
                script = OutsideLiterals(script, @"|[\[\]]", text => text.Replace("[", string.Empty).Replace("]", string.Empty));
            }
            return OutsideLiterals(script, @"|\s+", text => Regex.Replace(text, @"\s+", " ")).Trim();
        }

        // Applies the rule to each comment and to each other match of the pattern; string literals stay as they are.
        private static string OutsideLiterals(string script, string pattern, Func<string, string> rule)
        {
            // Singleline lets the dot in the comment pattern cross line breaks. Only a literal
            // match can start with a quote.
            return Regex.Replace(script, LiteralOrComment + pattern, m => m.Value.StartsWith("'") ? m.Value : rule(m.Value), RegexOptions.Singleline);
        }
    }
}
