// Stand-in for Microsoft Excel, a host program that is not here. CreateObject("Excel.Application")
// makes this class; it keeps the cells it is given and, when shown, writes them with their
// formats to Excel.Application.txt in the temp folder: a line a cell, row, column, format
// ("General" or "@"), value type and value, separated by tabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ExcelStandIn
{
	[ProgId("Excel.Application")]
	public class Application
	{
		public Workbooks Workbooks { get; } = new Workbooks();
		public static string OutputFile
		{
			get { return Path.Combine(Path.GetTempPath(), "Excel.Application.txt"); }
		}
		public bool Visible
		{
			get { return false; }
			set
			{
				if (!value) return;
				StringBuilder sb = new StringBuilder();
				foreach (Workbook book in Workbooks.Books)
					foreach (KeyValuePair<Tuple<int, int>, Range> cell in book.Worksheets[1].Cells.Items)
						sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\n", cell.Key.Item1, cell.Key.Item2, cell.Value.NumberFormat, cell.Value.Value == null ? "" : cell.Value.Value.GetType().Name, cell.Value.Value);
				File.WriteAllText(OutputFile, sb.ToString(), Encoding.UTF8);
			}
		}
	}
	public class Workbooks
	{
		internal readonly List<Workbook> Books = new List<Workbook>();
		public Workbook Add()
		{
			Workbook book = new Workbook();
			Books.Add(book);
			return book;
		}
	}
	public class Workbook
	{
		public Worksheet[] Worksheets { get; } = { null, new Worksheet() };
	}
	public class Worksheet
	{
		public Range Cells { get; } = new Range(null);
	}
	public class Range
	{
		private readonly Range sheet;
		internal readonly SortedDictionary<Tuple<int, int>, Range> Items = new SortedDictionary<Tuple<int, int>, Range>();
		private string format;

		internal Range(Range sheet)
		{
			this.sheet = sheet;
		}
		public object Value { get; set; }
		public string NumberFormat
		{
			get { return format ?? (sheet == null ? "General" : sheet.NumberFormat); }
			set { format = value; }
		}
		public Range this[int row, int column]
		{
			get
			{
				Tuple<int, int> key = Tuple.Create(row, column);
				if (!Items.ContainsKey(key)) Items[key] = new Range(this);
				return Items[key];
			}
		}
	}
}
