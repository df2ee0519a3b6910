using System;
using System.Data;

namespace MilaLio.DBService
{
	public class DataSetHelper : IDisposable
	{
		public void Dispose()
		{
		}
		/// <summary>
		/// A table named TableName with one column, the distinct values of FieldName in
		/// SourceTable, sorted when bSort is true and in their first order otherwise.
		/// </summary>
		public DataTable SelectDistinct(string TableName, DataTable SourceTable, string FieldName, bool bSort)
		{
			if (SourceTable == null || !SourceTable.Columns.Contains(FieldName)) throw new ArgumentException(FieldName, "FieldName");
			DataTable dt = new DataTable(TableName);
			dt.Columns.Add(FieldName, SourceTable.Columns[FieldName].DataType);
			DataRow[] rows = SourceTable.Select("", bSort ? "[" + FieldName + "]" : "");
			System.Collections.Generic.HashSet<object> seen = new System.Collections.Generic.HashSet<object>();
			foreach (DataRow dr in rows)
			{
				if (seen.Add(dr[FieldName])) dt.Rows.Add(dr[FieldName]);
			}
			return dt;
		}
	}
}
