/*
 * Base form for data-view windows. It builds up to 60 label/combo filter pairs and fills them from
 * the columns a DataGridView shows. It turns what is typed into those combos into a
 * DataTable.Select filter expression. Grid behaviour (column and row sizing, selection, wrap) is
 * read from tag-delimited text such as <WrapMode>True</WrapMode>. It also adds top/last-row jump
 * buttons, launches link cells on click, and writes access-log rows through a webservice object.
 * CreateControl must run before any method that indexes bc or lb, because those arrays stay null
 * until it fills them.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Net;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Web;
using System.Collections.Generic;
using Microsoft.VisualBasic;	
//----------------------------------------
using MilaLio.DBService;
using MilaLio.Controls;
using MilaLio.DBConnect;
using MilaLio.Stdlib;

namespace MilaLio.Forms
{
	public class formViewBase : formBase
	{
		
		#region Properties
		
		/// <summary>
		/// Plain accessors over protected fields; nothing is loaded or checked when they are set.
		/// </summary>
		public string InitSelectSQLName
		{
			get{return strInitSelSQLName;}
			set{strInitSelSQLName=value;}
		}
		
		public string ViewSelectSQLName
		{
			get{return strViewSelSQLName;}
			set{strViewSelSQLName=value;}
		}
		
		public string SqlDirectory
		{
			get{return strSqlDirectory;}
			set{strSqlDirectory=value;}
		}
		
		public int MenuLevel
		{
			get{return nMenuLevel;}
			set{nMenuLevel=value;}
		}
		
		
		public bool AccessLogOut
		{
			get{return bAccessLogOut;}
			set{bAccessLogOut=value;}
		}
		
		/// <summary>
		/// Writes the same dgv field that the jump buttons and Set_SelectionChanged read, so
		/// assigning here retargets them.
		/// </summary>
		public DataGridView BaseGridView
		{
			get{return dgv;}
			set{dgv=value;}
		}
		
		public ToolStripStatusLabel BaseTSSL
		{
			get{return tssl;}
			set{tssl=value;}
		}
		#endregion
		
		#region virtual & public method
		/// <summary>
		/// Empty virtual hook; a derived form overrides it to act on grid-menu clicks.
		/// </summary>
		public virtual void OverrideGridMenu_Click(object sender, EventArgs e)
		{
			//SQL操作用のオーバーライド
		}
		
		public void ReSetOldSelectd()
		{
			// -1 means no previous selection; ChekString2 assigns OldSelectd back to a combo when
			// its parameter dialog is cancelled, and -1 clears that combo's selection.
			OldSelectd=-1;
		}

		// ビューヘルパーの生成
		protected void CreateViewHelper(DataGridView dgv, SplitContainer sc, ToolStripMenuItem mi, ToolStripStatusLabel tssl2, ToolStripStatusLabel tssl3)
		{
			// Only the first call builds the helper; later calls return at once, so the grid,
			// split container and menu item from the first call stay in effect.
			if (ViewHelper != null) {
				return;
			}
			// tssl2 is given to the helper's constructor, while tssl3 is tied to the grid's
			// selection handling below; sc and mi are stored on the helper.
			ViewHelper = new MilaLio.Controls.DataGridViewHelper(this, tssl2, GetImageList());
			ViewHelper.dataGridView_SetContextMenuStrip(dgv);
			ViewHelper.dataGridView_RowPost(dgv);
			ViewHelper.split_Container = sc;
			ViewHelper.toolStrip_MenuItem = mi;
			ViewHelper.Set_SelectionChanged(dgv, tssl3);
		}

		// コンボボックスの幅を切り替える
		protected void FilterHalfView(bool bHalf)
		{
			// Needs bc from CreateControl; half view is 100 px wide, full view 200 px, the width
			// CreateControl starts with.
			for (int i = 0; i < bc.Length; i++) {
				if (bHalf) {
					bc[i].Size = new System.Drawing.Size(100, 20);
				} else {
					bc[i].Size = new System.Drawing.Size(200, 20);
				}
			}
		}

		/// <summary>
		/// True when there is no DataSet or it holds no table; a table with zero rows still counts
		/// as data.
		/// </summary>
		protected bool IsNoTableData(DataSet ds)
		{
			if (ds == null) {
				return true;
			}
			if (ds.Tables.Count < 1) {
				return true;
			}
			return false;
		}

		protected int SelectedIndexText(ToolStripComboBox tsCb, string strSelect)
		{
			// The remembered selection is cleared first. FindString is a case-insensitive prefix
			// match on item text. With no match but some items, 0 is returned and the selection is
			// left untouched. With an empty list, -1 is assigned and returned.
			OldSelectd = -1;
			int nIndex = tsCb.ComboBox.FindString(strSelect);
			if (nIndex < 0 && tsCb.Items.Count > 0) {
				return 0;
			}
			tsCb.ComboBox.SelectedIndex = nIndex;
			return nIndex;
		}

		/// <summary>
		/// An optional sl replaces the stored status label, and the grid is always replaced. It
		/// returns false and attaches nothing until a ViewHelper exists and both grid and label are
		/// set, so it can be called again after CreateViewHelper.
		/// </summary>
		public bool Set_SelectionChanged(DataGridView orgdgv, ToolStripStatusLabel sl = null)
		{
			if (sl != null) {
				tssl = sl;
			}
			BaseGridView = orgdgv;
			if (ViewHelper != null && dgv != null && tssl != null) {
				ViewHelper.Set_SelectionChanged(dgv, tssl);
				return true;
			}
			return false;
		}

		protected void SetCellContentClick(DataGridView indgv, bool bDoubleClick = true)
		{
			Console.WriteLine("SetCellContentClick : " + indgv.Name);
			// Each handler is attached only when EventDatum.IsGetEventID returns false for this
			// grid and event key. bDoubleClick=false leaves the double-click clipboard copy off.
			if (!EventDatum.IsGetEventID(indgv, "EVENT_DATAGRIDVIEWCELLCONTENTCLICK")) {
				indgv.CellContentClick += new DataGridViewCellEventHandler(dataGridView_CellContentClick);
			}
			if (bDoubleClick && !EventDatum.IsGetEventID(indgv, "EVENT_DATAGRIDVIEWCELLCONTENTDOUBLECLICK")) {
				indgv.CellContentDoubleClick += new DataGridViewCellEventHandler(dataGridView_CellContentDoubleClick);
			}
		}

		// 先頭行・最終行ボタンの追加
		protected void SetJumpButton(ToolStrip ts)
		{
			Console.WriteLine("SetJumpButton : " + ts.Name);
			// Each call creates a fresh separator and two buttons and appends them, so a second
			// call on one strip adds a second set. bCompact shows icons only; otherwise icon and
			// text.
			toolStripButtonTop = new ToolStripButton();
			toolStripButtonLast = new ToolStripButton();
			toolStripSeparatorJump = new ToolStripSeparator();
			toolStripButtonTop.Alignment = ToolStripItemAlignment.Left;
			toolStripButtonTop.Image = MilaLio.Properties.Resources.Back;
			toolStripButtonTop.ImageScaling = ToolStripItemImageScaling.None;
			toolStripButtonTop.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolStripButtonTop.Name = "toolStripButtonTop";
			toolStripButtonTop.Size = new System.Drawing.Size(72, 36);
			toolStripButtonTop.Text = "先頭行";
			toolStripButtonTop.DisplayStyle = bCompact ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
			toolStripButtonTop.Click += new EventHandler(buttontop_Click);
			toolStripButtonLast.Alignment = ToolStripItemAlignment.Left;
			toolStripButtonLast.Image = MilaLio.Properties.Resources.Next;
			toolStripButtonLast.ImageScaling = ToolStripItemImageScaling.None;
			toolStripButtonLast.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolStripButtonLast.Name = "toolStripButtonLast";
			toolStripButtonLast.Size = new System.Drawing.Size(72, 36);
			toolStripButtonLast.Text = "最終行";
			toolStripButtonLast.DisplayStyle = bCompact ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
			toolStripButtonLast.Click += new EventHandler(buttonlast_Click);
			toolStripSeparatorJump.Alignment = ToolStripItemAlignment.Left;
			toolStripSeparatorJump.Name = "toolStripSeparatorJump";
			toolStripSeparatorJump.Size = new System.Drawing.Size(6, 31);
			// Added in this order, all left-aligned: separator, top button, last button.
			ts.Items.AddRange(new ToolStripItem[] { toolStripSeparatorJump, toolStripButtonTop, toolStripButtonLast });
		}

		private void buttontop_Click(object sender, EventArgs e)
		{
			// Acts on the shared dgv field, not on any grid tied to the strip; with no grid or no
			// rows it does nothing.
			if (dgv == null) return;
			if (dgv.RowCount < 1) return;
			// Setting the first displayed row or column can throw, for instance for a hidden row;
			// the exception is swallowed and the view stays where it was.
			try{
				dgv.FirstDisplayedScrollingRowIndex = 0;
				dgv.FirstDisplayedScrollingColumnIndex = 0;
			}catch{}
		}

		private void buttonlast_Click(object sender, EventArgs e)
		{
			if (dgv == null) return;
			if (dgv.RowCount < 1) return;
			try{
				// Asks for the last row at the top of the view, e.g. index 9 for 10 rows; the grid
				// scrolls as far as it can.
				dgv.FirstDisplayedScrollingRowIndex = dgv.RowCount - 1;
				dgv.FirstDisplayedScrollingColumnIndex = 0;
			}catch{}
		}

		public void SetReplaceParams(params object[] args)
		{
			// Every argument is stored as its ToString() text, so a null argument throws here. The
			// first two also become LoginID and LoginPass; IsFavorite filters by LoginID.
			strParams = new string[args.Length];
			for (int i = 0; i < args.Length; i++) {
				strParams[i] = args[i].ToString();
			}
			if (args.Length > 0) {
				LoginID = strParams[0];
			}
			if (args.Length > 1) {
				LoginPass = strParams[1];
			}
		}

		/// <summary>
		/// Slot i replaces SQLEditParam.SQLParam[i] in ReplaceSqlParam. If that array is longer
		/// than five, the out-of-range index is caught there and the partly replaced text is
		/// returned.
		/// </summary>
		public string[] sqlParam=new string[5];
		
		/// <summary>
		/// When false, AccessLog returns before contacting any service.
		/// </summary>
		protected bool bAccessLogOut=true;
		
		protected string strSqlDirectory=string.Empty;
		protected string strInitSelSQLName=string.Empty;
		protected string strViewSelSQLName=string.Empty;
		
		// 最大コンボボックス数
		protected const int ComboCount=60;
		
		// コンパクトビュー
		public bool bCompact=true;
		public bool bWaitForm=true;
		public bool bDataGridMenu =true;
		
		protected int nMenuLevel;
		
		protected string LoginID=string.Empty;
		protected string LoginPass=string.Empty;
		
		/// <summary>
		/// Both '|' and '&amp;' split filter terms; whether terms are joined with or or and is
		/// decided separately in SelectConditions.
		/// </summary>
		char[] delimiterChars = { '|', '&' };
		
		public MilaLio.Controls.DataGridViewHelper ViewHelper;
		#endregion

		protected MilaLio.Controls.DataGridMenu gridMenu;

		/// <summary>
		/// Filled by CreateControl. bc[i] pairs with lb[i], and lb[i].Text holds the name of the
		/// column that combo filters.
		/// </summary>
		protected System.Windows.Forms.ComboBox[] bc;
		protected System.Windows.Forms.Label[] lb;
		/// <summary>
		/// This class never assigns FlowBreak1. HideSizeControl with bHide and VerticalORHorizontal
		/// iterate it, so it has to be set before they run.
		/// </summary>
		protected System.Windows.Forms.ComboBox[] FlowBreak1;
		protected System.Windows.Forms.ToolStripStatusLabel tssl;
		/// <summary>
		/// Previous index of a toolbar combo, -1 for none; ChekString2 restores it when the
		/// parameter dialog is cancelled.
		/// </summary>
		protected int OldSelectd;
		public System.Windows.Forms.DataGridView dgv;
		protected string[] strParams;
		private System.Windows.Forms.ToolStripButton toolStripButtonTop;
		private System.Windows.Forms.ToolStripButton toolStripButtonLast;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorJump;
		private System.ComponentModel.IContainer components;

		#region Initialize
		public formViewBase()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}
		
		// コントロールの生成
		protected void CreateControl(System.Windows.Forms.FlowLayoutPanel panel)
		{
			// Adds 60 pairs to the panel in the order label0, comboBox0, label1, and so on, so
			// each label flows just before its combo. A second call replaces the arrays but leaves
			// the earlier controls in the panel.
			int i;
			this.bc = new System.Windows.Forms.ComboBox[formViewBase.ComboCount];
			this.lb = new System.Windows.Forms.Label[formViewBase.ComboCount];
			for (i = 0; i < formViewBase.ComboCount; i++) {
				// ラベル
				Label tLbl=new Label();
				panel.Controls.Add(tLbl);
				tLbl.AutoSize = true;
				tLbl.Name = "label" + i.ToString();
				// Label and combo share TabIndex i+20, keeping filter controls after the first
				// twenty tab stops.
				tLbl.TabIndex = i+20;
				tLbl.Text = "label" + i.ToString();
				lb[i] = tLbl;
				// コンボ
				ComboBox tcb=new ComboBox();
				panel.Controls.Add(tcb);
				tcb.AutoSize = true;
				tcb.DropDownWidth = 180;
				tcb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
				tcb.FormattingEnabled = true;
				tcb.MaxDropDownItems = 40;
				tcb.Size = new System.Drawing.Size(200, 30);
				tcb.Name="comboBox"+i.ToString();
				tcb.TabIndex = i+20;
				bc[i]=tcb;
			}
		}
		#endregion
		
		#region Control
		protected string ReplaceSqlParam(string strSQL)
		{
			// Placeholders are replaced in array order, so a later placeholder can also match text
			// inserted by an earlier one. An exception, such as an index past sqlParam's five
			// slots, is logged as a warning and the text replaced so far is returned.
			string strSQLEx=strSQL;
			try{
				for (int i=0;i<SQLEditParam.SQLParam.Length;i++)
				{
					strSQLEx = strSQLEx.Replace(SQLEditParam.SQLParam[i] , sqlParam[i]);
				}
				
			}catch (Exception ex){
				errinfo.WarningLog(this,ex, System.Reflection.MethodInfo.GetCurrentMethod().Name);
			}
			return strSQLEx;
		}
		
		// ラベル初期化
		protected void TextEmpty(System.Windows.Forms.Label[] lb)
		{
			foreach(Label label in lb)
			{
				label.Text=string.Empty;
			}
			
		}

		// コンボボックス初期化
		protected void TextEmpty(System.Windows.Forms.ComboBox[] bc)
		{
			foreach(ComboBox comboBox in bc)
			{
				comboBox.Text=string.Empty;
				// DataSource is cleared as well as Text so SetComboBoxData can refill the combo
				// later; it skips combos that still have a data source.
				comboBox.DataSource=null;                
			}
			
		}
		
		// イベントをコンボボックス配列に設定
		protected  void Control_Event_Init_bk(System.Windows.Forms.ComboBox[] bc )
		{
			foreach(ComboBox comboBox in bc)
			{
				// Applies the base form's per-combo setup to every combo in the array.
				base.Control_Event_Init_bk( comboBox );
			}
		}
		
		
		protected void SetDataGridViewMotion(DataGridView ldgv,string strText )
		{
			// Each setter reads its own tag from the same text, so one string can carry all four
			// settings. A missing tag makes GetSplitText return null; the foreach then throws, and
			// the empty catch leaves that property unchanged.
			SetDataGridViewAutoSizeColumnsMode(ldgv,strText );
			SetDataGridViewAutoSizeRowsMode(ldgv,strText );
			SetDataGridViewSelectionMode(ldgv,strText );
			SetDataGridViewWrapMode(ldgv,strText );
		}
		
		//<WrapMode> True , False </WrapMode>
		protected void SetDataGridViewWrapMode(DataGridView ldgv,string strText )
		{
			if (ldgv==null) return ;
			if (string.IsNullOrEmpty (strText))return;
			try{
				// Values are comma separated and applied in turn, so "True,False" ends with False;
				// any unknown value also gives False.
				string[] strParam = GetSplitText("<WrapMode>" , "</WrapMode>" , strText);
				foreach (string strTmp in strParam) {
					switch( strTmp.Trim()){
						case "False":
							ldgv.DefaultCellStyle.WrapMode = DataGridViewTriState.False ;
							break;
						case "True":
							ldgv.DefaultCellStyle.WrapMode = DataGridViewTriState.True ;
							break;
						default:
							ldgv.DefaultCellStyle.WrapMode = DataGridViewTriState.False ;
							break;
					}
				}
			}catch{}
		}
		
		//<AutoSizeRowsMode> None, AllCells , AllCellsExceptHeaders , AllHeaders, DisplayedCells , DisplayedCellsExceptHeader , DisplayedHeaders </AutoSizeRowsMode>
		protected void SetDataGridViewAutoSizeRowsMode(DataGridView ldgv,string strText )
		{
			if (ldgv==null) return ;
			if (string.IsNullOrEmpty (strText))return;
			try{
				// Unknown names reset to None. The accepted spelling DisplayedCellsExceptHeader
				// maps to the enum member DisplayedCellsExceptHeaders.
				string[] strParam = GetSplitText("<AutoSizeRowsMode>" , "</AutoSizeRowsMode>" , strText);
				foreach (string strTmp in strParam) {
					switch( strTmp.Trim()){
						case "None":
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None ;
							break;
						case "AllCells":
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
							break;
						case "AllCellsExceptHeaders":
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders ;
							break;
						case "AllHeaders":
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllHeaders ;
							break;
						case "DisplayedCells":
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells ;
							break;
						case "DisplayedCellsExceptHeader":
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders ;
							break;
						case "DisplayedHeaders":
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedHeaders;
							break;
						default:
							ldgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None ;
							break;
					}
				}
			}catch{}
		}
		
		//<AutoSizeColumnsMode> None, Fill , AllCells , AllCellsExceptHeader, DisplayedCells , DisplayedCellsExceptHeader , ColumnHeader </AutoSizeColumnsMode>
		protected void SetDataGridViewAutoSizeColumnsMode(DataGridView ldgv,string strText )
		{
			if (ldgv==null) return ;
			if (string.IsNullOrEmpty (strText))return;
			try{
				// Names match the enum members; anything else, including an empty item, resets to
				// None.
				string[] strParam = GetSplitText("<AutoSizeColumnsMode>" , "</AutoSizeColumnsMode>" , strText);
				foreach (string strTmp in strParam) {
					switch( strTmp.Trim()){
						case "None":
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None ;
							break;
						case "Fill":
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
							break;
						case "AllCells":
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells ;
							break;
						case "AllCellsExceptHeader":
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader ;
							break;
						case "DisplayedCells":
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells ;
							break;
						case "DisplayedCellsExceptHeader":
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader ;
							break;
						case "ColumnHeader":
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.ColumnHeader ;
							break;
						default:
							ldgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None ;
							break;
					}
				}
			}catch{}
		}
		
		//<SelectionMode> RowHeaderSelect , CellSelect, FullRowSelect , FullColumnSelect , ColumnHeaderSelect </SelectionMode>
		protected void SetDataGridViewSelectionMode(DataGridView ldgv,string strText )
		{
			if (ldgv==null) return ;
			if (string.IsNullOrEmpty (strText))return;
			try{
				// Unknown values fall back to RowHeaderSelect. Switching to FullColumnSelect or
				// ColumnHeaderSelect throws in WinForms while a column's SortMode is Automatic;
				// the empty catch then keeps the previous mode.
				string[] strParam = GetSplitText("<SelectionMode>" , "</SelectionMode>" , strText);
				foreach (string strTmp in strParam) {
					switch( strTmp.Trim()){
						case "RowHeaderSelect":
							ldgv.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect ;
							break;
						case "CellSelect":
							ldgv.SelectionMode = DataGridViewSelectionMode.CellSelect ;
							break;
						case "FullRowSelect":
							ldgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect ;
							break;
						case "FullColumnSelect":
							ldgv.SelectionMode = DataGridViewSelectionMode.FullColumnSelect ;
							break;
						case "ColumnHeaderSelect":
							ldgv.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect ;
							break;
						default:
							ldgv.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect ;
							break;
					}
				}
			}catch{}
		}

		protected string[] GetSplitText(string p1, string p2, string strText)
		{
			// Returns null, not an empty array, when the tag pair is absent or encloses nothing.
			// Example: "<A>" and "</A>" on "x<A>1,2</A>" gives {"1","2"}.
			string[] strParam = null;
			
			string strSetParam = GetParamText(p1,p2,strText);
			if (strSetParam != string.Empty) {
				strParam = strSetParam.Split( ',' );
			}
			return strParam;
		}
		
		protected string GetParamText(string p1, string p2, string strText)
		{
			string strSetParam=string.Empty;
			// Both tags are found case-insensitively and only their first occurrences count. For
			// "<WrapMode>True</WrapMode>", the start tag is at 0 with length 10 and the end tag at
			// 14, so Substring(10, 4) gives "True". If the end tag comes before the start tag's
			// end, the length is negative and Substring throws.
			int nStart = strText.IndexOf (p1 , StringComparison.OrdinalIgnoreCase );
			int nEnd = strText.IndexOf (p2 , StringComparison.OrdinalIgnoreCase );
			if (nStart >= 0 && nEnd > 0 ) {
				strSetParam = strText.Substring( nStart + p1.Length , nEnd - (nStart +p1.Length));
			}
			return strSetParam;
		}
		
		//セルのクリック時のイベント管理
		protected void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// The local dgv shadows the field, so the clicked grid is used. A column is treated as
			// a link when the WebColumnName setting contains the upper-cased header text. The cell
			// value is split at the first '?' or tab: the first part is started as a process and
			// the rest is passed as its arguments. A header click (row -1), a non-link cell or a
			// null ViewHelper throws, and the catch only writes to the console.
			DataGridView dgv=(DataGridView)sender;
			char[] aSeparator ={'?','\t'};
			
			try{
				string lurlcolumnName=Tool.GetAppSettings("WebColumnName",ViewHelper.urlcolumnName,false);
				if ( lurlcolumnName.Contains( dgv.Columns[e.ColumnIndex].HeaderText .ToUpper()) ) {
					DataGridViewLinkCell linkCell =(DataGridViewLinkCell)dgv[e.ColumnIndex,e.RowIndex];
					linkCell.LinkVisited=true;
					Console.WriteLine(linkCell.Value.ToString());
					string[] strValue=linkCell.Value.ToString().Split(aSeparator,2);
					if (strValue.Length <=1) Process.Start(Tool.PathReplace(strValue[0],""));
					else Process.Start(Tool.PathReplace(strValue[0],""),Tool.PathReplace(strValue[1],""));
				}else{
					Console.WriteLine(dgv.Columns[e.ColumnIndex].HeaderText);
				}
			}catch(Exception ex){
				Console.WriteLine(ex.ToString());
			}
		}
		
		//セルのダブルクリック時のイベント管理
		protected void dataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// A double-click copies the grid through the helper only when ViewHelper exists and
			// Tool.KeyIsCtrlAlt(false) is true.
			if (ViewHelper!= null && Tool.KeyIsCtrlAlt(false)) {
				DataGridView dgv=sender as DataGridView;
				ViewHelper.dataGridToClipboard(dgv);
			}
		}
		
		//スタートが指定文字列かどうか
		protected bool Substring(string s, string target)
		{
			// True when the first character of s equals target; a target longer than one character
			// never matches, and null or empty s gives false.
			if (string.IsNullOrEmpty(s)) return false;
			return s.Substring(0,1)==target;
		}
		
		//データ検索用の条件作成
		protected string SelectConditions(ComboBox[] bc, Label[] lb, DataTable gdTbl, bool bEscape=false)
		{
			// Each non-empty combo becomes one parenthesised group on the column named by its
			// label, and groups are joined with and. The result is the filter string for
			// DataTable.Select.
			string sendWhere=string.Empty;
			string strMiddle=string.Empty;
			string str="";
			// With bEscape, a % goes before each like pattern so a term matches anywhere: ab gives
			// like '%ab%' instead of like 'ab%'.
			string specit= bEscape ? "%":"";

			// Full-width symbols and the full-width word null are mapped to ASCII pairwise by
			// index, so both lists must keep the same length and order.
			string strWideChars="＆,％,＊,！,｜,＜,＞,＝,ｎｕｌｌ";
			string[] wide=strWideChars.Split(',');
			string strNarrowChars="&,%,*,!,|,<,>,=,null";
			string[] narrow=strNarrowChars.Split( ',');
			
			// bc and lb are indexed up to ComboCount-1, so both arrays need 60 entries.
			for (int i = 0; i < ComboCount; i++) {
				if (!string.IsNullOrEmpty(bc[i].Text)) {
					// データテーブルのフィールド型チェック変更対応--
					System.Type myType;
					// The label text must name a column of gdTbl; an unknown name gives a null
					// column, and reading DataType throws out of this method.
					myType=gdTbl.Columns[lb[i].Text].DataType;
					// -----------------------------------
					string startit=bc[i].Text.Trim();
					for(int x=0;x < wide.Length;x++)
						startit=startit.Replace(wide[x],narrow[x]);
					// StrConv with locale 0 gives the half-width and full-width forms of the term.
					// The wide form gets the symbol mapping again so its operators stay ASCII.
					string startitNarrow=Strings.StrConv(startit,VbStrConv.Narrow,0);
					string startitWide=Strings.StrConv(startit,VbStrConv.Wide,0);
					for( int x=0;x < wide.Length;x++)
						startitWide=startitWide.Replace(wide[x],narrow[x]);
					
					string[] tmp;
					// Text columns search both widths: the typed text is followed by whichever
					// converted form differs from it, joined with '|', and the whole string is
					// then split on '|' and '&'.
					if(myType.Name=="String" || myType.Name=="Object"){
						if (startit==startitNarrow)
							tmp=(startit+delimiterChars[0]+startitWide).Split(delimiterChars) ;
						else
							tmp=(startit+delimiterChars[0]+startitNarrow).Split(delimiterChars) ;
					}else{
						// Other types split only the typed text; the date branch below uses
						// startit directly and ignores tmp.
						tmp=startit.Split(delimiterChars) ;
					}
					
					string term="";
					string[] Stvalue;
					DateTime stT ,endT;
					string[] Stdate;
					DateTime stD ,endD;
					string[]  stvalue;
					
					// Date columns take one date D or a range D1~D2. D gives #D# <= [col] AND
					// [col] < #D+1 day#, and a range runs to the day after D2, so all of D2 is
					// included. A leading ! selects everything outside. Dates are printed with
					// ToShortDateString, and an unparseable date makes DateTime.Parse throw out of
					// this method.
					if (myType.Name=="DateTime") {
						// The and joiner is added only after an earlier group. strMiddle is then
						// cleared so the first term inside this group has no joiner.
						if(sendWhere.Length>0) sendWhere+=strMiddle;
						strMiddle=String.Empty;
						str= " ( ";
						if(Substring(startit,"!")){
							stvalue=startit.Substring(1).Split('~');
							if(stvalue.Length<2 ){
								stT=DateTime.Parse(stvalue[0]);
								str += strMiddle + string.Format("#{1}# > [{0}] or [{0}] >= #{2}#"
								                                 ,lb[i].Text,stT.ToShortDateString(),stT.AddDays(1).ToShortDateString());
							}else{
								stD=DateTime.Parse(stvalue[0]);
								endD=DateTime.Parse(stvalue[1]);
								str += strMiddle + string.Format("#{1}# > [{0}] or [{0}] >= #{2}#"
								                                 ,lb[i].Text,stD.ToShortDateString(),endD.AddDays(1).ToShortDateString());
							}
						}else{
							Stdate=startit.Split('~');
							if(Stdate.Length<2 ){
								stD=DateTime.Parse(Stdate[0]);
								str += strMiddle + string.Format("#{1}# <= [{0}] AND [{0}] < #{2}#"
								                                 ,lb[i].Text,stD.ToShortDateString(),stD.AddDays(1).ToShortDateString());
							}else{
								stT=DateTime.Parse(Stdate[0]);
								endT=DateTime.Parse(Stdate[1]);
								str += strMiddle + string.Format("#{1}# <= [{0}] AND [{0}] < #{2}#"
								                                 ,lb[i].Text,stT.ToShortDateString(),endT.AddDays(1).ToShortDateString());
							}
						}
						sendWhere+= str + " ) ";
					}else if(myType.Name=="String" || myType.Name=="Object" ){
						if(sendWhere.Length>0) sendWhere+=strMiddle;
						strMiddle=String.Empty;
						str= " ( ";
						// null and !null test for null, =x is exact, !x becomes not like 'x%', and
						// anything else is a prefix like. A leading % is kept, so %ab gives like
						// '%ab%'.
						foreach(string sts in tmp){
							if(!string.IsNullOrEmpty(sts)){
								term=sts.Trim();
								if(term.ToLower()=="null"){
									str +=  strMiddle + string.Format(" [{0}] is null ",lb[i].Text);
								}else if(term.ToLower()=="!null"){
									str +=  strMiddle + string.Format(" [{0}] is not null ",lb[i].Text);
								}else if(Substring(term,"=")){
									str +=  strMiddle+ string.Format(" [{0}] = '{1}' ",lb[i].Text,term.Substring(1));
								}else if(Substring(term,"!")){
									str +=  strMiddle+ string.Format(" [{0}] not like '{1}{2}%'",lb[i].Text,specit,term.Substring(1));
								}else if(Substring(term,"%")){
									str +=  strMiddle+ string.Format(" [{0}] like '{1}{2}%'",lb[i].Text,specit,term);
								}else{
									str +=  strMiddle+ string.Format(" [{0}] like '{1}{2}%'",lb[i].Text,specit,term);
								}
								// This sets the joiner for the next term. It is and when the whole
								// entry starts with & or the term was negated, otherwise or. So
								// a|b gives like 'a%' or like 'b%', while !a|!b excludes both.
								if(Substring(startit,"&")){
									strMiddle = " and ";
								}else if(Substring(term,"!" )){
									strMiddle = " and ";
								}else{
									strMiddle = " or ";
								}
							}
						}
						sendWhere+= str + " ) ";
					}else{
						if(sendWhere.Length>0) sendWhere+=strMiddle;
						strMiddle=String.Empty;
						str= " ( ";
						// Numeric and other columns. !x means not equal and !x~y means outside the
						// range. >x and <x compare, a numeric term means equality, and x~y is an
						// inclusive range. A leading % or = is dropped first.
						foreach(string sts in tmp){
							if(!string.IsNullOrEmpty(sts)){
								term=sts.Trim();
								string chk=term.ToLower();
								if(chk=="null"){
									str +=  strMiddle + string.Format(" [{0}] is null ",lb[i].Text);
								}else if(chk=="!null"){
									str +=  strMiddle + string.Format(" [{0}] is not null ",lb[i].Text);
								}else if(Substring(term,"!")){
									Stvalue=term.Substring(1).Split('~');
									if(Stvalue.Length>1 ){
										str +=  strMiddle + string.Format(" [{0}] < {1} or  [{0}] > {2} "
										                      ,lb[i].Text,Tool.atoi(Stvalue[0]),Tool.atoi(Stvalue[1]));
									}else{
										str +=  strMiddle + string.Format(" [{0}] <> {1} "
										                                  ,lb[i].Text,Tool.atoi(term.Substring(1)));
									}
								}else if(Substring(term,">")){
									str +=  strMiddle + string.Format(" [{0}] > {1} ",lb[i].Text,Tool.atoi(term.Substring(1)));
								}else if(Substring(term,"<")){
									str +=  strMiddle + string.Format(" [{0}] < {1} ",lb[i].Text,Tool.atoi(term.Substring(1)));
								}else if(Tool.IsNumeric(term)){
									// Terms that Tool.IsNumeric accepts are inserted as typed; the
									// other forms pass their values through Tool.atoi.
									str +=  strMiddle + string.Format(" [{0}] = {1} ",lb[i].Text,term);
								}else{
									if(Substring(term,"%")) term=term.Substring(1);
									if(Substring(term,"=")) term=term.Substring(1);
									Stvalue=term.Split('~');
									if(Stvalue.Length>1 ){
										str +=  strMiddle + string.Format(" [{0}] >= {1} and  [{0}] <= {2} "
										                      ,lb[i].Text,Tool.atoi(Stvalue[0]),Tool.atoi(Stvalue[1]));
									}else{
										str +=  strMiddle + string.Format(" [{0}] = '{1}' ",lb[i].Text,Tool.atoi(term));
									}
								}
								// In this branch every term is joined with or, even when the entry
								// contains & or a term is negated.
								strMiddle = " or ";
							}
						}
						sendWhere+= str + " ) ";
					}
					// After each group, the next non-empty combo is joined with and.
					strMiddle=" and ";
				}
			}
			Console.WriteLine(sendWhere);
			return sendWhere;
		}
		
		#region コンボボックスの配置変更
		protected void HideSizeControl(FlowLayoutPanel flowLayoutPanel,ComboBox[] bc, Label[] lb , bool bHide )
		{
			// Pairs whose label has text are shown first. With bHide, FlowBreak1 combos start new
			// lines, and any combo whose right edge passes the panel width is hidden with its
			// label. Without bHide, all breaks are cleared and then a break is set after each
			// combo whose successor has a different X, making the current wrapping explicit.
			try{
				GuiUtil.BeginUpdate(flowLayoutPanel);
				if (bHide) {
					foreach (ComboBox cbl in FlowBreak1)
						flowLayoutPanel.SetFlowBreak(cbl,true);
				}else{
					foreach(ComboBox cmb in bc)
						flowLayoutPanel.SetFlowBreak(cmb,false);
				}
				
				for(int i=0;i<bc.Length;i++){
					if(lb[i].Text!=string.Empty){
						bc[i].Show();
						lb[i].Show();
					}
					
					if(bHide){
						if(bc[i].Location.X +bc[i].Size.Width >flowLayoutPanel.Size.Width ){
							bc[i].Hide();
							lb[i].Hide();
						}
					}else if(i>=1){
						if(bc[i].Location.X != bc[i-1].Location.X )
							flowLayoutPanel.SetFlowBreak(bc[i-1],true);
					}
				}
			}catch(Exception ex){
				errinfo.MsgShow(this,ex);
			}finally{
				GuiUtil.EndUpdate(flowLayoutPanel);
			}
		}

		protected void SetComboBox(DataGridView ldgv, DataTable kTbl, ComboBox[] bc, Label[] lb, FlowLayoutPanel panel)
		{
			try{
				GuiUtil.BeginUpdate(panel);

				// DisplayIndex holds grid column indexes in the grid's display order; its size is
				// Tool.Max of 60 and the column count.
				int ncolumncnt = Tool.Max<int>(ComboCount, ldgv.ColumnCount);
				int[] DisplayIndex = new int[ncolumncnt];	//DataGridViewの順番
				//表示数の計算
				int nvcnt = 0;
				int ndx = 0;
				for (int i = 0; i < ldgv.ColumnCount; i++) {
					// Only visible columns that are not byte[] get filters. Each one is placed by
					// insertion sort on Columns[].DisplayIndex. Example: columns with display
					// indexes 2, 0, 1 end up as DisplayIndex = {1, 2, 0}.
					if (ldgv.Columns[i].Visible && ldgv.Columns[i].ValueType != typeof(byte[])) {
						//表示順に詰めて入れる
						for (ndx = nvcnt++; ndx > 0 && ldgv.Columns[DisplayIndex[ndx-1]].DisplayIndex > ldgv.Columns[i].DisplayIndex; ndx--)
							DisplayIndex[ndx] = DisplayIndex[ndx-1];
						DisplayIndex[ndx] = i;
					}
				}
				//表示数が６０以上の場合
				int nenum = (ComboCount < nvcnt) ? ComboCount : nvcnt;

				//メニュー名の設定
				for(int j=0; j < ComboCount; j++)
				{
					// Only the first min(60, visible count) pairs get a header label and are
					// shown; the rest are cleared and hidden. Items are loaded now only for the
					// first combo or the focused one, taken from the grid's DataSource when it is
					// a DataTable. Other combos are left without a data source, so SetComboBoxData
					// can fill them later.
					if (j < nenum) {
						ndx = DisplayIndex[j];
						lb[j].Show();
						lb[j].Text= ldgv.Columns[ndx].HeaderText ;
						bc[j].Show();
						if (bc[j].Focused || j < 1) {
							//フォーカスが有ればデータをセットする。
							DataTable mytable = ldgv.DataSource as DataTable;
							SetComboBoxData(mytable, bc[j], lb[j]);
						} else {
							//フォーカスが無ければデータを消す
							bc[j].DataSource = null;
						}
					} else {
						lb[j].Text=string.Empty;
						lb[j].Hide();
						bc[j].DataSource=null;
						bc[j].Hide();
					}
				}
			}catch(Exception  ex){
				errinfo.MsgShow(this,ex);
			}finally{
				GuiUtil.EndUpdate(panel);
				panel.Invalidate();
			}
		}

		protected int IsComboBoxIndex(object sender , ComboBox[] bc)
		{
			// Returns the position of sender in bc, or -1 when it is not one of the filter combos.
			int jdx=-1;
			
			for(int i=0;i<bc.Length;i++){
				if(bc[i].Equals(sender)){
					jdx=i;
					break;
				}
			}
			return jdx;
		}
		
		// コンボボックスの設定
		protected void SetComboBoxData(DataTable kTbl,ComboBox bc, Label lb)
		{
			// Combos that already have a data source are left alone, so clearing DataSource forces
			// a refresh. Items are the distinct values of the label's column from
			// DataSetHelper.SelectDistinct, and the first result column is both display and value
			// member. String columns turn ImeMode on, others off. ArgumentException is ignored,
			// while other errors are shown.
			if (bc.DataSource != null ) {
				return;
			}
			try{
				if (string.IsNullOrEmpty (lb.Text)) {
					return;
				}
				using (DataSetHelper lds=new DataSetHelper()) {
					DataTable myTable= lds.SelectDistinct(lb.Text,kTbl,lb.Text,true);
					if (myTable.Columns.Count > 0 ) {
						bc.DataSource = myTable;
						bc.DisplayMember = myTable.Columns[0].Caption;
						bc.ValueMember = myTable.Columns[0].Caption;
					// 入力タイプを設定
						Type colType =  myTable.Columns[0].DataType;
						if (colType.Name == "String")
							bc.ImeMode = System.Windows.Forms.ImeMode.On;
						else
							bc.ImeMode = System.Windows.Forms.ImeMode.Off;
					}
					
				}
			}catch(ArgumentException){
			}catch(Exception err){
				errinfo.MsgShow(this,err);
			}
		}
		
		protected  void VerticalORHorizontal(SplitContainer splitContainer1,FlowLayoutPanel flowLayoutPanel1 )
		{
			
			// Toggles the split orientation. Going horizontal, the top pane is twice the heights
			// of Controls[0] and Controls[1] plus the taller of the two; label 12 and combo 20
			// give 24+40+20 = 84. Going vertical, the left pane is Controls[1]'s width plus 4 and
			// all combo breaks are cleared. The panel needs at least two controls.
			if (splitContainer1.Orientation == Orientation.Vertical) {
				int lnheight = flowLayoutPanel1.Controls[0].Height * 2 + flowLayoutPanel1.Controls[1].Height * 2;
				lnheight += Tool.Max<int> (flowLayoutPanel1.Controls[0].Height , flowLayoutPanel1.Controls[1].Height);
				splitContainer1.Orientation = Orientation.Horizontal;
				splitContainer1.SplitterDistance = lnheight ;
				foreach(ComboBox cbl in FlowBreak1)
					flowLayoutPanel1.SetFlowBreak ( cbl,true);
				
			}else{
				int lnwidth = flowLayoutPanel1.Controls[1].Width ;
				splitContainer1.Orientation = Orientation.Vertical;
				splitContainer1.SplitterDistance = lnwidth + 4 ;
				foreach(ComboBox cmb in bc)
					flowLayoutPanel1.SetFlowBreak (cmb,false);
			}
		}
		
		protected DataTable SelectTables0(DataTable tbl , string select)
		{
			// A filter matching no rows is retried once after conversion to half-width; a null
			// result from an empty filter is returned unchanged.
			DataTable dtb= SelectTables ( tbl , select );
			if (dtb != null && dtb.Rows.Count < 1)
				dtb= SelectTables ( tbl , Strings.StrConv(select,Microsoft.VisualBasic.VbStrConv.Narrow, 0) );
			return dtb;
		}
		
		protected DataTable SelectTables(DataTable tbl , string select)
		{
			// An empty filter gives null. Otherwise a table named DT with the same column names
			// and types receives copies of the matching rows. On a bad expression the error is
			// shown and the table is returned as far as it was built.
			if (select.Length < 1) {
				return null;
			}
			DataTable dtb= new DataTable("DT");
			try{
				Console.WriteLine(select);
				DataRow[] dr= tbl.Select(select);
				for (int m = 0; m < tbl.Columns.Count; m++) {
					dtb.Columns.Add(tbl.Columns[m].ColumnName, tbl.Columns[m].DataType );
				}
				for (int i = 0; i < dr.Length; i++) {
					dtb.Rows.Add(dr[i].ItemArray);
				}
			}catch(Exception err){
				errinfo.MsgShow(this,select+Environment.NewLine + err.ToString());
			}

			return dtb;
		}
		#endregion
		#endregion
		
		#region Event
		protected string GetObjVersion()
		{
			// Returns the entry executable's file name without extension, a space and its assembly
			// version, or an empty string when no name is available.
			string thisExe=Assembly.GetEntryAssembly().Location;
			Assembly thisAssembly =Assembly.GetEntryAssembly();
			if (thisAssembly != null ) {
				AssemblyName ret= thisAssembly.GetName();
				if (ret != null) {
					return Path.GetFileNameWithoutExtension(thisExe) + " " + ret.Version .ToString();
				}
			}
			return string.Empty;
		}

		protected webservice SetLogSqlServer()
		{
			// A negative dbsvex.IsWebService result means no service, and null is returned. A
			// positive result rewrites both URLs with SetDefaultUrlFile, using 1 for dbds and 0
			// for elds. errinfo is cleared first, and the service is built with elds in both
			// argument positions.
			errinfo.Clear();
			int ret=dbsvex.IsWebService(dbds,elds);
			if (ret < 0) {
				return null;
			}
			if (ret > 0) {
				dbds.Url=webservice.SetDefaultUrlFile(dbds.Url,1);
				elds.Url=webservice.SetDefaultUrlFile(elds.Url,0);
			}
			webservice webSrv=new webservice(this,elds,elds);
			return webSrv;
		}
		
		protected void AccessLog(webservice wSrv, string favoriite,
		                         string groupno, string groupnos,
		                         string sqltxt, string sqlname, string LoginID)
		{
			// Nothing happens while bAccessLogOut is false. Without a passed service, one is made
			// through SetLogSqlServer, and the method returns quietly on a service error.
			if(!bAccessLogOut)
				return;
			
			if(wSrv==null){
				wSrv = SetLogSqlServer();
				if(dbsvex.IsServiceError(wSrv)){
					return;
				}
			}
			string[] sqlBuf= new string[1];
			
			// The SQL text goes through Tool.ToDBString and is then cut by Tool.LeftB to
			// LogLength. LogLength is read from the ini section named after this form and defaults
			// to 4000.
			int nLength = iniFile.GetIniInt(this.Name, "LogLength", 4000);
			string LogText = Tool.LeftB (Tool.ToDBString (sqltxt) ,nLength);
			// One INSERT into dbb_accesslog is built. It holds the service's sysdate1, the user,
			// this machine's host name, favorite, group numbers, program version, the service's IP
			// address, the cut SQL and its name.
			sqlBuf[0]=" insert into dbb_accesslog (access_date, access_user, access_term,    access_favoriite, ";
			sqlBuf[0]+=" access_group, access_groups, access_version, access_ip, access_sql, access_sqlname) ";
			sqlBuf[0]+=" values ( "+wSrv.sysdate1()+", ";
			sqlBuf[0]+="'"+Tool.ToDBString(LoginID)+"',";
			sqlBuf[0]+="'"+Dns.GetHostName()+"',";
			sqlBuf[0]+="'"+Tool.ToDBString(favoriite)+"',";
			
			sqlBuf[0]+="'"+Tool.ToDBString(groupno)+"',";
			sqlBuf[0]+="'"+Tool.ToDBString(groupnos)+"',";
			sqlBuf[0]+="'"+GetObjVersion()+"',";
			sqlBuf[0]+="'"+wSrv.IPAddress+"',";
			sqlBuf[0]+="'"+LogText+"',";
			sqlBuf[0]+="'"+Tool.ToDBString(sqlname)+"' )";
			
			// Execution errors and service errors are logged as warnings rather than thrown to the
			// caller.
			try{
				wSrv.ExecuteNonQuery(sqlBuf);
				if(dbsvex.IsServiceError(wSrv)){
					errinfo.WarningLog(this, wSrv, System.Reflection.MethodInfo.GetCurrentMethod().Name);
				}
			}catch(Exception ex){
				errinfo.MsgSet(ex);
				errinfo.WarningLog(this,ex, System.Reflection.MethodInfo.GetCurrentMethod().Name);
			}
		}
		
		protected string[] GetComboText()
		{
			// Snapshot of all 60 combo texts; SetComboText restores them by index.
			string[] sel=new string[ComboCount];
			for(int i=0;i<ComboCount;i++){
				sel[i] = bc[i].Text;
			}
			return sel;
		}
		
		protected bool SetComboText(string[] sel)
		{
			// sel needs at least 60 entries. Returns true when any restored text passes
			// Tool.IsNoEmpty.
			bool ret = false;
			for (int i=0;i<ComboCount;i++){
				bc[i].Text=sel[i];
				if (!ret)
					ret = Tool.IsNoEmpty(sel[i]);
			}
			return ret;
		}
		protected string GetTableName(int k)
		{
			// For example, k=3 gives sql3.
			return "sql"+k.ToString();
		}
		
		protected string ChekString2(string sql,int k,ToolStripComboBox cb1,ToolStripComboBox cb2)
		{
			string sqlC=string.Empty;
			
			// An empty cb1 gives an empty string.
			if(cb1.Text.Length<1)
				return sqlC;
			
			sqlC=ReplaceSqlParam(sql);
			// If ChekString finds PStart/PEnd markers left after replacement, a formViewParam
			// resolves them. With cb2 past its first item it substitutes without showing, via
			// ReplaceSql(true). Otherwise the dialog is shown, and a non-OK result restores cb1 to
			// OldSelectd and returns empty. FormToThis runs only after OK, and the form's sql
			// becomes the result.
			if (ChekString(sqlC,PStart,PEnd)){
				using(formViewParam p1Form=new formViewParam()){
					p1Form.form_Init(iniFile.iniFileName, true);
					ThisToForm(p1Form);
					p1Form.Text=cb1.Text;
					p1Form.sql=sqlC;
					p1Form.idx=k;
					p1Form.idstring=cb1.Text;
					if(cb2.SelectedIndex > 0){
						p1Form.ReplaceSql(true);
					}else{
						if (p1Form.ShowDialog(this)!=DialogResult.OK){
							cb1.ComboBox.SelectedIndex=OldSelectd;
							return string.Empty;
						}
						FormToThis(p1Form);
					}
					sqlC=p1Form.sql;
				}
			}
			return sqlC;
		}
		
		protected webservice SetSqlServer()
		{
			// Same URL setup as SetLogSqlServer, but errinfo is not cleared and the service is
			// built on dbds with elds.
			int ret=dbsvex.IsWebService(dbds,elds);
			if (ret < 0) {
				return null;
			}
			if (ret > 0) {
				dbds.Url=webservice.SetDefaultUrlFile(dbds.Url,1);
				elds.Url=webservice.SetDefaultUrlFile(elds.Url,0);
			}
			webservice webSrv=new webservice(this,dbds,elds);
			return webSrv;

		}
		
		public int IsFavorite(string strSID="")
		{
			// Returns -1 on a database error, or 2 when dbb_favorite has a row for LoginID (and,
			// when strSID is given, its Tool.atoi value as sid). Otherwise returns 1. The service
			// is disposed on every path.
			using (webservice webSrv=SetSqlServer()) {
				if (IsDBError(this,webSrv,""))
					return -1;
				string[] sqlBuf= new string [1];
				sqlBuf[0]=" select * from dbb_favorite ";
				sqlBuf[0]+=" where user_id = '"+Tool.ToDBString(LoginID)+"'" ;
				if (Tool.IsNoEmpty(strSID)) {
					sqlBuf[0]+=" and sid = "+Tool.atoi(strSID);
				}
				DataSet ds = webSrv.fill(sqlBuf);
				if (IsDBError(this,webSrv,""))
					return -1;
				if (ds.Tables[0].Rows.Count > 0)
					return 2;
			}
			return 1;
		}

		protected string GetStatusLabeVersion(webservice wSrv)
		{
			// Combines GetFileVersion("") with the service's ServiceVersion().
			return string.Format("AssemblyVerion : {0}     {1}"
			                     ,GetFileVersion(""), wSrv.ServiceVersion());
		}
		#endregion

		
		
		#region  EventDelegate
		// 再帰用のフラグ定数
		const BindingFlags All = BindingFlags.Public
			| BindingFlags.NonPublic
			| BindingFlags.Static
			| BindingFlags.Instance
			| BindingFlags.IgnoreCase;
		
		// 次の関数を再帰呼び出しするよ
		MethodInfo GetEventsMethod(Type objType)
		{
			//GetEventsというメソッドを
			MethodInfo result = objType.GetMethod("get_Events", All);
			
			//もしnullだったら親に聞いてくる
			if (result == null & objType.BaseType != null)
				result = GetEventsMethod(objType.BaseType);
			
			// Climbs base types until a get_Events accessor is found, such as Component's
			// protected Events property; null if none is found up to the root.
			return result;
		}
		
		// EventHandlerListを返す
		EventHandlerList GetEvents(object obj)
		{
			// Invokes that accessor through reflection to get the object's EventHandlerList, or
			// null when the type has none.
			MethodInfo methodInfo = this.GetEventsMethod(obj.GetType());
			
			if (methodInfo == null)
				return null;
			return (EventHandlerList)methodInfo.Invoke(obj, new object[] {});
		}

		// 上に同じ
		FieldInfo GetEventIDField(Type objType, string eventName)
		{
			// Looks for a field named "Event" plus eventName via EventDatum.GetEventKeyField,
			// moving up the hierarchy until one is found.
			FieldInfo result = EventDatum.GetEventKeyField(objType, "Event" + eventName);
			if (result == null & objType.BaseType != null)
				result = GetEventIDField(objType.BaseType, eventName);
			
			return result;
		}
		
		// FiledInfoにして値で返す
		object GetEventID(object obj, string eventName)
		{
			FieldInfo info = this.GetEventIDField(obj.GetType(), eventName);
			if (info == null)
				return null;
			return info.GetValue(obj);
		}
		
		// イベントメソッドを取得できたらそのイベントの数を
		// とれなかったら-1を返す
		protected int GetEventMethods(object c, string ObjName)
		{	// デバッグ用のメソッド
			// Looks up the event's key in the object's handler list; returns 0 when no delegate is
			// stored, otherwise the length of its invocation list.
			EventHandlerList events = GetEvents(c);
			object id = GetEventID(c, ObjName);
			
			Delegate eh = events[id];
			if (eh == null){
				return 0;
			}
			
			Delegate[] handlers = eh.GetInvocationList();
			return handlers.Length;
		}

		#endregion

		#region Designer
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only on an explicit dispose, then lets the base form
			// release its own resources.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(632, 268);
			this.Name = "formViewBase";
			this.Text = "formViewBase";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
