/*
 * Bundles source, group and subscription names for one GetGroupStatistics lookup, read through
 * public fields.
 */
using System;
namespace SQDRInfo
{
    class SourceGroupSub
    {
        public String source;
        public String group;
        public String sub;

        public SourceGroupSub(String src, String grp, String sb)
        {
            source = src;
            group = grp;
            sub = sb;
        }
    }
}
