/*
 * A command-line example that runs in one of two modes depending on the argument count. With two
 * arguments, it puts each one as the body of a stored procedure and of a view in two databases on
 * an offline SMO server, then prints how each pair compares. With one argument, it looks the name
 * up among wait types and latch classes. Any other count prints usage.
 */
using System;
using BRASATO;
using BRASATO.Resources;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Microsoft.SqlServer.Management.Smo;

namespace BRASATO.Example
{
    public static class Program
    {
        /// <summary>
        /// Returns 0 when an argument count of one or two was handled, and 1 otherwise.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 2)
            {
                // No SQL Server here: two databases on an offline (design mode) SMO server stand in for it.
                var connection = new ServerConnection { ServerVersion = new ServerVersion(16, 0), TrueName = "offline" };
                var server = new Server(connection);
                ((ISfcHasConnection)server).ConnectionContext.Mode = SfcConnectionContextMode.Offline;
                var db1 = new Database(server, "db1");
                var db2 = new Database(server, "db2");

                // With TextMode off, the header comes from the object's properties and only
                // TextBody holds the given text. Both procedures are named p1, so only the bodies
                // can differ.
                var sp1 = new StoredProcedure(db1, "p1") { TextMode = false, TextBody = args[0] };
                var sp2 = new StoredProcedure(db2, "p1") { TextMode = false, TextBody = args[1] };
                // CompareSchema runs with its default options here.
                Print("Stored procedure", sp1.CompareSchema(sp2));

                var v1 = new View(db1, "v1") { TextMode = false, TextBody = args[0] };
                var v2 = new View(db2, "v1") { TextMode = false, TextBody = args[1] };
                Print("View", v1.CompareSchema(v2));
                return 0;
            }
            if (args.Length == 1)
            {
                string description;
                bool found = false;
                // One name can be both a wait type and a latch class, so both dictionaries are
                // checked. The found flag records a hit in either of them.
                if (WaitTypes.GetWaitsDictionary().TryGetValue(args[0], out description))
                {
                    Console.WriteLine("Wait type " + args[0] + ": " + description);
                    found = true;
                }
                if (Latches.GetLatchesDictionary().TryGetValue(args[0], out description))
                {
                    Console.WriteLine("Latch class " + args[0] + ": " + description);
                    found = true;
                }
                if (!found)
                {
                    Console.WriteLine(args[0] + " is neither a known wait type nor a known latch class.");
                }
                return 0;
            }
            // Usage goes to standard error, together with the exit code 1.
            Console.Error.WriteLine("Usage: BRASATO.Example \"<first body>\" \"<second body>\" | <wait type or latch class>");
            return 1;
        }

        /// <summary>
        /// The two scripts are printed only when they differ, after the message.
        /// </summary>
        private static void Print(string kind, BRASATOCompareInfo info)
        {
            if (info.IsIdentical)
            {
                Console.WriteLine(kind + ": identical");
            }
            else
            {
                Console.WriteLine(kind + ": " + info.Message);
                Console.WriteLine(info.Script1);
                Console.WriteLine(info.Script2);
            }
        }
    }
}
