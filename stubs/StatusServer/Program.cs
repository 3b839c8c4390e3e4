// Stand-in for the status feed server, which can't be had here. It listens on the loopback
// address at the port on its command line, accepts one client, prints what the client sends,
// and sends the client each line that it reads from standard input. When its input ends it
// keeps the connection open, and exits once the client closes it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StatusServer
{
	class Program
	{
		#region Member variable
		private static NetworkStream m_stream;
		#endregion

		#region 開始
		static void Main( string[] args )
		{
			TcpListener listener = new TcpListener( IPAddress.Loopback, int.Parse( args[0] ) );
			listener.Start();
			Console.Error.WriteLine( "Listening on 127.0.0.1:" + args[0] );

			TcpClient client = listener.AcceptTcpClient();
			listener.Stop();
			m_stream = client.GetStream();

			Thread thread = new Thread( new ThreadStart( Send ) );
			thread.IsBackground = true;
			thread.Start();

			// クライアントから受信したものを表示する。閉じられたら終わる
			try
			{
				byte[] buf = new byte[1024];
				int len;
				while( ( len = m_stream.Read( buf, 0, buf.Length ) ) > 0 )
				{
					Console.WriteLine( Encoding.ASCII.GetString( buf, 0, len ) );
				}
			}
			catch( IOException ex )
			{
				Console.Error.WriteLine( ex.Message );
			}
			client.Close();
			Console.Error.WriteLine( "Client closed" );
		}
		#endregion

		#region 送信
		// 標準入力の各行を、読んだ順にクライアントへ送る
		private static void Send()
		{
			try
			{
				string line;
				while( ( line = Console.In.ReadLine() ) != null )
				{
					byte[] data = Encoding.ASCII.GetBytes( line + "\n" );
					m_stream.Write( data, 0, data.Length );
				}
			}
			catch( IOException ex )
			{
				Console.Error.WriteLine( ex.Message );
			}
		}
		#endregion
	}
}
