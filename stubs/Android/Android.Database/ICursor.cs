// Stand-in for the Android framework: Android.Database cursor over query results.
using System;
using Android.Runtime;

namespace Android.Database
{
    public interface ICursor : IDisposable, IJavaObject
    {
        int Count { get; }

        void Close();

        int GetColumnIndex(string columnName);

        int GetColumnIndexOrThrow(string columnName);

        int GetInt(int columnIndex);

        string GetString(int columnIndex);

        bool MoveToFirst();
    }
}
