using System;
using System.Linq;
namespace SQDRInfo
{
    /// <summary>
    /// Holds one row of checker results. SQDROPS fills it field by field through the setters, and
    /// any column left unset keeps its default value.
    /// </summary>
    class TargetCheckerStatistic
    {
        /// <summary>
        /// Get/Set Group Name.
        /// </summary>
        protected String groupName;
        /// <summary>
        /// Get/Set Subscription Name.
        /// </summary>
        protected String subName;
        /// <summary>
        /// Get/Set Source Name.
        /// </summary>
        protected String sourceName;
        /// <summary>
        /// Get/Set Destination Name.
        /// </summary>
        protected String destName;
        /// <summary>
        /// Get/Set Source Count.
        /// </summary>
        protected Int32 sourceCount;
        /// <summary>
        /// Get/Set Delta Count.
        /// </summary>
        protected Int32 deltaCount;
        /// <summary>
        /// Get/Set Destination Count.
        /// </summary>
        protected Int32 destCount;
        /// <summary>
        /// Get/Set Check Difference.
        /// </summary>
        protected Int32 checkDiff;
        /// <summary>
        /// Get/Set Delta State.
        /// </summary>
        protected String deltaState;
        /// <summary>
        /// Get/Set Check Time.
        /// </summary>
        protected String checkTime;

        /// <summary>
        /// Used when the values arrive one column at a time. Strings start as null and counts start
        /// at 0 until they are set.
        /// </summary>
        public TargetCheckerStatistic()
        {
        }

        /// <summary>
        /// Contructor of ojbect from parameters.
        /// </summary>
        /// <param name="gn">Group Name.</param>
        /// <param name="sbn">Subscription Name.</param>
        /// <param name="srcn">Source Name.</param>
        /// <param name="dn">Destination Name.</param>
        /// <param name="sc">Source Count.</param>
        /// <param name="dltc">Delta Count.</param>
        /// <param name="dc">Destination Count.</param>
        /// <param name="cd">Check Difference.</param>
        /// <param name="ds">Delta State.</param>
        /// <param name="ct">Check Time.</param>
        public TargetCheckerStatistic(string gn, string sbn, string srcn, string dn, Int32 sc,
                                            Int32 dltc, Int32 dc, Int32 cd, string ds, string ct)
        {
            groupName = gn;
            subName = sbn;
            sourceName = srcn;
            destName = dn;
            sourceCount = sc;
            deltaCount = dltc;
            destCount = dc;
            checkDiff = cd;
            deltaState = ds;
            checkTime = ct;
        }

        /// <summary>
        /// Set Group Name.
        /// </summary>
        /// <param name="input"></param>
        public void SetGroupName(String input)
        {
            groupName = input;
        }

        /// <summary>
        /// Set Subscription Name.
        /// </summary>
        /// <param name="input"></param>
        public void SetSubName(String input)
        {
            subName = input;
        }

        /// <summary>
        /// Set Source Name.
        /// </summary>
        /// <param name="input"></param>
        public void SetSourceName(String input)
        {
            sourceName = input;
        }

        /// <summary>
        /// Set Destination Name.
        /// </summary>
        /// <param name="input"></param>
        public void SetDestName(String input)
        {
            destName = input;
        }

        /// <summary>
        /// Set Source Count.
        /// </summary>
        /// <param name="input"></param>
        public void SetSrcCount(Int32 input)
        {
            sourceCount = input;
        }

        /// <summary>
        /// Set Delta Count.
        /// </summary>
        /// <param name="input"></param>
        public void SetDeltaCount(Int32 input)
        {
            deltaCount = input;
        }

        /// <summary>
        /// Set Destination Count.
        /// </summary>
        /// <param name="input"></param>
        public void SetDestCount(Int32 input)
        {
            destCount = input;
        }

        /// <summary>
        /// Set Check Difference.
        /// </summary>
        /// <param name="input"></param>
        public void SetCheckDiff(Int32 input)
        {
            checkDiff = input;
        }

        /// <summary>
        /// Set Delta State.
        /// </summary>
        /// <param name="input"></param>
        public void SetDeltaState(String input)
        {
            deltaState = input;
        }

        /// <summary>
        /// Set Check Time.
        /// </summary>
        /// <param name="input"></param>
        public void SetCheckTime(String input)
        {
            checkTime = input;
        }

        /// <summary>
        /// Get Group Name.
        /// </summary>
        /// <returns></returns>
        public String GetGroupName()
        {
            return groupName;
        }

        /// <summary>
        /// Get Subscription Name.
        /// </summary>
        /// <returns></returns>
        public String GetSubName()
        {
            return subName;
        }

        /// <summary>
        /// Get Source Name.
        /// </summary>
        /// <returns></returns>
        public String GetSourceName()
        {
            return sourceName;
        }

        /// <summary>
        /// Get Destination Name.
        /// </summary>
        /// <returns></returns>
        public String GetDestName()
        {
            return destName;
        }

        /// <summary>
        /// Get Source Count.
        /// </summary>
        /// <returns></returns>
        public Int32 GetSrcCount()
        {
            return sourceCount;
        }

        /// <summary>
        /// Get Delta Count.
        /// </summary>
        /// <returns></returns>
        public Int32 GetDeltaCount()
        {
            return deltaCount;
        }

        /// <summary>
        /// Get Destination Count.
        /// </summary>
        /// <returns></returns>
        public Int32 GetDestCount()
        {
            return destCount;
        }

        /// <summary>
        /// Get Check Difference.
        /// </summary>
        /// <returns></returns>
        public Int32 GetCheckDiff()
        {
            return checkDiff;
        }

        /// <summary>
        /// Get Delta State.
        /// </summary>
        /// <returns></returns>
        public String GetDeltaState()
        {
            return deltaState;
        }

        /// <summary>
        /// Get Check Time.
        /// </summary>
        /// <returns></returns>
        public String GetCheckTime()
        {
            return checkTime;
        }
    }
}
