using System;
using System.Data;

namespace System.Windows.Forms
{
	public class DataGridViewCp : DataGridView 
	{
		/// <summary>
		/// Replaces the copied data with a text-only object, so a paste gets plain text and none of
		/// the other formats the base builds. Any failure returns null, which copies nothing.
		/// </summary>
		public override DataObject GetClipboardContent()
		{
			try 
			{
				DataObject dO = base.GetClipboardContent();
				if(null == dO) return null;
				// once get the clipboard text
				string str = dO.GetText(TextDataFormat.Text);
				Console.WriteLine(str.Length.ToString());
				// wipe out the clipboard
				Clipboard.Clear();
				// place the data back on the clipboard

				DataObject resultData = new DataObject(DataFormats.Text, str);
				return resultData;
			}
			catch(Exception ex) 
			{
				Console.WriteLine(ex.ToString());
			}
			return null;

		}//GetClipboardContent

		protected override void OnMouseWheel(MouseEventArgs e) 
		{
			if(IsKeyLocked(Keys.Capital)) 
			{
				// 주의 -> SystemInformation.MouseWheelScrollLines 가 기본값이며, 방향정보가 없는 값임
				int nL = Math.Max(SystemInformation.MouseWheelScrollLines, 1);

				// Dividing by the lines-per-notch setting shrinks each wheel notch while Caps Lock
				// is on; e.g. a delta of 120 with 3 lines becomes 40. A setting of one screen (-1)
				// or 0 leaves the delta as it is.
				MouseEventArgs newEvent = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, (e.Delta / nL));
				// 위의 SystemInformation.MouseWheelScrollLines -> 운영 쉬스템별로 클라이언트 마우스 휠 이밴트 스크롤 라인값
				base.OnMouseWheel(newEvent);
			}
			else 
			{
				base.OnMouseWheel(e);
			}

		}


	}

	public class DataGridViewEx : DataGridViewCp
	{
		private System.Data.DataSet m_dsCommit = null; 
		private DataView m_dvGrid;	// 원본
		private int nTableIndex = 0;

		public bool m_bComboBox = true;
		public bool m_bTab = true;

		private string[] comboBoxColumn = null;

		public bool bTab
		{
			get 
			{
				return this.m_bTab;
			}
			set 
			{
				this.m_bTab = value;
			}
		}
		public bool bComboBox 
		{
			get 
			{
				return this.m_bComboBox;
			}
			set 
			{
				this.m_bComboBox = value;
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter is handled in both the dialog-key and grid-key paths, since which one sees it
			// depends on whether a cell is being edited; handling both makes Enter always move
			// like Tab.
			if(this.m_bTab && (keyData & Keys.KeyCode) == Keys.Return) 
				return this.ProcessTabKey(keyData);
			else return base.ProcessDialogKey(keyData);
		}

		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			if(this.m_bTab && e.KeyCode == Keys.Return) 
				return this.ProcessTabKey(e.KeyCode);
			else return base.ProcessDataGridViewKey (e);
		}
		
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if(this.m_bTab) 
			{
				// Turning a typed carriage return into a tab keeps a stray Enter character out of
				// the cell text.
				if(e.KeyChar == '\r') e.KeyChar = '\t';
			}
			base.OnKeyPress (e);
		}

		/// <summary>
		/// 컬럼 수정여부-필드에 디자인
		/// </summary>
		public void SetCellStyleFormat() 
		{
			
			for(int i = 0 ; i < ColumnCount ; i ++)
			{
				System.Type infor = Columns[i].GetType();
				Console.WriteLine(infor.Name);
				// The exact type name is matched, so subclasses of the text box column are not
				// restyled.
				if(infor.Name == "DataGridViewTextBoxColumn")
				{
					Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
					Columns[i].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
					Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
				}
			}
		}// SetCellStyleFormat

		#region  OnChang
		/// <summary>셀 수정후에 로우를에 * 를 넣어 수정상태를 표시, 수정된 셀에 색상을 변경함</summary>
		/// <param name="e"></param>
        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            try
            {
                int intRow = e.RowIndex;
                //*,# , 컬러 세팅

                CheckEditRow(intRow);
            }
            catch (Exception ee)
            {
                this.Rows[e.RowIndex].ErrorText = ee.Message;
            }

            base.OnCellEndEdit(e);
        }
		/// <summary>
		/// 산출품 필드 선택시에 IME MODE를 조정함
		/// </summary>
		/// <param name="e"></param>
        protected override void OnCellEnter(DataGridViewCellEventArgs e)
        {
            // With no combo column list set, the IME mode is left unchanged.
            if (comboBoxColumn == null)
            {
                base.OnCellEnter(e);
                return;
            }
            try
            {

                // Only listed combo columns switch the IME on; all other cells turn it off.
                if (IsComboBoxColumn(this.Columns[e.ColumnIndex].Name))
                {
                    this.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
                }
                else
                {
                    this.ImeMode = System.Windows.Forms.ImeMode.Off;
                }


            }
            catch (Exception ee)
            {
                this.Rows[e.RowIndex].ErrorText = ee.Message;
            }
            base.OnCellEnter(e);
        }
		public string[] ComboBoxColumnName 
		{
			get 
			{
				return this.comboBoxColumn;
			}
			set 
			{
				this.comboBoxColumn = value;
			}
		}
		public bool IsComboBoxColumn(string Name) 
		{
			if(comboBoxColumn == null)
			{
				return false;
			}

			for(int i = 0 ; i < comboBoxColumn.Length ; i ++)
			{
				if(comboBoxColumn[i] == Name) return true;
			}
			
			return false;
		}
		/// <summary>
		/// 설계된 툴 - 메이커가는 콤보박스에 리스트에 없는 데이터를 입력해도
		///			내부적으로 제작된 리스트에 추가시켜줌
		/// </summary>
		/// <param name="e"></param>
        protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
        {
            Control validatingControl = this.EditingControl;
            if (validatingControl == null)
            {
                base.OnCellValidating(e);
                return;
            }

            try
            {

                if (IsComboBoxColumn(this.Columns[e.ColumnIndex].Name) &&
                    this.Columns[e.ColumnIndex] as DataGridViewComboBoxColumn != null)
                {

                    DataGridViewComboBoxColumn combo = (DataGridViewComboBoxColumn)this.Columns[e.ColumnIndex];

                    // The value is added before it is written back to the cell, because a combo
                    // cell rejects a value that is missing from its Items.
                    if (!combo.Items.Contains(e.FormattedValue))
                    {
                        combo.Items.Add(e.FormattedValue);
                    }

                    this[e.ColumnIndex, e.RowIndex].Value = e.FormattedValue;
                }

                this.Rows[e.RowIndex].ErrorText = string.Empty;
            }
            catch (Exception ee)
            {
                this.Rows[e.RowIndex].ErrorText = ee.Message;
                // Cancelling keeps the focus in the cell until the value is valid, and the row
                // shows the error text.
                e.Cancel = true;
            }

            base.OnCellValidating(e);
        }

		/// <summary>
		/// 컬럼을 콤보박스로 사용시 리스트에 없는 값을 입력한경우
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
		{
			if(e.Control as DataGridViewComboBoxEditingControl != null)
			{
				if(IsComboBoxColumn(this.CurrentCell.OwningColumn.Name))
				{					
					DataGridViewComboBoxEditingControl cboEditingControl = (DataGridViewComboBoxEditingControl)e.Control;

					// The DropDown style lets the user type a value that is not in the list;
					// OnCellValidating then adds it to the column items.
					cboEditingControl.DropDownStyle = ComboBoxStyle.DropDown;
				}
			}

			base.OnEditingControlShowing (e);
		}

		#endregion
		/// <summary>
		/// r.CheckEditRow();
		/// 수정된 데이터가 있으면 ture -> 기본정보
		/// </summary>
		/// <returns></returns>
		public bool CheckEditRow() 
		{
			// The last row is skipped when it is the new-row placeholder, while adding rows is
			// allowed. Any non-empty header mark ("*" or "#") counts as an edit.
			for(int i = 0 ; i < (Rows.Count - (AllowUserToAddRows ? 1 : 0)) ; i ++)
			{
				if(Rows[i].HeaderCell.Value != null && Rows[i].HeaderCell.Value != DBNull.Value)
				{
					if(Rows[i].HeaderCell.Value.ToString() == System.String.Empty) continue;
					string strCHK = Rows[i].HeaderCell.Value.ToString();
					if(strCHK != System.String.Empty) return true;
				}
			}// for
			return false;
		}

		/// <summary>
		/// 수정한 로우 체크
		/// </summary>
		/// <param name="intRow"></param>
		public void CheckEditRow(int intRow)
        {
            if (m_dsCommit == null) return;
            try
            {
                DataView dvCommit = new DataView(m_dsCommit.Tables[nTableIndex]);
                //테이블이 최대 로우보다 클때는 로우에 인서트 * 
                if (dvCommit.Table.Rows.Count <= intRow)
                {
                    int nColumnIndex = this.CurrentCell.ColumnIndex;
                    if (this[nColumnIndex, intRow].Value != null && this[nColumnIndex, intRow].Value != DBNull.Value && this[nColumnIndex, intRow].Value.ToString() != string.Empty)
                    {
                        Rows[intRow].HeaderCell.Value = "*";
                        for (int i = 0; i < this.ColumnCount; i++)
                        {
                            this[i, intRow].Style.BackColor = System.Drawing.Color.Pink;
                        }
                    }
                }
                else
                {
                    // 값 비교!!
                    this.Rows[intRow].HeaderCell.Value = string.Empty;
                    // Cells are compared by column position, so the two tables must have the same
                    // column count; if they differ the row header is cleared and no colour is
                    // changed.
                    if (m_dvGrid.Table.Columns.Count != dvCommit.Table.Columns.Count) return;
                    int nLen = this.ColumnCount;
                    for (int i = 0; i < nLen; i++)
                    {
                        if (this.Columns[i].Visible)
                        {
                            // Both rows are read by grid column index i, which only lines up while
                            // grid columns follow the table's column order. Values are compared as
                            // text, so for example DBNull and "" compare equal.
                            string svalCommit = dvCommit[intRow][i].ToString();
                            string svalGrid = m_dvGrid[intRow][i].ToString();

                            if (svalCommit != svalGrid)			// column속성...
                            {
                                this[i, intRow].Style.BackColor = System.Drawing.Color.Pink;
                                this.Rows[intRow].HeaderCell.Value = "#";
                                continue;
                            }
                            else
                            {

                                // An unchanged cell gets back the normal or alternating background
                                // by row parity, undoing an earlier pink mark; e.g. row 3 takes
                                // the alternating colour.
                                if ((intRow % 2) == 0)
                                {
                                    this[i, intRow].Style.BackColor = this.DefaultCellStyle.BackColor;
                                }
                                else
                                {
                                    this[i, intRow].Style.BackColor = this.AlternatingRowsDefaultCellStyle.BackColor;
                                }
                            }
                        }
                    }




                }
            }
            catch (Exception ee)
            {
                this.Rows[intRow].ErrorText = ee.Message;
            }
        }
		#region 속성 및 이벤트

		/// <summary>
		/// avpKDataSet로 DataSoure 설정, GridView 설정은 별도임
		/// makerKDataSet -> GridViewSetting
		/// </summary>
		/// <param name="dSet"></param>
		public void SetDataSource(System.Data.DataSet dSet) 
		{
			// Table index 0 is the default; the DataTable overload wraps the table in a new
			// DataSet, or uses the DataSet that the table already belongs to.
			this.SetDataSource(dSet, 0);
		}
		public void SetDataSource(DataTable dTable)
		{
			DataSet dSet = dTable.DataSet ?? new DataSet();
			if (dTable.DataSet == null) dSet.Tables.Add(dTable);
			SetDataSource(dSet, dSet.Tables.IndexOf(dTable));
		}

		/// <summary>
		/// 데이터 셋을 가져온후 DataSource 설정
		/// </summary>
		/// <param name="dSet"></param>
		/// <param name="index"></param>
		public void SetDataSource(System.Data.DataSet dSet, int index) 
		{
			// Old copies are disposed before rebinding so comparisons never mix a previous data
			// set with the new one.
			if(m_dsCommit != null) 
			{
				m_dsCommit.Dispose();
				m_dsCommit = null;
			}//if

			if(m_dvGrid != null) 
			{
				m_dvGrid.Dispose();
				m_dvGrid = null;
			}//if

			nTableIndex = index;
			
			// The kept copy is a deep copy taken before binding, so it holds the values as loaded
			// and later grid edits change only dSet; it is the baseline CheckEditRow(int) compares
			// against.
			m_dsCommit = dSet.Copy ();
			m_dvGrid = new DataView(dSet.Tables[nTableIndex]);
			this.DataSource = m_dvGrid;
 		}

		/// <summary>
		/// Grid Row 삭제
		/// </summary>
		public void RemoveAtEx(int index) 
		{
			// Only the baseline copy loses the row; the bound table is left as it is, so later
			// baseline rows move down by one index.
			m_dsCommit.Tables[nTableIndex].Rows.RemoveAt(index);
		}//

		#endregion 속성 및 이벤트
	}
}
