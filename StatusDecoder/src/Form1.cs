/*
 * Builds a window with a decode strip above a tab control holding one StatusTab per satellite, and
 * feeds status text into those tabs either from the text box or from a TCP feed. Decode pushes the
 * box text into whichever tab is selected, and the language combo pushes its choice into every
 * tab. Connect toggles a TcpClientWithThread whose Run loop goes onto a background thread and
 * hands records back through AnalyzeStatus. That method targets the tab that was selected when the
 * connection was made.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace StatusDecoder
{
	/// <summary>
	/// The main window: one StatusTab a satellite, a status box to decode by hand, and a
	/// connection to the status feed server.
	/// </summary>
	public class Form1 : Form
	{
		#region Member variable
		private TabControl m_tabcontrol = new TabControl();
		private ComboBox m_lang = new ComboBox();
		private TextBox m_status = new TextBox();
		private Button m_decode = new Button();
		private TextBox m_host = new TextBox();
		private NumericUpDown m_port = new NumericUpDown();
		private Button m_connect = new Button();
		/// <summary>
		/// Null while disconnected; Connect_Click and OnFormClosed use this null test as the
		/// connection state.
		/// </summary>
		private TcpClientWithThread m_client = null;
		// 受信したステータスを表示するTab
		private StatusTab m_feed_tab = null;
		#endregion

		#region コンストラクタ
		public Form1()
		{
			Text = "StatusDecoder";
			ClientSize = new Size( 520, 700 );

			Panel panel = new Panel();
			panel.Dock = DockStyle.Top;
			panel.Height = 64;

			m_status.SetBounds( 8, 8, 330, 22 );
			m_decode.SetBounds( 344, 7, 80, 24 );
			m_decode.Text = "Decode";
			m_decode.Click += new EventHandler( Decode_Click );

			m_lang.SetBounds( 430, 8, 82, 22 );
			m_lang.DropDownStyle = ComboBoxStyle.DropDownList;
			m_lang.Items.AddRange( new object[] { "Japanese", "English" } );
			m_lang.SelectedIndex = 0;
			m_lang.SelectedIndexChanged += new EventHandler( Lang_Changed );

			m_host.SetBounds( 8, 36, 200, 22 );
			m_host.Text = "localhost";
			m_port.SetBounds( 214, 36, 80, 22 );
			m_port.Maximum = 65535;
			m_port.Value = 5000;
			m_connect.SetBounds( 300, 35, 96, 24 );
			m_connect.Text = "Connect";
			m_connect.Click += new EventHandler( Connect_Click );

			panel.Controls.AddRange( new Control[] { m_status, m_decode, m_lang, m_host, m_port, m_connect } );

			m_tabcontrol.Dock = DockStyle.Fill;
			// The Fill control is added before the Top panel because docking lays out the
			// later-added control first. The panel therefore takes its 64-pixel strip, and the
			// tabs fill the rest.
			Controls.Add( m_tabcontrol );
			Controls.Add( panel );

			// 衛星ごとにTabを作る
			foreach( string sat_name in new string[] { "XI-IV", "XI-V", "PRISM" } )
			{
				// Each tab starts in the combo's current choice, Japanese, because index 0 was
				// selected above.
				StatusTab tab = new StatusTab( sat_name, sat_name, "Status V1", (string)m_lang.SelectedItem );
				m_tabcontrol.TabPages.Add( tab );
				tab.SetSize();
			}
			m_tabcontrol.Resize += new EventHandler( Tab_Resize );
		}
		#endregion

		#region プログラムの開始
		[STAThread]
		static void Main()
		{
			Application.Run( new Form1() );
		}
		#endregion

		#region イベント
		private void Tab_Resize( object sender, EventArgs e )
		{
			foreach( StatusTab tab in m_tabcontrol.TabPages )
			{
				tab.SetSize();
			}
		}

		private void Lang_Changed( object sender, EventArgs e )
		{
			foreach( StatusTab tab in m_tabcontrol.TabPages )
			{
				tab.lang = (string)m_lang.SelectedItem;
			}
		}

		private void Decode_Click( object sender, EventArgs e )
		{
			// The cast holds because only StatusTab pages are ever added to the tab control.
			StatusTab tab = (StatusTab)m_tabcontrol.SelectedTab;
			tab.status = m_status.Text;
			tab.AnalyzeStatus();
		}

		private void Connect_Click( object sender, EventArgs e )
		{
			if( m_client != null )
			{
				Disconnect();
				return;
			}

			// The feed stays bound to this tab until disconnect, even if another tab is selected
			// later.
			m_feed_tab = (StatusTab)m_tabcontrol.SelectedTab;
			m_client = new TcpClientWithThread( (int)m_port.Value, m_host.Text, m_feed_tab.satname, this );
			if( m_client.Open() == false )
			{
				// Cleared on failure so that the next click tries a fresh connection instead of
				// disconnecting.
				m_client = null;
				MessageBox.Show( "Cannot connect to " + m_host.Text + ":" + m_port.Value, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return;
			}

			// 受信は別スレッドで行う
			Thread thread = new Thread( new ThreadStart( m_client.Run ) );
			// A background thread does not keep the process alive once the window has closed.
			thread.IsBackground = true;
			thread.Start();
			m_connect.Text = "Disconnect";
		}

		protected override void OnFormClosed( FormClosedEventArgs e )
		{
			if( m_client != null )
			{
				Disconnect();
			}
			base.OnFormClosed( e );
		}
		#endregion

		#region 切断
		private void Disconnect()
		{
			m_client.Close();
			m_client = null;
			m_connect.Text = "Connect";
		}
		#endregion

		#region Status解析
		/// <summary>
		/// Called on the UI thread by TcpClientWithThread with one received record.
		/// </summary>
		public void AnalyzeStatus( string data )
		{
			m_feed_tab.status = data;
			m_feed_tab.AnalyzeStatus();
		}
		#endregion
	}
}
