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
