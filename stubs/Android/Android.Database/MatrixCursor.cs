// Stand-in for the Android framework: Android.Database cursor over rows held in memory.
using System;

namespace Android.Database
{
    /// <summary>A cursor over one row of values held in memory, before its first row until moved.</summary>
    internal sealed class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly object[] row;
        private int position = -1;

        internal MatrixCursor(string[] columns, object[] row)
        {
            this.columns = columns;
            this.row = row;
        }

        public int Count => 1;

        public void Close()
        {
        }

        public int GetColumnIndex(string columnName)
        {
            return Array.IndexOf(columns, columnName);
        }

        public int GetColumnIndexOrThrow(string columnName)
        {
            int index = GetColumnIndex(columnName);
            return index >= 0 ? index : throw new ArgumentException("column '" + columnName + "' does not exist");
        }

        /// <summary>The value as a whole number; null reads as 0.</summary>
        public int GetInt(int columnIndex)
        {
            return Convert.ToInt32(Value(columnIndex) ?? 0);
        }

        public string GetString(int columnIndex)
        {
            return Value(columnIndex)?.ToString();
        }

        public bool MoveToFirst()
        {
            position = 0;
            return true;
        }

        private object Value(int columnIndex)
        {
            if (position != 0 || columnIndex < 0 || columnIndex >= columns.Length)
            {
                throw new IndexOutOfRangeException("no row or column " + columnIndex + " at position " + position);
            }
            return row[columnIndex];
        }
    }
}
