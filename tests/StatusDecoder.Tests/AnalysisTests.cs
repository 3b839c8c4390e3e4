/*
 * Checks the status decoder directly. Hand-written XI-IV and XI-V records are decoded through
 * Entries and compared entry by entry, in order, with the expected English or Japanese text.
 * Further cases change single fields to test the battery reference choice and the camera digit.
 * Others corrupt records to confirm that the decoder returns null for bad input or unknown
 * satellites, and an empty result for PRISM.
 */
using System.Collections;
using StatusAnalysis;
using Xunit;

namespace StatusDecoder.Tests
{
	/// <summary>
	/// Records written by hand from the offsets the decoder reads; the expected texts are worked
	/// out from its formulas. A leading '!' marks an entry flagged abnormal.
	/// </summary>
	public class AnalysisTests
	{
		#region Records
		/// <summary>
		/// 59 characters long. The OBC time 0x0A1B2C sits just before the 'V' at offset 12, and the
		/// battery byte 0xCC follows at offset 13.
		/// </summary>
		public const string XI4 = "xic0100A1B2CVCC800FF1004000FFFF2060080FF00E080808080005435A";
		/// <summary>
		/// 62 characters, three more than XI4. The final digit at offset 61 is the camera state,
		/// which XI-V requires; '1' decodes as ON and is flagged abnormal.
		/// </summary>
		public const string XI5 = "xic01000FFFFVD8F002008000011020C0FF080FF00D0A06070900A4E1B8001";
		#endregion

		#region Helpers
		/// <summary>
		/// Returns null when Analyze refuses the record. Otherwise it returns each queued entry as
		/// "Key=Value" in dequeue order, prefixed by '!' when its Flag is false.
		/// </summary>
		public static string[] Entries( string sat_name, string lang, string status )
		{
			SatelliteStatusAnalysis analyz = new SatelliteStatusAnalysis( sat_name );
			analyz.lang = lang;
			Queue q = analyz.Analyze( status );
			if( q == null )
			{
				return null;
			}
			string[] entries = new string[q.Count];
			for( int i = 0; i < entries.Length; i++ )
			{
				MyDictionaryEntry de = (MyDictionaryEntry)q.Dequeue();
				entries[i] = ( de.Flag ? "" : "!" ) + de.Key + "=" + de.Value;
			}
			return entries;
		}
		#endregion

		[Fact]
		public void DecodesXI4InEnglish()
		{
			Assert.Equal( new string[] {
				"OBC Time=662316 (0x0a1b2c)", "Battery Voltage(BattV)=3.816[V]",
				"!Solar Array Voltage(SolarV)=2.394[V]", "!Charge Current(CHGI)=477.0[mA]",
				"Comm System Current(CDCI)=117.3[mA]",
				"Solar Array Current(+X)=125.7[mA]", "Solar Array Current(-X)=0.0[mA]",
				"Solar Array Current(+Y)=311.2[mA]", "!Solar Array Current(-Y)=468.4[mA]",
				"Solar Array Current(+Z)=0.0[mA]", "Solar Array Current(-Z)=135.0[mA]",
				"Temperature(+X)=12.8(deg)", "!Temperature(-X)=Disconnected",
				"!Temperature(+Y)=-77.2(deg)", "!Temperature(-Y)=80.3(deg)",
				"Temperature(+Z)=12.8(deg)", "Temperature(-Z)=12.8(deg)",
				"Temperature(Battery)=12.8(deg)", "Temperature(Transmitter)=12.8(deg)",
				"Telemetry Mode=Rough", "Overwrite Flag(ROM1)=Not Protected",
				"Overwrite Flag(ROM2)=Protected", "Overwrite Flag(ROM3)=Not Protected",
				"Overwrite Flag(ROM4)=Not Protected", "Overwrite Flag(ROM5)=Not Protected",
				"Overwrite Flag(ROM6)=Not Protected", "Overwrite Flag(ROM7)=Not Protected",
				"Uplink Counter=3", "Camera Counter=2", "!SEL Counter=2", "Antenna=Deployed",
				"!CW Duty=Less than default", "!Start Cause=WDT Reset", "Charge Status=Quick charge" },
				Entries( "XI-IV", "English", XI4 ) );
		}

		[Fact]
		public void DecodesXI4InJapanese()
		{
			Assert.Equal( new string[] {
				"OBC時刻=662316 (0x0a1b2c)", "電池電圧(BattV)=3.816[V]",
				"!太陽電池電圧(SolarV)=2.394[V]", "!充電電流(CHGI)=477.0[mA]",
				"通信系電流(CDCI)=117.3[mA]",
				"太陽電池電流(+X面)=125.7[mA]", "太陽電池電流(-X面)=0.0[mA]",
				"太陽電池電流(+Y面)=311.2[mA]", "!太陽電池電流(-Y面)=468.4[mA]",
				"太陽電池電流(+Z面)=0.0[mA]", "太陽電池電流(-Z面)=135.0[mA]",
				"温度(+X面)=12.8(deg)", "!温度(-X面)=切断", "!温度(+Y面)=-77.2(deg)",
				"!温度(-Y面)=80.3(deg)", "温度(+Z面)=12.8(deg)", "温度(-Z面)=12.8(deg)",
				"温度(電池)=12.8(deg)", "温度(無線機)=12.8(deg)",
				"テレメROMモード=粗履歴", "上書きフラグ(ROM1)=上書き許可", "上書きフラグ(ROM2)=上書き禁止",
				"上書きフラグ(ROM3)=上書き許可", "上書きフラグ(ROM4)=上書き許可", "上書きフラグ(ROM5)=上書き許可",
				"上書きフラグ(ROM6)=上書き許可", "上書きフラグ(ROM7)=上書き許可",
				"アップリンクカウンタ=3", "カメラカウンタ=2", "!SELカウンタ=2", "アンテナ展開=展開済み",
				"!CWデューティー比=デフォルト未満", "!起動要因=WDTリセット", "充電状況=急速充電" },
				Entries( "XI-IV", "Japanese", XI4 ) );
		}

