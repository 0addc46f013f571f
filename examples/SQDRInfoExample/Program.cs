/*
 * Command-line driver for SQDROPS. It builds a SQDataReplicator from the state file path in
 * args[0]. When more arguments are given, Change applies the one change that args[1] names. Walk
 * then prints the service properties, every group, its members, target-check results and
 * statistics. Change runs before Walk, so the printout already shows the change. Only errors
 * raised in Change are caught and turned into exit code 1; errors in Walk are not caught here.
 */
using System;
using System.Collections;
namespace SQDRInfo
{
    /// <summary>
    /// Runs SQDROPS against the stand-in service loaded from the state file named first: makes the
    /// one change that the other arguments name, if any, then walks every read job.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // args[0] is required: with no arguments this line throws before the try below, so the
            // failure is not reported as exit code 1.
            SQDRSVCLib.ISQDataReplicator sqdr = new SQDRSVCLib.SQDataReplicator(args[0]);
            SQDROPS ops = new SQDROPS();
            // Missing arguments, a bad number for delete, an unknown change name and errors thrown
            // by the service or SQDROPS all land in the catch, which prints only the message. For
            // example, "state.json delete Finance x" fails in Int32.Parse and returns 1 without
            // walking.
            try
            {
                if (args.Length > 1)
                    Change(sqdr, ops, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            Walk(sqdr, ops);
            return 0;
        }

        static void Change(SQDRSVCLib.ISQDataReplicator sqdr, SQDROPS ops, string[] args)
        {
            switch (args[1])
            {
                case "importprops":
                    Chilkat.JsonObject values = new Chilkat.JsonObject();
                    values.Load(System.IO.File.ReadAllText(args[2]));
                    Console.WriteLine("ModifyServiceProperties: " + ops.ModifyServiceProperties(sqdr, values));
                    break;
                // Only the recordset's current row is edited: the field whose name equals args[3]
                // gets the string args[4], and then the whole recordset goes to SetGroup. A group
                // that is not found gives no fields, so nothing is edited before SetGroup.
                case "setgroup":
                    ADODB.Recordset rs = sqdr.GetGroup(args[2]);
                    for (int i = 0; i < rs.Fields.Count; i++)
                    {
                        if (rs.Fields[i].Name == args[3])
                            rs.Fields[i].Value = args[4];
                    }
                    ops.SetGroup(sqdr, rs);
                    break;
                case "rename":
                    ops.RenameGroup(sqdr, args[2], args[3]);
                    break;
                case "delete":
                    ops.DeleteGroup(sqdr, args[2], Int32.Parse(args[3]));
                    break;
                case "move":
                    ops.MoveSub(sqdr, args[2], args[3], args[4]);
                    break;
                default:
                    throw new ArgumentException("Unknown change " + args[1]);
            }
        }

        static void Walk(SQDRSVCLib.ISQDataReplicator sqdr, SQDROPS ops)
        {
            Console.WriteLine("Service properties: " + ops.GetServiceProperties(sqdr));
            foreach (string group in ops.GetGroups(sqdr))
            {
                Console.WriteLine("Group " + group);
                Print("  ", ops.GetGroupInfo(sqdr, group));
                // ToArray(typeof(string)) needs every member to be a string, or it throws
                // InvalidCastException. The array is also the list of subscription names handed to
                // the target checker.
                string[] members = (string[])ops.GetGroupMembers(sqdr, group).ToArray(typeof(string));
                Console.WriteLine("  Members: " + String.Join(", ", members));
                ArrayList groupSubs = new ArrayList();
                foreach (TargetCheckerStatistic stat in ops.RunTargetChecker(sqdr, group, members))
                {
                    Console.WriteLine("  Subscription " + stat.GetSourceName() + "." + stat.GetSubName() + " -> " + stat.GetDestName()
                        + ": source " + stat.GetSrcCount() + ", delta " + stat.GetDeltaCount() + ", destination " + stat.GetDestCount()
                        + ", difference " + stat.GetCheckDiff() + ", " + stat.GetDeltaState() + ", checked " + stat.GetCheckTime());
                    Print("    ", ops.GetSubscriptionDetails(sqdr, stat.GetSourceName(), stat.GetSubName()));
                    foreach (Object[] info in ops.GetSubscriptionStats(sqdr, stat.GetSourceName(), stat.GetSubName()))
                        Console.WriteLine("    Statistic: " + info[0]);
                    // Each checked subscription is recorded as (source, group, name), so the group
                    // statistics below cover just the subscriptions the checker returned.
                    groupSubs.Add(new SourceGroupSub(stat.GetSourceName(), group, stat.GetSubName()));
                }
                foreach (ArrayList options in ops.GetGroupStatistics(sqdr, groupSubs))
                {
                    Console.WriteLine("  Statistics:");
                    Print("    ", options);
                }
            }
        }

        /// <summary>
        /// Each element must be an Object[] holding a name at index 0 and a value at index 1.
        /// </summary>
        static void Print(string indent, ArrayList pairs)
        {
            foreach (Object[] pair in pairs)
                Console.WriteLine(indent + pair[0] + " = " + pair[1]);
        }
    }
}
