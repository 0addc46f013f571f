/*
 * Wraps calls on an ISQDataReplicator object for a Windows Forms client. Two methods exchange JSON
 * command strings through Service; the read methods turn ADODB recordsets into ArrayLists of
 * values or [name, value] pairs, and the last four pass group and subscription changes straight
 * through. Each read method closes the recordset it received. On an exception it shows an error
 * dialog and returns its default or partial result instead of throwing, while the four edit
 * methods let exceptions reach the caller. GetGroupStatistics consumes SourceGroupSub items, and
 * RunTargetChecker fills TargetCheckerStatistic objects.
 */
using System;
using System.Collections;
namespace SQDRInfo
{
    /// <summary>
    /// Holds no state: each method works only on the replicator passed in, so one instance can
    /// serve every call.
    /// </summary>
    class SQDROPS
    {
        /// <summary>
        /// Sends the exportprops command with null parameters and hands back the raw reply
        /// unparsed. The result is null when the service returns null, and an empty string when the
        /// call throws, after an error dialog.
        /// </summary>
        public String GetServiceProperties(SQDRSVCLib.ISQDataReplicator sqdr)
        {
            string command = "{\"command\":\"exportprops\", \"parameters\":null }";
            string returnValue = "";
            try
            {
                returnValue = sqdr.Service(command);
                if (returnValue == null)
                    return null;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties - Call to GetServiceProperties()", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            return returnValue;
        }

        /// <summary>
        /// Sends importprops with the caller's JSON object spliced in as parameters. It returns
        /// true only when the reply parses and holds an importProps object; a null or unparsable
        /// reply gives false with no dialog.
        /// </summary>
        public Boolean ModifyServiceProperties(SQDRSVCLib.ISQDataReplicator sqdr, Chilkat.JsonObject values)
        {
            Boolean returnValue = false;
            // Emit output is inserted verbatim between the parameters key and the closing brace,
            // so values must emit a complete JSON value for the command to stay well formed.
            string command = "{\"command\":\"importprops\", \"parameters\":" + values.Emit() + " }";
            string jsonResult = "";
            try
            { 
                jsonResult = sqdr.Service(command);
                if (jsonResult != null)
                {
                    Chilkat.JsonObject jresult = new Chilkat.JsonObject();
                    if (jresult.Load(jsonResult))
                    {
                        if (jresult.ObjectOf("importProps") == null)
                        {
                            // A reply that has neither importProps nor cmdchkrm is reported as
                            // unknown; one with cmdchkrm has its members listed instead.
                            if (jresult.ObjectOf("cmdchkrm") == null)
                            {
                                System.Windows.Forms.MessageBox.Show(null, "Unknown json object", "Save Service Property", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                            else
                            {
                                string err = "Error saving properties\r\n";
                                Chilkat.JsonObject jerr = jresult.ObjectOf("cmdchkrm");
                                // Each member becomes one line of name, a space and its string
                                // value. For example, members a:"x" and b:"y" give Error saving
                                // properties, then a x, then b y, each ended by CRLF.
                                for (int i = 0; i < jerr.Size; i++)
                                {
                                    err += jerr.NameAt(i) + " " + jerr.StringAt(i) + "\r\n"; 
                                }
                                System.Windows.Forms.MessageBox.Show(null, err, "Save Service Property", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            { 
                // Failures from the service call or from parsing end here with returnValue still
                // false.
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties - Call to ModifyServiceProperty()", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            return returnValue;
        }

        /// <summary>
        /// Collects the first column of every row as a string, in recordset order; a null or empty
        /// recordset gives an empty list.
        /// </summary>
        public System.Collections.ArrayList GetGroups(SQDRSVCLib.ISQDataReplicator sqdr)
        {
            System.Collections.ArrayList returnValue = new System.Collections.ArrayList();
            // Gives rs a value before the try so the catch block can refer to it; the service's
            // result replaces it.
            ADODB.Recordset rs = new ADODB.Recordset();
            try
            {
                rs = sqdr.EnumerateGroups();
                if (rs == null)
                    return returnValue;
                if (rs.EOF == true)
                {
                    rs.Close();
                    return returnValue;
                }
                // The first row is read before the loop and each later row inside it. A value that
                // is not a string throws at the cast, so the list returned holds only the names
                // read before that row.
                rs.MoveFirst();
                returnValue.Add((string)rs.Fields[0].UnderlyingValue);
                rs.MoveNext();
                while (rs.EOF == false)
                {
                    returnValue.Add((string)rs.Fields[0].UnderlyingValue);
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties - Call to EnumerateGroups()", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); 
                // Close is wrapped because rs may still be the unopened placeholder, and a second
                // exception from closing it would otherwise escape the method.
                try
                {
                    rs.Close();
                }
                catch (Exception)
                { 
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Reads only the first row of the group recordset and returns one [field name, value]
        /// array per column, in column order.
        /// </summary>
        public System.Collections.ArrayList GetGroupInfo(SQDRSVCLib.ISQDataReplicator sqdr, string groupName)
        {
            ADODB.Recordset rs = new ADODB.Recordset();
            System.Collections.ArrayList returnValue = new System.Collections.ArrayList();
            try
            {
                rs = sqdr.GetGroup(groupName);
                if (rs == null)
                    return returnValue;

                if (rs.EOF == true)
                {
                    rs.Close();
                    return returnValue;
                }

                rs.MoveFirst();
                for (int i = 0; i < rs.Fields.Count; i++)
                {
                    Object[] pair = new Object[2];
                    pair[0] = rs.Fields[i].Name;
                    pair[1] = rs.Fields[i].Value;
                    // Columns holding a COM object are dropped, since ToString gives only the type
                    // name. For example, columns A=1, B=<COM object>, C="x" yield [A,1] and
                    // [C,"x"].
                    if (pair[1].ToString() == "System.__ComObject")
                        continue;
                    returnValue.Add(pair);
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                try
                {
                    rs.Close();
                }
                catch (Exception)
                { 
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the third column (index 2) of every row as the raw field value, without
        /// converting it to string.
        /// </summary>
        public System.Collections.ArrayList GetGroupMembers(SQDRSVCLib.ISQDataReplicator sqdr, string groupName)
        {
            ADODB.Recordset rs = new ADODB.Recordset();
            System.Collections.ArrayList returnValue = new System.Collections.ArrayList();
            try
            { 
                rs = sqdr.EnumerateGroupMembers(groupName);
                if (rs == null)
                    return returnValue;
                if (rs.EOF == true)
                {
                    rs.Close();
                    return returnValue;
                }
                // Reading starts at the recordset's current row; there is no MoveFirst call here
                // as in the other readers.
                while (rs.EOF == false)
                {
                    returnValue.Add(rs.Fields[2].Value);
                    rs.MoveNext();
                }
                rs.Close();

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                try
                {
                    rs.Close();
                }
                catch (Exception)
                { 
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Uses the same first-row [name, value] extraction as GetGroupInfo, applied to the
        /// subscription named by source and subName.
        /// </summary>
        public System.Collections.ArrayList GetSubscriptionDetails(SQDRSVCLib.ISQDataReplicator sqdr, string source, string subName)
        {
            ADODB.Recordset rs = new ADODB.Recordset();
            System.Collections.ArrayList returnValue = new System.Collections.ArrayList();
            try
            { 
                rs = sqdr.GetSubscription(source, subName);
                if (rs == null)
                    return returnValue;
                if (rs.EOF == true)
                {
                    rs.Close();
                    return returnValue;
                }
                rs.MoveFirst();
                for (int i = 0; i < rs.Fields.Count; i++)
                {
                    Object[] pair = new Object[2];
                    pair[0] = rs.Fields[i].Name;
                    pair[1] = rs.Fields[i].Value;
                    if (pair[1].ToString() == "System.__ComObject")
                        continue;
                    returnValue.Add(pair);
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                try
                {
                    rs.Close();
                }
                catch (Exception)
                { 
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns a list holding at most one item: a one-element array with the seventh column
        /// (index 6) of the first row. A recordset with fewer than seven columns throws into the
        /// dialog, leaving the list empty.
        /// </summary>
        public System.Collections.ArrayList GetSubscriptionStats(SQDRSVCLib.ISQDataReplicator sqdr, string source, string subName)
        {
            System.Collections.ArrayList returnValue = new System.Collections.ArrayList();
            ADODB.Recordset rs = new ADODB.Recordset();
            try
            {
                rs = sqdr.GetSubscriptionStatistics(source, subName);
                if (rs == null)
                    return returnValue;
                if (rs.EOF == true)
                {
                    rs.Close();
                    return returnValue;
                }
                rs.MoveFirst();
                Object[] info = new Object[1];
                info[0] = rs.Fields[6].Value;
                returnValue.Add(info);
                rs.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                try
                {
                    rs.Close();
                }
                catch (Exception)
                { 
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns one list per input item that has statistics: a leading ["Name", sub] pair
        /// followed by that member's statistics pairs.
        /// </summary>
        public System.Collections.ArrayList GetGroupStatistics(SQDRSVCLib.ISQDataReplicator sqdr, System.Collections.ArrayList alIn)
        {
            ADODB.Recordset rs = new ADODB.Recordset();
            System.Collections.ArrayList returnValue = new System.Collections.ArrayList();
            try
            {
                // The foreach casts each item to SourceGroupSub, so an item of another type throws
                // and ends the loop, keeping the lists built so far.
                foreach (SourceGroupSub myRowIn in alIn)
                {
                    System.Collections.ArrayList options = new System.Collections.ArrayList();
                    // rs is reassigned per member, so the catch block closes only the recordset of
                    // the member that failed; earlier ones were closed at the end of their
                    // iteration.
                    rs = sqdr.GetGroupMemberStatistics(myRowIn.group, myRowIn.source, myRowIn.sub);
                    // A member with a null or empty result is left out, and the loop goes on with
                    // the next member.
                    if (rs == null)
                        continue;
                    if (rs.EOF == true)
                    {
                        rs.Close();
                        continue;
                    }
                    rs.MoveFirst();
                    // The Name pair marks which member the following pairs belong to. For example,
                    // sub S1 with columns X=5 gives [[Name,S1],[X,5]].
                    Object[] name = new Object[2];
                    name[0] = "Name";
                    name[1] = myRowIn.sub;
                    options.Add(name);
                    for (int i = 0; i < rs.Fields.Count; i++)
                    {
                        Object[] pair = new Object[2];
                        pair[0] = rs.Fields[i].Name;
                        pair[1] = rs.Fields[i].Value;
                        // COM-object values are skipped, as in GetGroupInfo.
                        if (pair[1].ToString() == "System.__ComObject")
                            continue;
                        options.Add(pair);
                    }
                    returnValue.Add(options);
                    rs.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SQDR Properties - GetStatistics", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                try
                {
                    rs.Close();
                }
                catch (Exception)
                { 
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Runs the checker for each named subscription and then reads its results; a subscription
        /// with no results is left out. The first failure shows one dialog naming that subscription
        /// and returns the statistics gathered before it.
        /// </summary>
        public System.Collections.ArrayList RunTargetChecker(SQDRSVCLib.ISQDataReplicator sqdr, string groupName, string[] subNames)
        {
            ADODB.Recordset rs = new ADODB.Recordset();
            System.Collections.ArrayList returnValue = new System.Collections.ArrayList();
            // Kept outside the loop so the catch block can name the subscription being processed;
            // it is still empty if the failure comes before the first item.
            string subName = "";
            try
            {
                foreach (string sub in subNames)
                {
                    subName = sub;
                    // A fresh statistic is created per subscription and added only when results
                    // exist. Any column not matched below leaves its field at null or zero.
                    TargetCheckerStatistic stat = new TargetCheckerStatistic();
                    try
                    {
                        // The checker runs first and its results are read afterwards for the same
                        // group and subscription. A COM failure is rethrown as a plain Exception
                        // carrying only its message, which the outer catch reports.
                        sqdr.TargetChecker(groupName, sub);
                    }
                    catch (System.Runtime.InteropServices.COMException ex)
                    { 
                        throw new Exception(ex.Message);
                    }
                    rs = sqdr.GetTargetCheckResults(groupName, sub);
                    if (rs == null)
                        continue;
                    if (rs.EOF == true)
                    {
                        rs.Close();
                        continue;
                    }
                    rs.MoveFirst();
                    // Columns are matched by name, not position, so their order does not matter
                    // and unknown names are ignored.
                    for (int i = 0; i < rs.Fields.Count; i++)
                    {
                        switch (rs.Fields[i].Name)
                        {
                            case "GroupName":
                                stat.SetGroupName(rs.Fields[i].Value.ToString());
                                break;
                            case "SubscriptionName":
                                stat.SetSubName(rs.Fields[i].Value.ToString());
                                break;
                            case "SourceName":
                                stat.SetSourceName(rs.Fields[i].Value.ToString());
                                break;
                            case "DestinationName":
                                stat.SetDestName(rs.Fields[i].Value.ToString());
                                break;
                            case "SourceCount":
                                // The count columns are unboxed straight to Int32. A value of any
                                // other type, including DBNull, throws and stops the run at this
                                // subscription.
                                stat.SetSrcCount((Int32)rs.Fields[i].Value);
                                break;
                            case "DeltaCount":
                                stat.SetDeltaCount((Int32)rs.Fields[i].Value);
                                break;
                            case "DestCount":
                                stat.SetDestCount((Int32)rs.Fields[i].Value);
                                break;
                            case "CheckDiff":
                                stat.SetCheckDiff((Int32)rs.Fields[i].Value);
                                break;
                            case "DeltaState":
                                stat.SetDeltaState(rs.Fields[i].Value.ToString());
                                break;
                            case "CheckTime":
                                stat.SetCheckTime(rs.Fields[i].Value.ToString());
                                break;
                            default:
                                break;
                        }
                    }
                    returnValue.Add(stat);
                    rs.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("TargetChecker failed for subscription " + subName + " : " + System.Environment.NewLine + ex.Message, "SQDR Properties", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                try
                {
                    rs.Close();
                }
                catch (Exception)
                { 
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Passes the recordset to the service unchanged; unlike the readers, failures are rethrown
        /// to the caller rather than shown in a dialog.
        /// </summary>
        public void SetGroup(SQDRSVCLib.ISQDataReplicator sqdr, ADODB.Recordset rs)
        {
            try
            {
                sqdr.SetGroup(rs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return;
        }

        /// <summary>
        /// Forwards both names to the service; exceptions go to the caller.
        /// </summary>
        public void RenameGroup(SQDRSVCLib.ISQDataReplicator sqdr, string groupName, string newGroupName)
        {
            try
            {
                sqdr.RenameGroup(groupName,newGroupName);
            }
            catch (Exception ex)
            {
               throw ex;
            }
            return;
        }

        /// <summary>
        /// deleteSubs is passed through unchanged; exceptions go to the caller.
        /// </summary>
        public void DeleteGroup(SQDRSVCLib.ISQDataReplicator sqdr, string groupName, Int32 deleteSubs)
        {
            try
            {
                sqdr.DeleteGroup(groupName,deleteSubs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return;
        }

        /// <summary>
        /// Forwards sourceName, subName and destGroup to MoveSubscription in that order; exceptions
        /// go to the caller.
        /// </summary>
        public void MoveSub(SQDRSVCLib.ISQDataReplicator sqdr, string sourceName, string subName, string destGroup)
        {
            try
            {
                sqdr.MoveSubscription(sourceName, subName,destGroup);
            }
            catch (Exception ex)
            {
              throw ex;
            }
            return;
        }
    }
}