		[Fact]
		public void DecodesXI5WithCameraDigit()
		{
			Assert.Equal( new string[] {
				"OBC Time=65535 (0x00ffff)", "Battery Voltage(BattV)=3.812[V]",
				"!Solar Array Voltage(SolarV)=16.964[V]", "Charge Current(CHGI)=56.5[mA]",
				"Comm System Current(CDCI)=55.3[mA]",
				"Solar Array Current(+X)=0.0[mA]", "Solar Array Current(-X)=0.0[mA]",
				"Solar Array Current(+Y)=40.5[mA]", "Solar Array Current(-Y)=79.1[mA]",
				"!Solar Array Current(+Z)=459.9[mA]", "!Solar Array Current(-Z)=625.5[mA]",
				"Temperature(+X)=9.9(deg)", "!Temperature(-X)=84.7(deg)",
				"!Temperature(+Y)=-65.8(deg)", "Temperature(-Y)=55.3(deg)",
				"Temperature(+Z)=29.2(deg)", "Temperature(-Z)=-9.5(deg)",
				"Temperature(Battery)=-0.6(deg)", "Temperature(Transmitter)=16.6(deg)",
				"Telemetry Mode=Detail", "Overwrite Flag(ROM1)=Not Protected",
				"Overwrite Flag(ROM2)=Protected", "Overwrite Flag(ROM3)=Not Protected",
				"Overwrite Flag(ROM4)=Not Protected", "Overwrite Flag(ROM5)=Protected",
				"Overwrite Flag(ROM6)=Not Protected", "Overwrite Flag(ROM7)=Protected",
				"Uplink Counter=1", "Camera Counter=7", "SEL Counter=0", "Antenna=Deployed",
				"CW Duty=Larger than default", "Start Cause=Normal", "!Charge Status=Stop",
				"!Camera=ON" },
				Entries( "XI-V", "English", XI5 ) );
			// Replacing only the last digit with '0' changes entry 34, the camera entry, and also
			// checks its Japanese label.
			Assert.Equal( "カメラ=OFF", Entries( "XI-V", "Japanese", XI5.Substring( 0, 61 ) + "0" )[34] );
		}

		/// <summary>
		/// The expected values agree with raw/255 times the reference. For example, 0xCC = 204 and
		/// 204/255 = 0.8, so 0.8 × 4.77 = 3.816 and 0.8 × 5.125 = 4.100. 0xF1 (241) is just above
		/// 240 and 0xF0 (240) is not. 0xDA and the record's own 0x5A differ only in the top bit, so
		/// each fallback variant breaks exactly one condition.
		/// </summary>
		[Fact]
		public void XI4UsesDownlinkedReferenceOnlyAboveSolar240WithChargeStopped()
		{
			// Raw 0xCC at offset 13: 1045.5/204 = 5.125 V downlinked, so BattV reads 4.100 V;
			// at the default 4.77 V it reads 3.816 V.
			Assert.Equal( "Battery Voltage(BattV)=4.100[V]", Entries( "XI-IV", "English", WithReference( "F1", "DA" ) )[1] );
			Assert.Equal( "Battery Voltage(BattV)=3.816[V]", Entries( "XI-IV", "English", WithReference( "F0", "DA" ) )[1] );
			Assert.Equal( "Battery Voltage(BattV)=3.816[V]", Entries( "XI-IV", "English", WithReference( "F1", "5A" ) )[1] );
		}

		/// <summary>
		/// Keeps XI4 but puts solar at offsets 15–16 and ext_a at offsets 57–58; 15 + 2 + 40 + 2
		/// keeps the length at 59.
		/// </summary>
		private static string WithReference( string solar, string ext_a )
		{
			return XI4.Substring( 0, 15 ) + solar + XI4.Substring( 17, 40 ) + ext_a;
		}

		[Fact]
		public void RefusesBadRecordsAndUnknownSatellites()
		{
			// Only the fifth character changes, from '1' to '2', and that alone makes the record
			// refused.
			Assert.Null( Entries( "XI-IV", "English", "xic02" + XI4.Substring( 5 ) ) );
			// The letter at offset 12 must be 'V'; a 'W' there is refused.
			Assert.Null( Entries( "XI-IV", "English", XI4.Substring( 0, 12 ) + "W" + XI4.Substring( 13 ) ) );
			Assert.Null( Entries( "XI-IV", "English", XI4.Substring( 0, 40 ) ) );
			// 58 characters pass the length check but the byte at offset 57 can't be read.
			Assert.Null( Entries( "XI-IV", "English", XI4.Substring( 0, 58 ) ) );
			// Without its camera digit the 61-character XI-V record is refused, although shorter
			// XI-IV records are accepted.
			Assert.Null( Entries( "XI-V", "English", XI5.Substring( 0, 61 ) ) );
			// An unknown satellite name yields null, not an empty result.
			Assert.Null( Entries( "XI-VI", "English", XI4 ) );
			// PRISM accepts the record but yields no entries. Assert.Empty also fails on null, so
			// this case is told apart from a refusal.
			Assert.Empty( Entries( "PRISM", "English", XI5 ) );
		}
	}
}
