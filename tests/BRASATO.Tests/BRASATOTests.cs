/*
 * These xUnit tests build procedures and views on offline databases and compare them with
 * CompareSchema. They pin the defaults: case is ignored and comments and brackets are left out,
 * while the checkComments, checkBrackets and ignoreCaseSensitive arguments change that. They also
 * check the wait type and latch class dictionaries.
 */
using BRASATO.Resources;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Microsoft.SqlServer.Management.Smo;
using Xunit;

namespace BRASATO.Tests
{
    public class BRASATOTests
    {
        // No SQL Server here: databases on an offline (design mode) SMO server stand in for it.
        private static Database OfflineDatabase(string name)
        {
            // Each call builds its own server, so db1 and db2 never share one.
            var server = new Server(new ServerConnection { ServerVersion = new ServerVersion(16, 0), TrueName = "offline" });
            ((ISfcHasConnection)server).ConnectionContext.Mode = SfcConnectionContextMode.Offline;
            return new Database(server, name);
        }

        /// <summary>
        /// The name is fixed to p1, so two procedures can differ only by their bodies.
        /// </summary>
        private static StoredProcedure Procedure(string database, string body)
        {
            return new StoredProcedure(OfflineDatabase(database), "p1") { TextMode = false, TextBody = body };
        }

        private static View View(string database, string body)
        {
            return new View(OfflineDatabase(database), "v1") { TextMode = false, TextBody = body };
        }

        /// <summary>
        /// An identical pair still carries an empty message and both full CREATE scripts, with the
        /// bracketed schema-qualified name.
        /// </summary>
        [Fact]
        public void StoredProcedureCompareSchema()
        {
            var same = Procedure("db1", "SELECT 1 AS a").CompareSchema(Procedure("db2", "SELECT 1 AS a"));
            Assert.True(same.IsIdentical);
            Assert.Equal(string.Empty, same.Message);
            Assert.Contains("CREATE PROCEDURE [dbo].[p1]", same.Script1);
            Assert.Contains("SELECT 1 AS a", same.Script2);

            // A differing pair is reported with the message "Script difference".
            var different = Procedure("db1", "SELECT 1 AS a").CompareSchema(Procedure("db2", "SELECT 2 AS a"));
            Assert.False(different.IsIdentical);
            Assert.Equal("Script difference", different.Message);
            Assert.Contains("SELECT 1 AS a", different.Script1);
            Assert.Contains("SELECT 2 AS a", different.Script2);

            // What a string literal holds is no comment, bracket or white space to leave out.
            Assert.False(Procedure("db1", "PRINT '--- step 1 ---'").CompareSchema(Procedure("db2", "PRINT '--- step 2 ---'")).IsIdentical);
        }

        [Fact]
        public void ViewCompareSchema()
        {
            var same = View("db1", "SELECT 1 AS a").CompareSchema(View("db2", "SELECT 1 AS a"));
            Assert.True(same.IsIdentical);
            Assert.Equal(string.Empty, same.Message);
            Assert.Contains("CREATE VIEW [dbo].[v1]", same.Script1);
            Assert.Contains("SELECT 1 AS a", same.Script2);

            var different = View("db1", "SELECT 1 AS a").CompareSchema(View("db2", "SELECT 2 AS a"));
            Assert.False(different.IsIdentical);
            Assert.Equal("Script difference", different.Message);
            Assert.Contains("SELECT 2 AS a", different.Script2);

            // Brackets inside a string literal are kept even with checkBrackets off, so '[a-c]%'
            // and 'a-c%' stay different.
            Assert.False(View("db1", "SELECT a FROM t WHERE a LIKE '[a-c]%'").CompareSchema(View("db2", "SELECT a FROM t WHERE a LIKE 'a-c%'")).IsIdentical);
        }

        [Fact]
        public void WaitsDictionary()
        {
            var waits = WaitTypes.GetWaitsDictionary();
            // Pins the number of entries, so adding or removing an entry means changing this
            // count.
            Assert.Equal(348, waits.Count);
            Assert.StartsWith("Occurs with parallel query plans", waits["CXPACKET"]);
        }

        [Fact]
        public void LatchesDictionary()
        {
            var latches = Latches.GetLatchesDictionary();
            Assert.Equal(118, latches.Count);
            Assert.StartsWith("Used to synchronize short term access to database pages.", latches["BUFFER"]);
        }

        [Fact]
        public void CommentsCountOnlyWithCheckComments()
        {
            // Each comment is replaced by a space and then white space collapses. This body turns
            // into "SELECT 1 AS a  \n  FROM t" and then into "SELECT 1 AS a FROM t".
            string commented = "SELECT 1 AS a -- first\n/* second\nline */ FROM t";
            Assert.True(Procedure("db1", "SELECT 1 AS a FROM t").CompareSchema(Procedure("db2", commented)).IsIdentical);
            // With checkComments on, the comments stay in the text and the scripts differ.
            Assert.False(Procedure("db1", "SELECT 1 AS a FROM t").CompareSchema(Procedure("db2", commented), checkComments: true).IsIdentical);
            // The outer comment holds a nested one and is removed as a whole, up to its own
            // closing mark, which leaves "SELECT 1 AS a FROM t".
            Assert.True(Procedure("db1", "SELECT 1 AS a FROM t").CompareSchema(Procedure("db2", "/* old:\nSELECT 2 /* two */ AS a\n*/ SELECT 1 AS a FROM t")).IsIdentical);
        }

        [Fact]
        public void BracketsCountOnlyWithCheckBrackets()
        {
            // Outside literals, "[dbo].[t]" loses its brackets and becomes "dbo.t".
            Assert.True(View("db1", "SELECT [a] FROM [dbo].[t]").CompareSchema(View("db2", "SELECT a FROM dbo.t")).IsIdentical);
            Assert.False(View("db1", "SELECT [a] FROM [dbo].[t]").CompareSchema(View("db2", "SELECT a FROM dbo.t"), checkBrackets: true).IsIdentical);
            // A quote in a comment that counts starts no string literal.
            Assert.True(View("db1", "-- don't\nSELECT [a] FROM t WHERE b = 'c'").CompareSchema(View("db2", "-- don't\nSELECT a FROM t WHERE b = 'c'"), checkComments: true).IsIdentical);
        }

        [Fact]
        public void CaseCountsOnlyWithoutIgnoreCaseSensitive()
        {
            // By default the final comparison ignores case.
            Assert.True(Procedure("db1", "SELECT 1 AS a").CompareSchema(Procedure("db2", "select 1 as a")).IsIdentical);
            Assert.False(Procedure("db1", "SELECT 1 AS a").CompareSchema(Procedure("db2", "select 1 as a"), ignoreCaseSensitive: false).IsIdentical);
        }

        [Fact]
        public void WhiteSpaceCountsOnlyAsOneSeparator()
        {
            // Leading and trailing white space is trimmed, and each run of tabs, spaces or line
            // breaks becomes one space.
            Assert.True(Procedure("db1", "SELECT 1 AS a").CompareSchema(Procedure("db2", "  SELECT\t1\r\n\r\n   AS a  \r\n")).IsIdentical);
            // White space is collapsed but never dropped, so "1AS" does not match "1 AS".
            Assert.False(Procedure("db1", "SELECT 1 AS a").CompareSchema(Procedure("db2", "SELECT 1AS a")).IsIdentical);
            // White space inside a literal is kept as it is.
            Assert.False(Procedure("db1", "SELECT 'a  b' AS a").CompareSchema(Procedure("db2", "SELECT 'a b' AS a")).IsIdentical);
        }
    }
}
