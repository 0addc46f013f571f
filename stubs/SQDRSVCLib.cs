// Stand-in for the replication service's COM type library (SQDRSVCLib): the interface that
// SQDRInfo calls, in the forms it calls it.
namespace SQDRSVCLib
{
    public interface ISQDataReplicator
    {
        string Service(string command);
        ADODB.Recordset EnumerateGroups();
        ADODB.Recordset GetGroup(string groupName);
        ADODB.Recordset EnumerateGroupMembers(string groupName);
        ADODB.Recordset GetSubscription(string source, string subName);
        ADODB.Recordset GetSubscriptionStatistics(string source, string subName);
        ADODB.Recordset GetGroupMemberStatistics(string group, string source, string sub);
        void TargetChecker(string groupName, string sub);
        ADODB.Recordset GetTargetCheckResults(string groupName, string sub);
        void SetGroup(ADODB.Recordset rs);
        void RenameGroup(string groupName, string newGroupName);
        void DeleteGroup(string groupName, int deleteSubs);
        void MoveSubscription(string sourceName, string subName, string destGroup);
    }
}

namespace SQDRSVCLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Stand-in for the replication service itself, which moves data between databases on other
    /// machines and is not rebuilt here. It keeps the control data of a JSON state file in memory
    /// (changes are not written back) and answers from it.
    /// </summary>
    public class SQDataReplicator : ISQDataReplicator
    {
        private JObject properties;
        private List<JObject> groups;
        private List<JObject> subscriptions;
        private List<JObject> checkResults = new List<JObject>();

        /// <summary>
        /// Reads the state file: "properties", "groups" and "subscriptions".
        /// </summary>
        public SQDataReplicator(string stateFile)
        {
            JObject state = JObject.Parse(File.ReadAllText(stateFile));
            properties = (JObject)state["properties"];
            groups = state["groups"].Cast<JObject>().ToList();
            subscriptions = state["subscriptions"].Cast<JObject>().ToList();
        }

        public string Service(string command)
        {
            JObject request = JObject.Parse(command);
            string name = (string)request["command"];
            JObject reply = new JObject();
            if (name == "exportprops")
            {
                reply["exportProps"] = properties.DeepClone();
            }
            else if (name == "importprops")
            {
                JObject rejected = new JObject();
                JObject parameters = (JObject)request["parameters"];
                foreach (JProperty p in parameters.Properties())
                {
                    if (properties[p.Name] == null)
                        rejected[p.Name] = "unknown";
                    else if (properties[p.Name].Type != p.Value.Type)
                        rejected[p.Name] = "invalid";
                }
                if (rejected.Count > 0)
                    return new JObject(new JProperty("cmdchkrm", rejected)).ToString(Formatting.None);
                foreach (JProperty p in parameters.Properties())
                    properties[p.Name] = p.Value.DeepClone();
                reply["importProps"] = properties.DeepClone();
            }
            else
            {
                throw new COMException("Unknown command: " + name);
            }
            return reply.ToString(Formatting.None);
        }

        public ADODB.Recordset EnumerateGroups()
        {
            return Rows(groups);
        }

        public ADODB.Recordset GetGroup(string groupName)
        {
            return Rows(groups.Where(g => InGroup(g, groupName)));
        }

        public ADODB.Recordset EnumerateGroupMembers(string groupName)
        {
            return Rows(subscriptions.Where(s => InGroup(s, groupName)).Select(s => new JObject(
                new JProperty("GroupName", s["GroupName"]),
                new JProperty("SourceName", s["SourceName"]),
                new JProperty("SubscriptionName", s["SubscriptionName"]))));
        }

        public ADODB.Recordset GetSubscription(string source, string subName)
        {
            return Rows(FindSubscriptions(source, subName).Select(s =>
            {
                JObject details = (JObject)s.DeepClone();
                details.Remove("statistics");
                return details;
            }));
        }

        public ADODB.Recordset GetSubscriptionStatistics(string source, string subName)
        {
            return Rows(FindSubscriptions(source, subName).Select(s => (JObject)s["statistics"]));
        }

        public ADODB.Recordset GetGroupMemberStatistics(string group, string source, string sub)
        {
            return Rows(FindSubscriptions(source, sub).Where(s => InGroup(s, group)).Select(s => (JObject)s["statistics"]));
        }

        /// <summary>
        /// Compares the subscription's source and destination counts and keeps the result for
        /// GetTargetCheckResults.
        /// </summary>
        public void TargetChecker(string groupName, string sub)
        {
            JObject s = subscriptions.FirstOrDefault(x => IsOf(x, groupName, sub));
            if (s == null)
                throw new COMException("No subscription " + sub + " in group " + groupName);
            checkResults.RemoveAll(r => IsOf(r, groupName, sub));
            checkResults.Add(new JObject(
                new JProperty("GroupName", groupName),
                new JProperty("SubscriptionName", sub),
                new JProperty("SourceName", s["SourceName"]),
                new JProperty("DestinationName", s["DestinationName"]),
                new JProperty("SourceCount", s["SourceCount"]),
                new JProperty("DeltaCount", s["DeltaCount"]),
                new JProperty("DestCount", s["DestCount"]),
                new JProperty("CheckDiff", (int)s["SourceCount"] - (int)s["DestCount"]),
                new JProperty("DeltaState", s["DeltaState"]),
                new JProperty("CheckTime", DateTime.Now)));
        }

        public ADODB.Recordset GetTargetCheckResults(string groupName, string sub)
        {
            return Rows(checkResults.Where(r => IsOf(r, groupName, sub)));
        }

        /// <summary>
        /// The current row replaces the group of the same GroupName, or is added as a new group.
        /// </summary>
        public void SetGroup(ADODB.Recordset rs)
        {
            if (rs.EOF)
                throw new COMException("No current record to save");
            JObject group = new JObject();
            for (int i = 0; i < rs.Fields.Count; i++)
                group[rs.Fields[i].Name] = new JValue(rs.Fields[i].Value);
            int index = groups.FindIndex(g => InGroup(g, (string)group["GroupName"]));
            if (index < 0)
                groups.Add(group);
            else
                groups[index] = group;
        }

        public void RenameGroup(string groupName, string newGroupName)
        {
            JObject group = FindGroup(groupName);
            if (groups.Any(g => InGroup(g, newGroupName)))
                throw new COMException("Group " + newGroupName + " already exists");
            group["GroupName"] = newGroupName;
            foreach (JObject s in subscriptions.Where(x => InGroup(x, groupName)))
                s["GroupName"] = newGroupName;
        }

        /// <summary>
        /// Removes the group; its subscriptions go too when deleteSubs is not 0, else they are left
        /// in no group.
        /// </summary>
        public void DeleteGroup(string groupName, int deleteSubs)
        {
            groups.Remove(FindGroup(groupName));
            foreach (JObject s in subscriptions.Where(x => InGroup(x, groupName)).ToList())
            {
                if (deleteSubs != 0)
                    subscriptions.Remove(s);
                else
                    s["GroupName"] = "";
            }
        }

        public void MoveSubscription(string sourceName, string subName, string destGroup)
        {
            FindGroup(destGroup);
            JObject s = FindSubscriptions(sourceName, subName).FirstOrDefault();
            if (s == null)
                throw new COMException("Unknown subscription " + sourceName + "." + subName);
            s["GroupName"] = destGroup;
        }

        private JObject FindGroup(string groupName)
        {
            JObject group = groups.FirstOrDefault(g => InGroup(g, groupName));
            if (group == null)
                throw new COMException("Unknown group " + groupName);
            return group;
        }

        private static bool InGroup(JObject row, string groupName)
        {
            return (string)row["GroupName"] == groupName;
        }

        /// <summary>
        /// Whether the row, a subscription or a check result, is the subscription sub of the group.
        /// </summary>
        private static bool IsOf(JObject row, string groupName, string sub)
        {
            return InGroup(row, groupName) && (string)row["SubscriptionName"] == sub;
        }

        private IEnumerable<JObject> FindSubscriptions(string source, string subName)
        {
            return subscriptions.Where(s => (string)s["SourceName"] == source && (string)s["SubscriptionName"] == subName);
        }

        /// <summary>
        /// A recordset of the objects, a row each, whose fields are the first object's members;
        /// JSON integers come out as Int32.
        /// </summary>
        private static ADODB.Recordset Rows(IEnumerable<JObject> objects)
        {
            List<string> names = new List<string>();
            List<object[]> values = new List<object[]>();
            foreach (JObject o in objects)
            {
                if (values.Count == 0)
                    names = o.Properties().Select(p => p.Name).ToList();
                values.Add(names.Select(n => o[n].Type == JTokenType.Integer ? (int)o[n] : ((JValue)o[n]).Value).ToArray());
            }
            ADODB.Recordset rs = new ADODB.Recordset();
            rs.Open(names, values);
            return rs;
        }
    }
}
