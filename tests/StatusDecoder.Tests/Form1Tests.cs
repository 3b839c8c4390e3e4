/*
 * Exercises Form1 end to end through its private controls, which it reaches by reflection. Each
 * tab's grid is checked against the decoder output from AnalysisTests.Entries. The tests cover
 * decoding into the selected tab and language, a live feed from a loopback listener that sends
 * records in fragments, and the receive thread ending when the server closes. Pump runs the
 * message loop so that records handed to the UI thread can show up while a test waits.
 */
using System;
using System.Collections;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using StatusAnalysis;
using Xunit;

namespace StatusDecoder.Tests
{
	/// <summary>
	/// Drives the main window through its own controls; needs a display (xvfb-run).
	/// </summary>
	public class Form1Tests
	{
		// A healthy XI-IV record but for the disconnected transmitter temperature.
		private const string XI4_OTHER = "xic010123456VCCD0040100404040404040080808080808080FF0054328";

		#region Helpers
		private static T Get<T>( Form1 form, string name )
		{
			// Looks up a private instance field by name. A renamed field makes GetField return
			// null, and the test then fails with an exception.
			return (T)typeof( Form1 ).GetField( name, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( form );
		}

		private static StatusTab SelectedTab( Form1 form )
		{
			return (StatusTab)Get<TabControl>( form, "m_tabcontrol" ).SelectedTab;
		}

		// The grid holds the decoder's rows in order, and exactly the abnormal ones are selected.
		private static void AssertGrid( StatusTab tab, string lang, string status )
		{
			string[] entries = AnalysisTests.Entries( tab.satname, lang, status );
			// Expects the tab's grid to be bound to a DataTable with Type and Value columns.
			DataTable table = (DataTable)tab.m_datagrid.DataSource;
			Assert.Equal( entries.Length, table.Rows.Count );
			for( int i = 0; i < entries.Length; i++ )
			{
				bool abnormal = entries[i].StartsWith( "!" );
				Assert.Equal( entries[i].TrimStart( '!' ), table.Rows[i]["Type"] + "=" + table.Rows[i]["Value"] );
				Assert.Equal( abnormal, tab.m_datagrid.IsSelected( i ) );
			}
		}

		private static void Pump( int milliseconds )
		{
			DateTime end = DateTime.Now.AddMilliseconds( milliseconds );
			while( DateTime.Now < end )
			{
				// DoEvents processes pending window messages on this thread, which is the one that
				// created the form.
				Application.DoEvents();
				Thread.Sleep( 10 );
			}
		}

		private static void Send( NetworkStream stream, string text )
		{
			byte[] data = Encoding.ASCII.GetBytes( text );
			stream.Write( data, 0, data.Length );
			// The 300 ms pause after each write gives the receive thread time to read this chunk
			// before the next one is written.
			Pump( 300 );
		}
		#endregion

		[Fact]
		public void DecodeFillsTheSelectedTabInTheChosenLanguage()
		{
			using( Form1 form = new Form1() )
			{
				form.Show();
				Get<TextBox>( form, "m_status" ).Text = AnalysisTests.XI4;
				Get<Button>( form, "m_decode" ).PerformClick();
				AssertGrid( SelectedTab( form ), "Japanese", AnalysisTests.XI4 );

				// Index 1 is English, and the second page is the XI-V tab.
				Get<ComboBox>( form, "m_lang" ).SelectedIndex = 1;
				Get<TabControl>( form, "m_tabcontrol" ).SelectedIndex = 1;
				Get<TextBox>( form, "m_status" ).Text = AnalysisTests.XI5;
				Get<Button>( form, "m_decode" ).PerformClick();
				Assert.Equal( "XI-V", SelectedTab( form ).satname );
				AssertGrid( SelectedTab( form ), "English", AnalysisTests.XI5 );
			}
		}

		[Fact]
		public void LiveFeedShowsTheLatestRecord()
		{
			// Port 0 lets the system pick a free port, which is then read back from LocalEndpoint.
			TcpListener listener = new TcpListener( IPAddress.Loopback, 0 );
			listener.Start();
			using( Form1 form = new Form1() )
			{
				form.Show();
				Get<NumericUpDown>( form, "m_port" ).Value = ( (IPEndPoint)listener.LocalEndpoint ).Port;
				// Connects to the default host, localhost. The listener is already started, so the
				// connection can complete before AcceptTcpClient runs on this same thread.
				Get<Button>( form, "m_connect" ).PerformClick();
				using( TcpClient server = listener.AcceptTcpClient() )
				{
					NetworkStream stream = server.GetStream();
					// Two records split over several reads, with text before and between them.
					Send( stream, "noise " + AnalysisTests.XI4.Substring( 0, 30 ) );
					Send( stream, AnalysisTests.XI4.Substring( 30 ) + "\r\nbetween " + XI4_OTHER.Substring( 0, 20 ) );
					Send( stream, XI4_OTHER.Substring( 20 ) + "\r\n" );

					StatusTab tab = SelectedTab( form );
					DateTime end = DateTime.Now.AddSeconds( 20 );
					// Waits up to 20 seconds for the second record, XI4_OTHER, to reach the tab,
					// and stops early once it does.
					while( DateTime.Now < end && tab.status != XI4_OTHER )
					{
						Pump( 50 );
					}
					// Checked in Japanese, the combo's default.
					AssertGrid( tab, "Japanese", XI4_OTHER );

					// A second click disconnects because m_client is now set.
					Get<Button>( form, "m_connect" ).PerformClick();
					Assert.Equal( "Connect", Get<Button>( form, "m_connect" ).Text );
				}
			}
			listener.Stop();
		}

		[Fact]
		public void ReceiveThreadEndsWhenTheServerCloses()
		{
			TcpListener listener = new TcpListener( IPAddress.Loopback, 0 );
			listener.Start();
			using( Form1 form = new Form1() )
			{
				// The form is never shown; it only serves as the target for received records.
				TcpClientWithThread client = new TcpClientWithThread( ( (IPEndPoint)listener.LocalEndpoint ).Port, "localhost", "XI-IV", form );
				Assert.True( client.Open() );
				Thread thread = new Thread( new ThreadStart( client.Run ) );
				thread.IsBackground = true;
				thread.Start();
				// Closing the accepted socket at once ends the client's stream. Join must then
				// return within five seconds, so Run has to stop on its own.
				listener.AcceptTcpClient().Close();
				Assert.True( thread.Join( 5000 ) );
				client.Close();
			}
			listener.Stop();
		}
	}
}
