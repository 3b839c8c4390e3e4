/*
 * Shows one decoded status string as a grid of Type/Value rows on its own tab page. The
 * constructor stores the status, satellite name and language, and captions the grid. SetSize
 * copies the size of the parent control, so it only works once the page has been added to one.
 * AnalyzeStatus passes the status to SatelliteStatusAnalysis and turns each entry it returns into
 * a row. It then highlights the rows whose flag is false.
 */
using System;
using System.Data;
using System.Windows.Forms;
using StatusAnalysis;
using System.Drawing;
using System.Collections;

namespace StatusDecoder
{
	/// <summary>
	/// Summary description for StatusTab.
	/// </summary>
	public class StatusTab : TabPage
	{

		#region Propaty

		public string status
		{
			set
			{
				m_status = value;
			}
			get
			{
				return m_status;
			}
		}

		public string satname
		{
			set
			{
				m_sat_name = value;
			}
			get
			{
				return m_sat_name;
			}
		}

		public string lang
		{
			set
			{
				m_lang = value;
			}
			get
			{
				return m_lang;
			}
		}

		#endregion

		#region Member variable
		private string m_status = String.Empty;
		private string m_sat_name = String.Empty;
		private string m_lang = "Japanese";
		public DataGrid m_datagrid = new DataGrid();
		#endregion

		#region コンストラクタ
		public StatusTab( string header, string sat_name, string status, string _lang ) : base( header )
		{
			m_status = status;
			
			m_sat_name = sat_name;

			m_lang = _lang;

			// The grid is disabled, so row highlighting comes only from the Select calls in
			// AnalyzeStatus.
			m_datagrid.Enabled = false;

			m_datagrid.CaptionText = status +" (" + sat_name + ")";
			m_datagrid.CaptionFont = new System.Drawing.Font( "MS UI Gothic", 9 );
			m_datagrid.PreferredColumnWidth = 170;
			// Tabページにデータグリッドを追加する。
			Controls.Add( m_datagrid );
		}

		#endregion

		#region Tabのデータグリッドに大きさを合わせる
		public void SetSize()
		{
			// Parent is null until this page is added to a container, so calling this earlier
			// throws.
			Size = Parent.ClientSize;
			m_datagrid.Location = new Point( 0, 0 );
			m_datagrid.Size = ClientSize;
		}

		#endregion

		#region Status解析
		public void AnalyzeStatus()
		{
			// Status分解

			if( m_status == ""){
				// An empty status stops here with a warning, before any analyzer is created, and
				// the grid keeps whatever it showed before.
				MessageBox.Show("You must enter status data", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);				return;
			}

			SatelliteStatusAnalysis analyz = new SatelliteStatusAnalysis( m_sat_name );

			analyz.lang = m_lang;

			Queue	q = analyz.Analyze( m_status );

			// A null queue is reported as invalid input and also leaves the grid unchanged.
			if( q == null){
				MessageBox.Show("Invalid status data", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			DataTable	dataTable = new DataTable( "Status" );
			dataTable.Columns.Add( "Type", typeof(string) );
			dataTable.Columns.Add( "Value", typeof(string) );

			DataRow			dataRow;
			// The flags are stored in dequeue order, so index i in al matches row i of the table.
			ArrayList		al = new ArrayList();

			while( q.Count > 0 ){
				
				MyDictionaryEntry	de = (MyDictionaryEntry)q.Dequeue();

				dataRow = dataTable.NewRow();
				dataRow["Type"] = de.Key;
				al.Add( de.Flag );
				dataRow["Value"] = de.Value;
				dataTable.Rows.Add( dataRow );
			}

			m_datagrid.SetDataBinding(
				dataTable,
				"" );

			m_datagrid.SelectionBackColor = Color.Magenta;
			
			// For example, flags true, false, true select only row 1, which shows in magenta.
			for( int i = 0; i < al.Count; i++){
				if( (bool)al[i] == false){
					m_datagrid.Select( i );
				}
				else
				{
					// Mono keeps the previous record's selection across SetDataBinding.
					m_datagrid.UnSelect( i );
				}
			}
		}
		#endregion
	}
}
