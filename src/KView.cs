/*
 * Compares two SMO views by scripting each one the same way and passing both scripts to
 * BRASATOCompareHelper.CompareScript, returning a result that holds both scripts whether or not
 * they match.
 */
using System;
using System.Linq;
using Microsoft.SqlServer.Management.Smo;

namespace BRASATO
{
    public static class KView
    {
        public static BRASATOCompareInfo CompareSchema(this View v1, View v2, bool checkComments = false, bool checkBrackets = false, bool ignoreCaseSensitive = true)
        {
            ScriptingOptions so = new ScriptingOptions();
            // DriAll adds all declarative referential integrity objects to the scripts.
            so.DriAll = true;
            // Script returns a StringCollection, so Cast is needed before each batch is joined
            // with newlines.
            string script1 = string.Join(Environment.NewLine, v1.Script(so).Cast<string>());
            string script2 = string.Join(Environment.NewLine, v2.Script(so).Cast<string>());

            if (BRASATOCompareHelper.CompareScript(script1, script2, ignoreCaseSensitive, checkComments, checkBrackets))
            {
                return new BRASATOCompareInfo() { IsIdentical = true, Message = string.Empty, Script1 = script1, Script2 = script2 };
            }
            else
            {
                // Any mismatch yields this single generic message.
                return new BRASATOCompareInfo() { IsIdentical = false, Message = "Script difference", Script1 = script1, Script2 = script2 };
            }
        }
    }
}
