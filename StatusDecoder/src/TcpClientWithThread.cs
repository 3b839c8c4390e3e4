/*
 * Connects to a host and port over TCP. Run is meant for a worker thread: it reads ASCII text,
 * cuts out fixed-length frames that begin with "xic01", and passes each one to Form1.AnalyzeStatus
 * on the UI thread. Open must succeed before Run, because Run uses the stream that Open creates.
 * Close releases the stream and the client.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace StatusDecoder
{
	public class TcpClientWithThread 
	{ 
		#region デリゲートを宣言
		/// <summary>
		/// This signature matches Form1.AnalyzeStatus, so a frame string can be sent to it through
		/// BeginInvoke.
		/// </summary>
		public delegate void MyDelegate( string data ); 
		#endregion

		#region メンバ変数

		private TcpClient client; 
		private NetworkStream stream; 

		private Control m_control = null;
		private string host;
		private int port;
		private string m_satname;

		#endregion

		#region コンストラクタ
		public TcpClientWithThread( int _port, string _host, string sat_name, Control control ) 
		{ 
			port = _port;
			host = _host;
			m_satname = sat_name;
			m_control = control;
		}
		#endregion

		#region 終了

		//コネクションを閉じる 
		public void Close() 
		{ 
			try
			{
				if( stream != null )
				{
					stream.Close(); 
				}
				// client is only assigned in Open, and any error while closing is just written to
				// the console.
				client.Close(); 
			}
			catch( System.Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}
		#endregion

		#region オープン

		public bool Open() 
		{
			try
			{
				// サーバーのIPエンドポイントを作成する 
				IPHostEntry ipHostInfo = Dns.Resolve( host );  
				// Only the first resolved address is tried. If the connection fails, the catch
				// below closes the partly built client and returns false.
				IPAddress ipAddress = ipHostInfo.AddressList[0];
				IPEndPoint ipe = new IPEndPoint( ipAddress, port ); 

				// IPエンドポイントを指定して、TcpClientを作成する 
				client = new TcpClient(); 
				client.Connect(ipe); 

				// NetworkStreamを取得する 
				stream = client.GetStream(); 

				if ( stream.CanRead && stream.CanWrite) {
					return true;
				}
				else
				{
					return false;
				}
			}
			catch( System.Exception ex)
			{
				Console.WriteLine(ex.ToString());
				if( client != null )
				{
					client.Close();
				}
				return false;
			}

		}
		#endregion

		// 別スレッドのためのメソッド。スレッドのは実行は、ココ。 
		public void Run() 
		{
			try
			{
				Console.WriteLine("Thread start");

				// If the control is not a Form1, this cast throws before anything is sent, and the
				// outer catch ends the thread.
				MyDelegate myDelegate = new MyDelegate(((Form1)m_control).AnalyzeStatus);  
				byte[] data = System.Text.Encoding.ASCII.GetBytes("This is a test<EOF>"); 

				// 送信 
				stream.Write(data, 0, data.Length); 

				// テスト用の簡易なデータ受信ルーチン 
				byte[] buf = new byte[1024]; 
				String strStream = String.Empty;
				String strStreamTemp = String.Empty;
				int readlen = 0;

				bool	bFind = false;

				int		nPos = 0;
				int		nLen;

				// The frame length is 59 characters for "XI-IV" and 62 for any other name.
				if( m_satname == "XI-IV" ){
					nLen = 59;
				}
				else
				{
					nLen = 62;
				}

				do
				{
					#region データ受信み
					// Read blocks until data arrives and returns 0 when the peer closes the
					// connection, which ends the do-while.
					if( (readlen = stream.Read( buf, 0, buf.Length ) ) > 0 )
					{

						strStream = System.Text.Encoding.ASCII.GetString( buf, 0, readlen );

						Console.WriteLine("Echoed test = {0}", strStream); 

						#region 'Status Vx' を見つけたか

						// bFind means strStreamTemp holds text that starts at a marker and is
						// still waiting for more data.
						if( bFind == false )
						{
							#region 見つけていない

							// Until a marker is found, each chunk that has no "xic01" in it is
							// thrown away.
							if( (nPos = strStream.IndexOf("xic01") ) >= 0 ){

								// 見つけた

								bFind = true;

								Console.WriteLine("Find xic01");

								// Text before the marker is dropped, so each frame taken from here
								// starts with "xic01".
								strStream = strStream.Remove( 0, nPos );
								strStreamTemp = strStream;

								if( strStreamTemp.Length >= nLen ){

									string strTemp;

									do{
										strTemp = strStreamTemp.Substring( 0, nLen );

										// Only frames with 'V' at index 12 are decoded; the others
										// are skipped, but the scan still moves on past them.
										if( strTemp[12] == 'V' ){
									
											try{
												// 画面にデコード結果を出力する。Formとスレッドは別
												object[] args = new object[] {
																				 strTemp };
												IAsyncResult res = m_control.BeginInvoke( myDelegate, args );
												// The worker waits until the UI thread has handled
												// this frame, so frames are shown in order, one at a
												// time.
												res.AsyncWaitHandle.WaitOne();
												if ( res.IsCompleted == true ) {
													m_control.EndInvoke( res );
												}
											}
											catch( ThreadInterruptedException ){}
										}

										// This skips the five characters of the current marker and
										// searches for the next one. For example, a second marker
										// at index 70 is found at 65 in strTemp, and removing 65
										// characters leaves text starting at that marker.
										strTemp = strStreamTemp.Remove( 0, 5 );
										nPos = strTemp.IndexOf("xic01");
	
										// With no further marker, the leftover text is discarded,
										// and the next read has to find a marker again.
										if( nPos < 0 ){
											// 見つからなかった
											bFind = false;
											strStreamTemp = String.Empty;
											break;
										}
										else
										{
											// 見つかった
											strStreamTemp = strTemp.Remove( 0, nPos );
										}

									}
									while( strStreamTemp.Length >= nLen );
								}

								// If fewer than nLen characters remain, bFind stays true and the
								// text is kept so the next read can complete the frame.
								continue;
							}
							#endregion
						}
						else
						{
							#region 見つけた

							// 見つけたので、解析に入る。

							// データ受信
							strStreamTemp = strStreamTemp + strStream;

							// Processing starts only once the buffered text holds at least one
							// whole frame; otherwise the loop reads again.
							if( strStreamTemp.Length >= nLen ){

								string strTemp;
								
								// 受信データが解析データ以上になったら処理開始

								do{


									strTemp = strStreamTemp.Substring( 0, nLen );

									if( strTemp[12] == 'V' ){

										try{
											// 画面にデコード結果を出力する。Formとスレッドは別
											object[] args = new object[] {
																			 strTemp };
											IAsyncResult res = m_control.BeginInvoke( myDelegate, args );
											res.AsyncWaitHandle.WaitOne();
											if ( res.IsCompleted == true ) {
												m_control.EndInvoke( res );
											}
										}
										catch( ThreadInterruptedException ){}
									}

									// ２項目目へ
									strTemp = strStreamTemp.Remove( 0, 5 );
									// The same advance as above: the search starts just past the
									// current marker.
									nPos = strTemp.IndexOf("xic01");
	
									if( nPos < 0 ){
										// 見つからなかった
										bFind = false;
										strStreamTemp = String.Empty;
										break;
									}
									else
									{
										// 見つかった
										strStreamTemp = strTemp.Remove( 0, nPos );
									}

								}
								while( strStreamTemp.Length >= nLen );
							}
							#endregion
						}
						#endregion

					}
				}while( readlen > 0 );


				#endregion

			}
			catch( System.Exception ex )
			{
				// Any exception, such as a closed connection, ends the receive loop and the
				// thread, as does the server closing the connection.
				Console.WriteLine( ex.ToString() );
			}
		} 

	} 

} 
