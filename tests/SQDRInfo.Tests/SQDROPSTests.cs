/*
 * xUnit tests that run each SQDROPS job against a SQDataReplicator read from replicator.json.
 * xUnit builds a new instance for every test, so each test starts from the file's state, and
 * changes made by one test never reach another. A call that opens a dialog would block its test,
 * so a Windows Forms timer closes open forms every 200 ms and counts them in dialogsClosed. The
 * failure tests check that count. Dispose stops the timer after each test.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SQDRInfo.Tests
{
    /// <summary>
    /// Each job of SQDROPS against the stand-in service, loaded afresh from the sample state.
    /// </summary>
    public class SQDROPSTests : IDisposable
    {
        /// <summary>
        /// The sample state is read from the test output folder, so replicator.json must be copied
        /// there. As a field initializer, this runs again for each test instance.
        /// </summary>
        private readonly SQDRSVCLib.ISQDataReplicator sqdr = new SQDRSVCLib.SQDataReplicator(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "replicator.json"));
        private readonly SQDROPS ops = new SQDROPS();
        /// <summary>
        /// A Windows Forms timer ticks on the thread that created it, and only while a message loop
        /// runs there, such as the loop of a modal dialog that a call opens. That is how Tick can
        /// close a dialog the test thread itself is waiting on.
        /// </summary>
        private readonly Timer dialogCloser = new Timer { Interval = 200 };
        private int dialogsClosed;

        /// <summary>
        /// A dialog that a call shows is closed by a timer, so that the call returns; dialogsClosed counts them.
        /// </summary>
        public SQDROPSTests()
        {
            dialogCloser.Tick += (sender, e) =>
            {
                // The forms are copied to a list first because closing one removes it from
                // Application.OpenForms, which would break an enumeration of that collection.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Close();
                    dialogsClosed++;
                }
            };
            dialogCloser.Start();
        }

        [Fact]
        public void ServicePropertiesAreRead()
        {
            JObject reply = JObject.Parse(ops.GetServiceProperties(sqdr));
            Assert.Equal("SQDRCTL", (string)reply["exportProps"]["ControlDatabase"]);
        }

        [Fact]
        public void ServicePropertiesAreChanged()
        {
            Assert.True(ops.ModifyServiceProperties(sqdr, Json("{\"LogLevel\": 3}")));
            Assert.Equal(3, (int)JObject.Parse(ops.GetServiceProperties(sqdr))["exportProps"]["LogLevel"]);
        }

        [Fact]
        public void RejectedPropertiesReturnFalseAndChangeNothing()
        {
            string before = ops.GetServiceProperties(sqdr);
            // Colour is not a known property, so the whole import is refused. LogLevel 3 is not
            // applied either, exactly one dialog is expected, and the exported text stays equal to
            // the text before the call.
            Assert.False(ops.ModifyServiceProperties(sqdr, Json("{\"LogLevel\": 3, \"Colour\": \"red\"}")));
            Assert.Equal(1, dialogsClosed);
            Assert.Equal(before, ops.GetServiceProperties(sqdr));
        }

        [Fact]
        public void GroupsAreListed()
        {
            // Assert.Equal compares the arrays element by element, so this also fixes the order in
            // which groups are returned.
            Assert.Equal(new object[] { "Finance", "Sales" }, ops.GetGroups(sqdr).ToArray());
        }

        [Fact]
        public void GroupDetailsAreRead()
        {
            Assert.Equal(new[] { "GroupName=Sales", "Description=Orders and customers", "ApplyOrder=2", "Schedule=Every 15 minutes", "Status=Active" },
                Pairs(ops.GetGroupInfo(sqdr, "Sales")));
        }

        [Fact]
        public void GroupMembersAreListed()
        {
            Assert.Equal(new object[] { "GL_JOURNAL", "AP_INVOICE" }, ops.GetGroupMembers(sqdr, "Finance").ToArray());
        }

        [Fact]
        public void SubscriptionDetailsAreRead()
        {
            Assert.Equal(new[] { "SourceName=ORASALES", "SubscriptionName=ORDERS", "GroupName=Sales", "DestinationName=SQLDW",
                "SourceCount=903211", "DeltaCount=1290", "DestCount=902870", "DeltaState=Applying" },
                Pairs(ops.GetSubscriptionDetails(sqdr, "ORASALES", "ORDERS")));
        }

        [Fact]
        public void SubscriptionStatisticIsTheSeventhField()
        {
            object[] info = (object[])Assert.Single(ops.GetSubscriptionStats(sqdr, "ORASALES", "ORDERS"));
            Assert.Equal(10560, info[0]);
        }

        [Fact]
        public void GroupMemberStatisticsFollowTheirName()
        {
            ArrayList members = new ArrayList { new SourceGroupSub("DB2PROD", "Finance", "GL_JOURNAL"), new SourceGroupSub("DB2PROD", "Finance", "AP_INVOICE") };
            ArrayList result = ops.GetGroupStatistics(sqdr, members);
            // There is one statistics list per member, in member order, so result[1] belongs to
            // AP_INVOICE and starts with its name.
            Assert.Equal(2, result.Count);
            Assert.Equal(new[] { "Name=AP_INVOICE", "Inserts=402", "Updates=96", "Deletes=3", "Errors=1", "LastApply=2026-12-12 23:08:41",
                "Latency=11", "RowsApplied=501", "State=Running" }, Pairs((ArrayList)result[1]));
        }

        [Fact]
        public void GroupStatisticsLeaveOutAMemberNotInTheGroup()
        {
            // ORASALES.ORDERS belongs to Sales, not Finance (see SubscriptionDetailsAreRead), so
            // passing it under Finance gives no entry: three members go in and two statistics come
            // out, in the order given.
            ArrayList members = new ArrayList { new SourceGroupSub("DB2PROD", "Finance", "GL_JOURNAL"), new SourceGroupSub("ORASALES", "Finance", "ORDERS"),
                new SourceGroupSub("DB2PROD", "Finance", "AP_INVOICE") };
            ArrayList result = ops.GetGroupStatistics(sqdr, members);
            Assert.Equal(new[] { "Name=GL_JOURNAL", "Name=AP_INVOICE" }, result.Cast<ArrayList>().Select(options => Pairs(options)[0]));
        }

        [Fact]
        public void TargetCheckerGivesCountsAndDifference()
        {
            ArrayList result = ops.RunTargetChecker(sqdr, "Sales", new[] { "ORDERS", "CUSTOMERS" });
            Assert.Equal(2, result.Count);
            TargetCheckerStatistic stat = (TargetCheckerStatistic)result[0];
            // The difference 341 is SourceCount 903211 minus DestCount 902870.
            Assert.Equal(new object[] { "Sales", "ORDERS", "ORASALES", "SQLDW", 903211, 1290, 902870, 341, "Applying" },
                new object[] { stat.GetGroupName(), stat.GetSubName(), stat.GetSourceName(), stat.GetDestName(), stat.GetSrcCount(),
                    stat.GetDeltaCount(), stat.GetDestCount(), stat.GetCheckDiff(), stat.GetDeltaState() });
            // CheckTime is set when the check runs, so only its presence is asserted.
            Assert.False(String.IsNullOrEmpty(stat.GetCheckTime()));
            Assert.Equal("CUSTOMERS", ((TargetCheckerStatistic)result[1]).GetSubName());
        }

        [Fact]
        public void TargetCheckerStopsAtTheFirstFailure()
        {
            // GL_JOURNAL is a Finance member, so checking it under Sales fails. The one dialog is
            // that failure, and CUSTOMERS, which comes after it, is never checked, which leaves
            // only ORDERS.
            ArrayList result = ops.RunTargetChecker(sqdr, "Sales", new[] { "ORDERS", "GL_JOURNAL", "CUSTOMERS" });
            Assert.Equal(1, dialogsClosed);
            Assert.Equal("ORDERS", ((TargetCheckerStatistic)Assert.Single(result)).GetSubName());
        }

        [Fact]
        public void GroupIsSaved()
        {
            // These are the same steps as the example program's setgroup change: edit the named
            // field of the current row, then hand the whole recordset back.
            ADODB.Recordset rs = sqdr.GetGroup("Sales");
            for (int i = 0; i < rs.Fields.Count; i++)
            {
                if (rs.Fields[i].Name == "Schedule")
                    rs.Fields[i].Value = "Hourly";
            }
            ops.SetGroup(sqdr, rs);
            Assert.Contains("Schedule=Hourly", Pairs(ops.GetGroupInfo(sqdr, "Sales")));
        }

        [Fact]
        public void GroupIsRenamedWithItsMembers()
        {
            // Retail keeps the place Sales had in the group list, and the members follow the group
            // to its new name.
            ops.RenameGroup(sqdr, "Sales", "Retail");
            Assert.Equal(new object[] { "Finance", "Retail" }, ops.GetGroups(sqdr).ToArray());
            Assert.Equal(new object[] { "ORDERS", "CUSTOMERS" }, ops.GetGroupMembers(sqdr, "Retail").ToArray());
        }

        [Fact]
        public void GroupIsDeletedWithItsSubscriptions()
        {
            // A deleteSubs of 1 removes the group's subscriptions as well, so the details of
            // GL_JOURNAL, a Finance member, come back empty.
            ops.DeleteGroup(sqdr, "Finance", 1);
            Assert.Equal(new object[] { "Sales" }, ops.GetGroups(sqdr).ToArray());
            Assert.Empty(ops.GetSubscriptionDetails(sqdr, "DB2PROD", "GL_JOURNAL"));
        }

        [Fact]
        public void SubscriptionIsMoved()
        {
            // The moved subscription goes to the end of Finance's members and leaves Sales with
            // only CUSTOMERS.
            ops.MoveSub(sqdr, "ORASALES", "ORDERS", "Finance");
            Assert.Equal(new object[] { "GL_JOURNAL", "AP_INVOICE", "ORDERS" }, ops.GetGroupMembers(sqdr, "Finance").ToArray());
            Assert.Equal(new object[] { "CUSTOMERS" }, ops.GetGroupMembers(sqdr, "Sales").ToArray());
        }

        [Fact]
        public void ChangesOnAnUnknownGroupPassTheServiceErrorOn()
        {
            // Payroll is not a group, so GetGroup returns a recordset with no rows. Each call is
            // expected to let the service's COMException through to the caller.
            Assert.Throws<COMException>(() => ops.SetGroup(sqdr, sqdr.GetGroup("Payroll")));
            Assert.Throws<COMException>(() => ops.RenameGroup(sqdr, "Payroll", "Wages"));
            Assert.Throws<COMException>(() => ops.DeleteGroup(sqdr, "Payroll", 0));
            Assert.Throws<COMException>(() => ops.MoveSub(sqdr, "ORASALES", "ORDERS", "Payroll"));
        }

        /// <summary>
        /// Wraps JSON text in a Chilkat.JsonObject, the form that ModifyServiceProperties takes.
        /// </summary>
        private static Chilkat.JsonObject Json(string text)
        {
            Chilkat.JsonObject json = new Chilkat.JsonObject();
            json.Load(text);
            return json;
        }

        private static string[] Pairs(ArrayList pairs)
        {
            // Each value is formatted with its default text, so an Int32 2 becomes "2" and lists
            // can be compared as plain strings.
            return pairs.Cast<object[]>().Select(pair => pair[0] + "=" + pair[1]).ToArray();
        }

        public void Dispose()
        {
            dialogCloser.Dispose();
        }
    }
}
