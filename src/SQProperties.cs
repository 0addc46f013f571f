using System;
using ADODB;
using Microsoft.Win32;
using System.Windows.Forms;
using Chilkat;

namespace SQDRInfo
{
    /// <summary>
    /// Holds the connection and agent settings as plain strings and a flag. No setter validates or
    /// trims its value, and every string starts empty.
    /// </summary>
    internal class SQProperties
    {
        /// <summary>
        /// The UID and PWD strings are held in memory as given and are returned unchanged by the
        /// getters.
        /// </summary>
        private string db2uid = "";
        private string db2pwd = "";
        private string agentLogPath = "";
        private string agentFilePath = "";
        /// <summary>
        /// This starts as false, so the service counts as local until it is set otherwise.
        /// </summary>
        private bool isRemoteSQDRService = false;
        private string SQDRServerName = "";
        /// <summary>
        /// UID setter.
        /// </summary>
        /// <param name="uid"></param>
        public void SetUID(String uid)
        {
            db2uid = uid;
            return;
        }
        /// <summary>
        /// PWD setter.
        /// </summary>
        /// <param name="pwd"></param>
        public void SetPWD(String pwd)
        {
            db2pwd = pwd;
            return;
        }
        /// <summary>
        /// AgentLogPath setter.
        /// </summary>
        /// <param name="path"></param>
        public void SetAgentLogPath(String path)
        {
            agentLogPath = path;
            return;
        }
        /// <summary>
        /// AgentFilePath setter.
        /// </summary>
        /// <param name="path"></param>
        public void SetAgentFilePath(String path)
        {
            agentFilePath = path;
            return;
        }
        /// <summary>
        /// IsRemoteSQDRService setter.
        /// </summary>
        /// <param name="isRemote"></param>
        public void SetIsRemoteSQDRService(bool isRemote)
        {
            isRemoteSQDRService = isRemote;
            return;
        }
        /// <summary>
        /// SQDRServerName setter.
        /// </summary>
        /// <param name="name"></param>
        public void SetSQDRServerName(String name)
        {
            SQDRServerName = name;
            return;
        }
        /// <summary>
        /// UID getter.
        /// </summary>
        /// <returns></returns>
        public String GetUID()
        {
            return db2uid;
        }
        /// <summary>
        /// PWD getter.
        /// </summary>
        /// <returns></returns>
        public String GetPWD()
        {
            return db2pwd;
        }
        /// <summary>
        /// AgentLogPath getter.
        /// </summary>
        /// <returns></returns>
        public String GetAgentLogPath()
        {
            return agentLogPath;
        }
        /// <summary>
        /// AgentFilePath getter.
        /// </summary>
        /// <returns></returns>
        public String GetAgentFilePath()
        {
            return agentFilePath;
        }
        /// <summary>
        /// IsRemoteSQDRService getter.
        /// </summary>
        /// <returns></returns>
        public bool GetIsRemoteSQDRService()
        {
            return isRemoteSQDRService;
        }
        /// <summary>
        /// SQDRServerName getter.
        /// </summary>
        /// <returns></returns>
        public String GetSQDRServerName()
        {
            return SQDRServerName;
        }
    }
}
