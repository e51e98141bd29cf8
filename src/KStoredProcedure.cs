/*
 * Scripts two SQL Server stored procedures through SMO and passes both texts to a shared
 * comparison helper, returning whether they match along with both scripts.
 */
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Linq;

namespace BRASATO
{
    public static class KStoredProcedure
    {
        public static BRASATOCompareInfo CompareSchema(this StoredProcedure sp1, StoredProcedure sp2, bool checkComments = false, bool checkBrackets = false, bool ignoreCaseSensitive = true)
        {
            // DriAll asks SMO to include all declarative referential integrity in each script.
            ScriptingOptions so = new ScriptingOptions { DriAll = true };

            // Script returns a string collection, so Cast turns it into strings before they are
            // joined with newlines.
            string script1 = string.Join(Environment.NewLine, sp1.Script(so).Cast<string>());
            string script2 = string.Join(Environment.NewLine, sp2.Script(so).Cast<string>());

            // The flags are passed in the helper's order, which differs from this method's
            // parameter order.
            bool isOk = BRASATOCompareHelper.CompareScript(script1, script2, ignoreCaseSensitive, checkComments, checkBrackets);

            // On a mismatch the message only says "Script difference" and does not say where the
            // scripts differ.
            return isOk ? new BRASATOCompareInfo { IsIdentical = true, Message = string.Empty, Script1 = script1, Script2 = script2 } : new BRASATOCompareInfo { IsIdentical = false, Message = "Script difference", Script1 = script1, Script2 = script2 };
        }
    }
}
