// Stand-in for ADO (ADODB): a Recordset whose rows are held in memory with a cursor, with only the
// members that SQDRInfo calls. The stand-in service fills it through Open.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public class Recordset
    {
        private List<string> names = new List<string>();
        private List<object[]> rows = new List<object[]>();
        private int cursor;
        private bool open;

        /// <summary>
        /// Fills the recordset with rows whose values stand in the order of names, and puts the
        /// cursor on the first row.
        /// </summary>
        internal void Open(List<string> fieldNames, List<object[]> values)
        {
            names = fieldNames;
            rows = values;
            cursor = 0;
            open = true;
        }

        public bool EOF
        {
            get { return cursor >= rows.Count; }
        }

        public Fields Fields
        {
            get { return new Fields(this); }
        }

        public void MoveFirst()
        {
            cursor = 0;
        }

        public void MoveNext()
        {
            cursor++;
        }

        public void Close()
        {
            if (!open)
                throw new InvalidOperationException("Operation is not allowed when the object is closed.");
            open = false;
        }

        internal int FieldCount
        {
            get { return names.Count; }
        }

        internal string NameAt(int index)
        {
            return names[index];
        }

        internal object[] CurrentRow
        {
            get
            {
                if (EOF)
                    throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
                return rows[cursor];
            }
        }
    }

    public class Fields
    {
        private readonly Recordset rs;

        internal Fields(Recordset recordset)
        {
            rs = recordset;
        }

        public int Count
        {
            get { return rs.FieldCount; }
        }

        public Field this[int index]
        {
            get { return new Field(rs, index); }
        }
    }

    public class Field
    {
        private readonly Recordset rs;
        private readonly int index;

        internal Field(Recordset recordset, int i)
        {
            rs = recordset;
            index = i;
        }

        public string Name
        {
            get { return rs.NameAt(index); }
        }

        /// <summary>
        /// The value of this field in the current row; setting it edits that row.
        /// </summary>
        public object Value
        {
            get { return rs.CurrentRow[index]; }
            set { rs.CurrentRow[index] = value; }
        }

        public object UnderlyingValue
        {
            get { return rs.CurrentRow[index]; }
        }
    }
}
