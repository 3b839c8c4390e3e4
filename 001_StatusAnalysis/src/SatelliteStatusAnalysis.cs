/*
 * Decodes a hex-encoded downlink status string from a selected satellite into a queue of labelled
 * readings. Each reading carries its display text and a boolean that goes false when the value is
 * outside a checked range or an abnormal bit is set. SetSatellite, called directly or through the
 * one-argument constructor, fixes the satellite name and the A/D reference voltages, and it must
 * run before Analyze. Analyze picks a path from the lower-cased name, and that path validates the
 * string's length and header, then chooses a Japanese or English formatter from lang. Both
 * formatters of a satellite read the same character offsets and enqueue entries in the same order.
 * Validation and parse failures come back as a null result, with any exception written to the
 * console.
 */
using System;

namespace StatusAnalysis
{
	/// <summary>
	/// Keeps per-instance state: the name, two reference voltages and the language. One instance
	/// therefore decodes one satellite's strings at a time, and nothing here takes a lock.
	/// </summary>
	public class SatelliteStatusAnalysis
	{
		/// <summary>
		/// Assigned only by SetSatellite. It stays null after the parameterless constructor, and
		/// Analyze lower-cases it with no null check.
		/// </summary>
		private string m_SatelliteName;

		/// <summary>
		/// Fixed fallback reference set by SetSatellite. GetValidXI4Adref returns it when the
		/// downlink gives no usable reference, and the XI-IV temperature formula uses it instead of
		/// the per-status ad_ref.
		/// </summary>
		private double m_default_adref;

		/// <summary>
		/// Reference that Analyze passes to the analyzers. It starts equal to m_default_adref and
		/// can be overridden through adref. The XI-IV path replaces it with GetValidXI4Adref, so an
		/// override changes only XI-V output.
		/// </summary>
		private double m_adref;

		/// <summary>
		/// Selects the formatter. "japanese" in any letter case gives Japanese labels, and every
		/// other string gives English. A null value makes the analyzers' ToLower call throw inside
		/// their try, so Analyze returns null.
		/// </summary>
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

		/// <summary>
		/// Read-only. It returns the name exactly as passed to SetSatellite, in the caller's letter
		/// case, even though all matching lower-cases it.
		/// </summary>
		public string name
		{
			get
			{
				return m_SatelliteName;
			}
		}

		/// <summary>
		/// Stores the name, then resets both reference voltages, discarding any value set earlier
		/// through adref. Matching ignores case: "XI-IV" and "xi-iv" both give 4.77, and "xi-v"
		/// gives 4.50. Every other name, including "prism" and names Analyze has no case for, gives
		/// 5.0. A null name throws NullReferenceException after the field has already been
		/// assigned.
		/// </summary>
		public void SetSatellite(string name)
		{
			m_SatelliteName = name;

		    switch (m_SatelliteName.ToLower())
		    {
		        case "xi-iv":
		            m_adref = 4.77; m_default_adref = 4.77;
		            break;
		        case "xi-v":
		            m_adref = 4.50; m_default_adref = 4.50;
		            break;
		        default:
		            m_adref = m_default_adref = 5.0;
		            break;
		    }
		}

		/// <summary>
		/// Defaults to Japanese output, so a caller that wants English labels must set lang before
		/// calling Analyze.
		/// </summary>
		private string m_lang = "Japanese";

		/// <summary>
		/// Same effect as the parameterless constructor followed by SetSatellite(name), including
		/// the exception on a null name.
		/// </summary>
		public SatelliteStatusAnalysis(string name)
		{
			SetSatellite(name);
		}

		/// <summary>
		/// Leaves the name null and both reference voltages at 0.0. SetSatellite must be called
		/// before Analyze, which otherwise throws on the null name outside any try block.
		/// </summary>
		public SatelliteStatusAnalysis()
		{

		}

		/// <summary>
		/// The value set here lasts until the next SetSatellite call, which resets it. Example:
		/// setting 4.60 on an XI-V instance scales battery voltage, solar voltage, CHGI and CDCI by
		/// 4.60/4.50. The XI-V face currents and temperatures do not use it.
		/// </summary>
		public double adref
		{
			get
			{
				return m_adref;
			}
			set
			{
				m_adref = value;
			}
		}


		// ステータスの解析
		// statusには文字列系ステータス情報を入れる．
		// statusにはStatusClassに入っている形式のデータを入れてあげる．
		public System.Collections.Queue Analyze(string status)
		{
			// 設定した衛星に合わせて，Serializeを参照させる．
			switch (m_SatelliteName.ToLower())
			{
				// Only these three names reach a decoder, compared after lower-casing. Any other
				// name falls through to the null return. The reference passed is read through
				// adref at call time, so a value set after SetSatellite is used.
				case "xi-iv":
				    return AnalyzeXI4(status, adref);
				case "xi-v":
				    return AnalyzeXI5(status, adref);
				case "prism":
				    return AnalyzePRISM(status, adref);
			}
			
			// 衛星にあってたステータスがなかった
			return null;

		}

        /// <summary>
        /// Checks XI-4 Status
        /// </summary>
        /// <param name="status">Status string</param>
        /// <returns>True if the status is a valid XI-4 status</returns>
		private bool IsValidXI4Status(string status)
		{
			// ステータスのサイズがおかしかったら，
			// 受け付けない．
			// ステータスのヘッダがおかしかったら，
			// 受け付けない．

			// SB以外のパケットは受け付けない．
			if (status == null || (status.Length < 58) || (!status.Substring(0, 5).Equals("xic01")) || (status[12] != 'V'))
            {
			    // The || chain short-circuits, so Substring and the index-12 read never run on a
			    // null or too-short string. The header comparison with Equals is case-sensitive,
			    // and the marker must be an uppercase 'V'.
			    return false;
			}
			return true;
		}

        /// <summary>
        /// Get validated ADREF for XI-IV
        /// gets new ADREF from downlink
        /// </summary>
        /// <param name="status">Full XI-IV Status</param>
        /// <returns>Calculated ADREF (or default)</returns>
		private double GetValidXI4Adref(string status)
		{
			// Starts from the fixed fallback. A parse failure and an unmet condition therefore
			// both return the same value.
			double ad_ref = m_default_adref;
			try
			{
				// Index 15 is the same byte that the formatters decode as solar array voltage.
				// Here it serves only as the gate value compared with 240.
				uint base_ref = uint.Parse(status.Substring(15, 2), System.Globalization.NumberStyles.HexNumber);
				// Index 57 is the byte the formatters read as tlm_mode[2]. Its 0x80 bit is the one
				// they show as charging stopped, with a false flag.
				uint status_ExtASw = byte.Parse(status.Substring(57, 2), System.Globalization.NumberStyles.HexNumber);  // ExtAスイッチのステータスを取る．
				// The reference is recomputed only when both conditions hold. Example: base_ref
				// 0xF5 (245) with 0x80 set at index 57 qualifies. 0xF0 (240) does not, because the
				// test is strictly greater than.
				if ((base_ref > 240) && ((status_ExtASw & (0x80)) > 0))
				{
					uint adc5v_data = uint.Parse(status.Substring(13, 2), System.Globalization.NumberStyles.HexNumber);
					// Index 13 is the battery-voltage byte. Example: raw 0xDB (219) gives
					// 1045.5/219 ≈ 4.774. After this, the formatters' battery voltage is
					// raw/255*1045.5/raw = 4.1 V for any non-zero raw value. A raw 0 is a double
					// division, so it yields positive infinity rather than an exception and no
					// fallback applies.
					ad_ref = 1045.5 / (adc5v_data);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				// Non-hex characters or a Substring past the end land here. The method then
				// returns the fallback, never a partly computed value.
				ad_ref = m_default_adref;
			}
			return ad_ref;
		}

		/// <summary>
		/// Returns null for a string that fails IsValidXI4Status. Otherwise the ad_ref argument is
		/// overwritten by GetValidXI4Adref before formatting, so the value Analyze passes has no
		/// effect on XI-IV output.
		/// </summary>
		private System.Collections.Queue AnalyzeXI4(string status, double ad_ref)
		{
    			
			// ステータス文字列が正しいステータスであるかどうかを判断する．
			// 結果がfalseならば，nullを返却する．
			if (IsValidXI4Status(status) == false) { return null; }

			try
			{
				// 074サテのステータスなら，ADREFを探す．
				// ADREFを探すために，base_refを探す．
				
				ad_ref = GetValidXI4Adref(status);
				
				// 探したc_ref0をもとに，ステータスを解析する．
				switch (m_lang.ToLower())
				{
				    // The language switch is inside the try, so a null lang throws and is turned
				    // into a null result. Any string other than "japanese" ends in the English
				    // formatter.
				    case "japanese":
				        return AnalyzeXI4_jpn(status, ad_ref);
				    case "english":
				        return AnalyzeXI4_eng(status, ad_ref);
				    default:
				        return AnalyzeXI4_eng(status, ad_ref);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				return null;
			}

		}

		/// <summary>
		/// Builds the Japanese-labelled queue from fixed character offsets, one entry per reading:
		/// a label, the display text, and the range or status flag. Any exception discards the
		/// partly filled queue and returns null, so callers never receive a truncated result.
		/// AnalyzeXI4_eng reads the same offsets with the same limits and order, so a change to one
		/// needs the same change in the other.
		/// </summary>
		private System.Collections.Queue AnalyzeXI4_jpn(string status, double ad_ref)
		{

			System.Collections.Queue d_queue = new System.Collections.Queue();
			MyDictionaryEntry d;
			bool flag = true;
			string stat;

			try
			{
				// Six hex digits at indices 6 to 11 form a 24-bit counter, shown in decimal and
				// then as six lowercase hex digits. Example: "00a1b2" gives "41394 (0x00a1b2)".
				uint obc_time = uint.Parse(status.Substring(6, 6), System.Globalization.NumberStyles.HexNumber);
				// The flag is reset to true before every entry so that one out-of-range reading
				// does not carry into the next.
				flag = true;
				stat = obc_time.ToString() + " (0x" + obc_time.ToString("X6").ToLower() + ")";
				d = new MyDictionaryEntry("OBC時刻", stat, flag);
				d_queue.Enqueue(d);

				// Battery Voltage
				uint batv_data = uint.Parse(status.Substring(13, 2), System.Globalization.NumberStyles.HexNumber);
				// The raw byte is scaled to 0..ad_ref volts. Example: 0xD7 (215) at 4.77 gives
				// 4.022 V, which is inside 3.8..4.2, so the flag stays true.
				double batv = batv_data / 255.0 * (ad_ref);
				flag = true;
				if ((batv < 3.8) || (batv > 4.2))
				{
					flag = false;
				}
				stat = (batv).ToString("F3") + "[V]";
				d = new MyDictionaryEntry("電池電圧(BattV)", stat, flag);
				d_queue.Enqueue(d);
				
				// Solar Array Voltage
				uint solv_data = uint.Parse(status.Substring(15, 2), System.Globalization.NumberStyles.HexNumber);
				double solv = solv_data / 255.0 * (ad_ref);
				flag = true;
				// The lower bound follows the battery reading just computed, so this check depends
				// on batv. Example: batv 4.022 puts the floor at 3.622 V, and the ceiling is a
				// fixed 5.0 V.
				if ((solv < batv - 0.4) || (solv > 5.0))
				{
					flag = false;
				}
				stat = (solv).ToString("F3") + "[V]";
				d = new MyDictionaryEntry("太陽電池電圧(SolarV)", stat, flag);
				d_queue.Enqueue(d);

				// CHGI
				uint chgi_data = uint.Parse(status.Substring(18, 2), System.Globalization.NumberStyles.HexNumber);
				// Example: raw 0x40 (64) at 4.77 gives 64/255*4.77*100 ≈ 119.7 mA, under the 450
				// mA limit.
				double chgi = chgi_data / 255.0 * ad_ref * 100.0;
				flag = true;
				if (chgi > 450.0)
				{
					flag = false;
				}
				stat = (chgi).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("充電電流(CHGI)", stat, flag);
				d_queue.Enqueue(d);

				// CDCI
				uint cdci_data = uint.Parse(status.Substring(20, 2), System.Globalization.NumberStyles.HexNumber);
				// Uses the same scaling with factor 392 and a lower 200 mA limit. Example: raw
				// 0x20 (32) at 4.77 gives about 234.6 mA, so the flag goes false.
				double cdci = cdci_data / 255.0 * ad_ref * 392.0;
				flag = true;
				if (cdci > 200.0)
				{
					flag = false;
				}
				stat = (cdci).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("通信系電流(CDCI)", stat, flag);
				d_queue.Enqueue(d);

				// Six consecutive bytes at indices 23 to 34 feed the face currents; index 22 is
				// skipped.
				double[] solari = new double[6];
				double[] ichg = new double[6];
				for (int ii = 0; ii < 6; ii++)
				{
					// Raw byte to volts (x/255*ad_ref), then /100*1000. Example: raw 0x40 with
					// ad_ref 4.77 gives 64/255*4.77/100*1000 ≈ 11.97, so +X reads 10.49881*11.97 ≈
					// 125.7 mA.
					ichg[ii] = uint.Parse(status.Substring(23 + ii * 2, 2), System.Globalization.NumberStyles.HexNumber) / 255.0 * (ad_ref) / 100.0 * 1000.0;
				}
				solari[0] = 10.49881 * ichg[0];
				// Faces -X through +Z are combined through a symmetric coefficient matrix, so each
				// of these four results depends on all four raw channels. +X and -Z use only their
				// own channel.
				solari[1] = 8.251522329 * ichg[1] - 0.482939447 * ichg[2] - 0.024941879 * ichg[3] - 0.636795098 * ichg[4];
				solari[2] = -0.482939447 * ichg[1] + 6.672955921 * ichg[2] - 0.017974511 * ichg[3] - 1.050451843 * ichg[4];
				solari[3] = -0.024941879 * ichg[1] - 0.017974511 * ichg[2] + 9.84064608 * ichg[3] - 0.023700861 * ichg[4];
				solari[4] = -0.636795098 * ichg[1] - 1.050451843 * ichg[2] - 0.023700861 * ichg[3] + 8.464182598 * ichg[4];
				solari[5] = 7.515946019 * ichg[5];

				// The negative off-diagonal terms can push a face below zero. Such results are
				// clamped to 0.0 before formatting and before the 450 mA check, which therefore
				// has only an upper limit.
				for(int ii = 0; ii < 6; ii++)
				{
					if (solari[ii] < 0.0)
					{
						solari[ii] = 0.0;
					}
				}

				// SOLI_pX
				flag = true;
				if (solari[0] > 450.0)
				{
					flag = false;
				}
				stat = (solari[0]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(+X面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nX
				flag = true;
				if (solari[1] > 450.0)
				{
					flag = false;
				}
				stat = (solari[1]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(-X面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_pY
				flag = true;
				if (solari[2] > 450.0)
				{
					flag = false;
				}
				stat = (solari[2]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(+Y面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nY
				flag = true;
				if (solari[3] > 450.0)
				{
					flag = false;
				}
				stat = (solari[3]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(-Y面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_pZ
				flag = true;
				if (solari[4] > 450.0)
				{
					flag = false;
				}
				stat = (solari[4]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(+Z面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nZ
				flag = true;
				if (solari[5] > 450.0)
				{
					flag = false;
				}
				stat = (solari[5]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(-Z面)", stat, flag);
				d_queue.Enqueue(d);

				// Reads eight bytes at indices 36 to 51, with index 35 skipped. They go in the
				// order the eight temperature entries below are labelled.
				double[] temp_data = new double[8];
				string[] d_temp_data = new string[8];
				for (int ii = 0; ii < 8; ii++)
				{

					uint ADC1_data = uint.Parse(status.Substring(36 + 2 * ii, 2), System.Globalization.NumberStyles.HexNumber);

					double ADC1_real = ADC1_data / 255.0 * ad_ref;
					// The three steps reduce to raw/255*ad_ref + 1.2*(ad_ref - m_default_adref).
					// The value is the plain scaled voltage when the two references match, and
					// shifts by 1.2 times their difference otherwise.
					ADC1_real = ADC1_real / 3.0 + ad_ref * 0.4;
					ADC1_real = (3.0) * (ADC1_real - m_default_adref * 0.4);

					// Worked example with ad_ref equal to m_default_adref: ADC1_data 128 gives
					// 128/255*5.0 ≈ 2.510, so (2.510/5.0*255 + 298.43)/149.66*105.25 - 287.12 ≈
					// 12.8 degrees. This formula uses the fixed m_default_adref, not the
					// downlinked ad_ref.
					temp_data[ii] = ((ADC1_real / m_default_adref * 255.0 + 298.43) / 149.66) * 105.25 - 287.12;

					// For raw 255 only the text changes. temp_data still holds the computed
					// number, and the range test below runs on it.
					if (ADC1_data == 255)
					{
						d_temp_data[ii] = "切断";
					}
					else
					{
						d_temp_data[ii] = temp_data[ii].ToString("F1") + "(deg)";
					}

				}
				flag = true;
				// The flag goes false outside -20..70 degrees, or when the text equals the
				// disconnected literal assigned in the loop. The two literals must stay identical
				// for that case to be flagged.
				if ((temp_data[0] > 70.0) || (temp_data[0] < -20.0) || (d_temp_data[0] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(+X面)", d_temp_data[0], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[1] > 70.0) || (temp_data[1] < -20.0) || (d_temp_data[1] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(-X面)", d_temp_data[1], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[2] > 70.0) || (temp_data[2] < -20.0) || (d_temp_data[2] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(+Y面)", d_temp_data[2], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[3] > 70.0) || (temp_data[3] < -20.0) || (d_temp_data[3] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(-Y面)", d_temp_data[3], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[4] > 70.0) || (temp_data[4] < -20.0) || (d_temp_data[4] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(+Z面)", d_temp_data[4], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[5] > 70.0) || (temp_data[5] < -20.0) || (d_temp_data[5] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(-Z面)", d_temp_data[5], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[6] > 70.0) || (temp_data[6] < -20.0) || (d_temp_data[6] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(電池)", d_temp_data[6], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[7] > 70.0) || (temp_data[7] < -20.0) || (d_temp_data[7] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(無線機)", d_temp_data[7], flag);
				d_queue.Enqueue(d);
				uint[] tlm_mode = new uint[3];

				// Byte at indices 53 and 54, with 52 skipped. Bit 0 chooses the ROM mode text, and
				// bits 1 to 7 map to ROM1 to ROM7 overwrite protection. These entries are
				// informational, and each one carries a true flag.
				tlm_mode[0] = uint.Parse(status.Substring(53, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				d = new MyDictionaryEntry("テレメROMモード", ((tlm_mode[0] & 0x01) > 0) ? "粗履歴" : "詳細履歴", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM1)", ((tlm_mode[0] & 0x02) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM2)", ((tlm_mode[0] & 0x04) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM3)", ((tlm_mode[0] & 0x08) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM4)", ((tlm_mode[0] & 0x10) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM5)", ((tlm_mode[0] & 0x20) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM6)", ((tlm_mode[0] & 0x40) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM7)", ((tlm_mode[0] & 0x80) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);

				// The low five bits are the uplink counter (0 to 31) and the top three bits the
				// camera counter (0 to 7), both with true flags. Example: 0x6B gives uplink 11 and
				// camera 3.
				tlm_mode[1] = uint.Parse(status.Substring(55, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				d = new MyDictionaryEntry("アップリンクカウンタ", ((tlm_mode[1] & 0x1F)).ToString("D"), flag);
				d_queue.Enqueue(d);
				flag = true;
				d = new MyDictionaryEntry("カメラカウンタ", ((tlm_mode[1] & 0xE0) >> 5).ToString("D"), flag);
				d_queue.Enqueue(d);

				// byte.Parse keeps the value within 0..255, so every mask below sees a single
				// byte. Example: 0x28 decodes as SEL count 0, antenna deployed, CW duty code 2,
				// normal start and quick charging, with every flag true.
				tlm_mode[2] = byte.Parse(status.Substring(57, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				// Any non-zero SEL count in bits 0 to 2 is flagged.
				if ((tlm_mode[2] & 0x07) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("SELカウンタ", ((tlm_mode[2] & 0x07)).ToString("D"), flag);
				d_queue.Enqueue(d);
				flag = true;
				// The antenna is flagged when its bit is clear, the reverse of the other status
				// bits in this byte.
				if ((tlm_mode[2] & 0x08) == 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("アンテナ展開", ((tlm_mode[2] & 0x08) > 0) ? "展開済み" : "未展開", flag);
				d_queue.Enqueue(d);
				// This is a two-bit field, so the switch covers every value and exactly one CW
				// entry is enqueued. Codes 0 and 1 carry a false flag, and codes 2 and 3 a true
				// one.
				uint CW_DUTY = (tlm_mode[2] & 0x30) >> 4;
				switch (CW_DUTY)
				{
					case (0x00):
						d = new MyDictionaryEntry("CWデューティー比", "停止", false);
						d_queue.Enqueue(d);
						break;
					case (0x01):
						d = new MyDictionaryEntry("CWデューティー比", "デフォルト未満", false);
						d_queue.Enqueue(d);
						break;
					case (0x02):
						d = new MyDictionaryEntry("CWデューティー比", "デフォルト", true);
						d_queue.Enqueue(d);
						break;
					case (0x03):
						d = new MyDictionaryEntry("CWデューティー比", "デフォルト以上", true);
						d_queue.Enqueue(d);
						break;

				}

				flag = true;
				// Bit 6 set is shown as a watchdog reset and flagged.
				if ((tlm_mode[2] & 0x40) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("起動要因", ((tlm_mode[2] & 0x40) > 0) ? "WDTリセット" : "通常起動", flag);
				d_queue.Enqueue(d);
				flag = true;
				// Bit 7 set is shown as charging stopped and flagged. GetValidXI4Adref tests the
				// same bit when deciding whether to recompute the reference.
				if ((tlm_mode[2] & 0x80) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("充電状況", ((tlm_mode[2] & 0x80) > 0) ? "充電停止" : "急速充電", flag);
				d_queue.Enqueue(d);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				// Returning null instead of d_queue drops every entry already enqueued.
				return null;
			}

			return d_queue;

		}

		/// <summary>
		/// English counterpart of AnalyzeXI4_jpn. It reads the same offsets with the same scaling,
		/// limits and entry order; only the labels and value texts differ, including "Disconnected"
		/// for a raw temperature byte of 255.
		/// </summary>
		private System.Collections.Queue AnalyzeXI4_eng(string status, double ad_ref)
		{

			System.Collections.Queue d_queue = new System.Collections.Queue();
			MyDictionaryEntry d;
			bool flag = true;
			string stat;

			try
			{
				uint obc_time = uint.Parse(status.Substring(6, 6), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				stat = obc_time.ToString() + " (0x" + obc_time.ToString("X6").ToLower() + ")";
				// Example: "000100" at indices 6 to 11 gives "256 (0x000100)". ToString("X6") pads
				// to six digits, and ToLower matches the input's usual lowercase form.
				d = new MyDictionaryEntry("OBC Time", stat, flag);
				d_queue.Enqueue(d);

				// Battery Voltage
				uint batv_data = uint.Parse(status.Substring(13, 2), System.Globalization.NumberStyles.HexNumber);
				double batv = batv_data / 255.0 * (ad_ref);
				flag = true;
				if ((batv < 3.8) || (batv > 4.2))
				{
					flag = false;
				}
				stat = (batv).ToString("F3") + "[V]";
				d = new MyDictionaryEntry("Battery Voltage(BattV)", stat, flag);
				d_queue.Enqueue(d);
				
				// Solar Array Voltage
				uint solv_data = uint.Parse(status.Substring(15, 2), System.Globalization.NumberStyles.HexNumber);
				double solv = solv_data / 255.0 * (ad_ref);
				flag = true;
				if ((solv < batv - 0.4) || (solv > 5.0))
				{
					flag = false;
				}
				stat = (solv).ToString("F3") + "[V]";
				d = new MyDictionaryEntry("Solar Array Voltage(SolarV)", stat, flag);
				d_queue.Enqueue(d);

				// CHGI
				uint chgi_data = uint.Parse(status.Substring(18, 2), System.Globalization.NumberStyles.HexNumber);
				double chgi = chgi_data / 255.0 * ad_ref * 100.0;
				flag = true;
				if (chgi > 450.0)
				{
					flag = false;
				}
				stat = (chgi).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Charge Current(CHGI)", stat, flag);
				d_queue.Enqueue(d);

				// CDCI
				uint cdci_data = uint.Parse(status.Substring(20, 2), System.Globalization.NumberStyles.HexNumber);
				double cdci = cdci_data / 255.0 * ad_ref * 392.0;
				flag = true;
				if (cdci > 200.0)
				{
					flag = false;
				}
				stat = (cdci).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Comm System Current(CDCI)", stat, flag);
				d_queue.Enqueue(d);

				double[] solari = new double[6];
				double[] ichg = new double[6];
				for (int ii = 0; ii < 6; ii++)
				{
					// All six bytes at 0x00 give zero on every face, because each face is a linear
					// combination of the channels with no constant term.
					ichg[ii] = uint.Parse(status.Substring(23 + ii * 2, 2), System.Globalization.NumberStyles.HexNumber) / 255.0 * (ad_ref) / 100.0 * 1000.0;
				}
				solari[0] = 10.49881 * ichg[0];
				solari[1] = 8.251522329 * ichg[1] - 0.482939447 * ichg[2] - 0.024941879 * ichg[3] - 0.636795098 * ichg[4];
				solari[2] = -0.482939447 * ichg[1] + 6.672955921 * ichg[2] - 0.017974511 * ichg[3] - 1.050451843 * ichg[4];
				solari[3] = -0.024941879 * ichg[1] - 0.017974511 * ichg[2] + 9.84064608 * ichg[3] - 0.023700861 * ichg[4];
				solari[4] = -0.636795098 * ichg[1] - 1.050451843 * ichg[2] - 0.023700861 * ichg[3] + 8.464182598 * ichg[4];
				solari[5] = 7.515946019 * ichg[5];

				for(int ii = 0; ii < 6; ii++)
				{
					if (solari[ii] < 0.0)
					{
						solari[ii] = 0.0;
					}
				}

				// SOLI_pX
				flag = true;
				if (solari[0] > 450.0)
				{
					flag = false;
				}
				stat = (solari[0]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Solar Array Current(+X)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nX
				flag = true;
				if (solari[1] > 450.0)
				{
					flag = false;
				}
				stat = (solari[1]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Solar Array Current(-X)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_pY
				flag = true;
				if (solari[2] > 450.0)
				{
					flag = false;
				}
				stat = (solari[2]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Solar Array Current(+Y)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nY
				flag = true;
				if (solari[3] > 450.0)
				{
					flag = false;
				}
				stat = (solari[3]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Solar Array Current(-Y)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_pZ
				flag = true;
				if (solari[4] > 450.0)
				{
					flag = false;
				}
				stat = (solari[4]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Solar Array Current(+Z)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nZ
				flag = true;
				if (solari[5] > 450.0)
				{
					flag = false;
				}
				stat = (solari[5]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("Solar Array Current(-Z)", stat, flag);
				d_queue.Enqueue(d);

				// Temperature bytes come from the same indices 36 to 51, in the label order used
				// below.
				double[] temp_data = new double[8];
				string[] d_temp_data = new string[8];
				for (int ii = 0; ii < 8; ii++)
				{

					uint ADC1_data = uint.Parse(status.Substring(36 + 2 * ii, 2), System.Globalization.NumberStyles.HexNumber);

					double ADC1_real = ADC1_data / 255.0 * ad_ref;
					ADC1_real = ADC1_real / 3.0 + ad_ref * 0.4;
					ADC1_real = (3.0) * (ADC1_real - m_default_adref * 0.4);

					// When ad_ref equals m_default_adref the reference cancels, and the value
					// depends on the raw byte alone. Raw 0x60 (96) gives
					// (96+298.43)/149.66*105.25-287.12 ≈ -9.7 degrees. Raw 0x50 (80) gives about
					// -21.0, which is flagged as below -20.
					temp_data[ii] = ((ADC1_real / m_default_adref * 255.0 + 298.43) / 149.66) * 105.25 - 287.12;

					if (ADC1_data == 255)
					{
						d_temp_data[ii] = "Disconnected";
					}
					else
					{
						d_temp_data[ii] = temp_data[ii].ToString("F1") + "(deg)";
					}

				}
				flag = true;
				// The literal here must match the one assigned in the loop for a disconnected
				// sensor to be flagged.
				if ((temp_data[0] > 70.0) || (temp_data[0] < -20.0) || (d_temp_data[0] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(+X)", d_temp_data[0], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[1] > 70.0) || (temp_data[1] < -20.0) || (d_temp_data[1] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(-X)", d_temp_data[1], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[2] > 70.0) || (temp_data[2] < -20.0) || (d_temp_data[2] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(+Y)", d_temp_data[2], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[3] > 70.0) || (temp_data[3] < -20.0) || (d_temp_data[3] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(-Y)", d_temp_data[3], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[4] > 70.0) || (temp_data[4] < -20.0) || (d_temp_data[4] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(+Z)", d_temp_data[4], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[5] > 70.0) || (temp_data[5] < -20.0) || (d_temp_data[5] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(-Z)", d_temp_data[5], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[6] > 70.0) || (temp_data[6] < -20.0) || (d_temp_data[6] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(Battery)", d_temp_data[6], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[7] > 70.0) || (temp_data[7] < -20.0) || (d_temp_data[7] == "Disconnected"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Temperature(Transmitter)", d_temp_data[7], flag);
				d_queue.Enqueue(d);
				uint[] tlm_mode = new uint[3];

				// Same bit layout as the Japanese version: bit 0 is the ROM mode and bits 1 to 7
				// are the ROM1 to ROM7 protection flags, all with true flags.
				tlm_mode[0] = uint.Parse(status.Substring(53, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				d = new MyDictionaryEntry("Telemetry Mode", ((tlm_mode[0] & 0x01) > 0) ? "Rough" : "Detail", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("Overwrite Flag(ROM1)", ((tlm_mode[0] & 0x02) > 0) ? "Protected" : "Not Protected", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("Overwrite Flag(ROM2)", ((tlm_mode[0] & 0x04) > 0) ? "Protected" : "Not Protected", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("Overwrite Flag(ROM3)", ((tlm_mode[0] & 0x08) > 0) ? "Protected" : "Not Protected", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("Overwrite Flag(ROM4)", ((tlm_mode[0] & 0x10) > 0) ? "Protected" : "Not Protected", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("Overwrite Flag(ROM5)", ((tlm_mode[0] & 0x20) > 0) ? "Protected" : "Not Protected", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("Overwrite Flag(ROM6)", ((tlm_mode[0] & 0x40) > 0) ? "Protected" : "Not Protected", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("Overwrite Flag(ROM7)", ((tlm_mode[0] & 0x80) > 0) ? "Protected" : "Not Protected", flag);
				d_queue.Enqueue(d);

				// Uplink counter from the low five bits and camera counter from the top three.
				// Example: 0x21 gives uplink 1 and camera 1.
				tlm_mode[1] = uint.Parse(status.Substring(55, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				d = new MyDictionaryEntry("Uplink Counter", ((tlm_mode[1] & 0x1F)).ToString("D"), flag);
				d_queue.Enqueue(d);
				flag = true;
				d = new MyDictionaryEntry("Camera Counter", ((tlm_mode[1] & 0xE0) >> 5).ToString("D"), flag);
				d_queue.Enqueue(d);

				// Same byte that GetValidXI4Adref reads at index 57, here decoded in full.
				tlm_mode[2] = byte.Parse(status.Substring(57, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				if ((tlm_mode[2] & 0x07) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("SEL Counter", ((tlm_mode[2] & 0x07)).ToString("D"), flag);
				d_queue.Enqueue(d);
				flag = true;
				if ((tlm_mode[2] & 0x08) == 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Antenna", ((tlm_mode[2] & 0x08) > 0) ? "Deployed" : "Not deployed", flag);
				d_queue.Enqueue(d);
				// The shifted two-bit code selects one of four texts, and codes 0 and 1 carry a
				// false flag.
				uint CW_DUTY = (tlm_mode[2] & 0x30) >> 4;
				switch (CW_DUTY)
				{
					case (0x00):
						d = new MyDictionaryEntry("CW Duty", "Stop", false);
						d_queue.Enqueue(d);
						break;
					case (0x01):
						d = new MyDictionaryEntry("CW Duty", "Less than default", false);
						d_queue.Enqueue(d);
						break;
					case (0x02):
						d = new MyDictionaryEntry("CW Duty", "Default", true);
						d_queue.Enqueue(d);
						break;
					case (0x03):
						d = new MyDictionaryEntry("CW Duty", "Larger than default", true);
						d_queue.Enqueue(d);
						break;

				}

				flag = true;
				if ((tlm_mode[2] & 0x40) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("Start Cause", ((tlm_mode[2] & 0x40) > 0) ? "WDT Reset" : "Normal", flag);
				d_queue.Enqueue(d);
				flag = true;
				if ((tlm_mode[2] & 0x80) > 0)
				{
					flag = false;
				}
				// "Stop" with a false flag corresponds to bit 7 set, the same condition that lets
				// GetValidXI4Adref recompute the reference.
				d = new MyDictionaryEntry("Charge Status", ((tlm_mode[2] & 0x80) > 0) ? "Stop" : "Quick charge", flag);
				d_queue.Enqueue(d);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				// Any exception in the decoding above ends here, and the partly built queue is
				// discarded.
				return null;
			}

			return d_queue;

		}
        // You can't check validity for 5 because checksum is broken
        // 5 is the same
        private bool IsValidXI5Status(string status)
		{
			// ステータスのサイズがおかしかったら，
			// 受け付けない．
			// ステータスのヘッダがおかしかったら，
			// 受け付けない．

			// SB以外のパケットは受け付けない．
			if (status == null || (status.Length < 62) || (!status.Substring(0, 5).Equals("xic01")) || (status[12] != 'V'))
            {
				// Uses the same header and marker tests as XI-IV but requires 62 characters. The
				// XI-V formatters also read the camera power digit at index 61, which needs a
				// length of at least 62.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Unlike AnalyzeXI4, this passes ad_ref through unchanged. The m_adref value, 4.50 after
		/// SetSatellite or whatever adref was set to, scales the voltage, CHGI and CDCI readings.
		/// </summary>
		private System.Collections.Queue AnalyzeXI5(string status, double ad_ref)
		{
    			
			// ステータス文字列が正しいステータスであるかどうかを判断する．
			// 結果がfalseならば，nullを返却する．
			if (IsValidXI5Status(status) == false) { return null; }

			try
			{
				// ECAROベースのステータスだし，ADREF計算はしない．
				
				// 探したc_ref0をもとに，ステータスを解析する．
				switch (m_lang.ToLower())
				{
					// The same language rule applies: "japanese" in any case gives Japanese, and
					// anything else gives English. A null lang throws inside the try and yields
					// null.
					case "japanese":
						return AnalyzeXI5_jpn(status, ad_ref);
					case "english":
						return AnalyzeXI5_eng(status, ad_ref);
					default:
						return AnalyzeXI5_eng(status, ad_ref);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				return null;
			}

		}

		/// <summary>
		/// Shares the XI-IV offsets and limits for OBC time, battery voltage, CHGI, CDCI and the
		/// three telemetry bytes. It has its own scaling for solar voltage, face currents and
		/// temperatures, and adds a camera power entry at the end. As in XI-IV, an exception
		/// returns null instead of a partial queue.
		/// </summary>
		private System.Collections.Queue AnalyzeXI5_jpn(string status, double ad_ref)
		{

			System.Collections.Queue d_queue = new System.Collections.Queue();

			MyDictionaryEntry d;
			bool flag = true;
			string stat;

			try
			{
				uint obc_time = uint.Parse(status.Substring(6, 6), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				stat = obc_time.ToString() + " (0x" + obc_time.ToString("X6").ToLower() + ")";
				d = new MyDictionaryEntry("OBC時刻", stat, flag);
				d_queue.Enqueue(d);

				// Battery Voltage
				uint batv_data = uint.Parse(status.Substring(13, 2), System.Globalization.NumberStyles.HexNumber);
				double batv = batv_data / 255.0 * (ad_ref);
				flag = true;
				if ((batv < 3.8) || (batv > 4.2))
				{
					flag = false;
				}
				stat = (batv).ToString("F3") + "[V]";
				d = new MyDictionaryEntry("電池電圧(BattV)", stat, flag);
				d_queue.Enqueue(d);
				
				// Solar Array Voltage
				uint solv_data = uint.Parse(status.Substring(15, 2), System.Globalization.NumberStyles.HexNumber);
				// The scaled voltage is multiplied by 74.9/18.7 ≈ 4.005. Example: raw 0x40 (64) at
				// 4.50 gives about 1.129 V before the factor and is shown as "4.524[V]", under the
				// 5.0 V ceiling.
				double solv = solv_data / 255.0 * (ad_ref) * 74.9 / 18.7;
				flag = true;
				if ((solv < batv - 0.4) || (solv > 5.0))
				{
					flag = false;
				}
				stat = (solv).ToString("F3") + "[V]";
				d = new MyDictionaryEntry("太陽電池電圧(SolarV)", stat, flag);
				d_queue.Enqueue(d);

				// CHGI
				uint chgi_data = uint.Parse(status.Substring(18, 2), System.Globalization.NumberStyles.HexNumber);
				double chgi = chgi_data / 255.0 * ad_ref * 100.0;
				flag = true;
				if (chgi > 450.0)
				{
					flag = false;
				}
				stat = (chgi).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("充電電流(CHGI)", stat, flag);
				d_queue.Enqueue(d);

				// CDCI
				uint cdci_data = uint.Parse(status.Substring(20, 2), System.Globalization.NumberStyles.HexNumber);
				double cdci = cdci_data / 255.0 * ad_ref * 392.0;
				flag = true;
				if (cdci > 200.0)
				{
					flag = false;
				}
				stat = (cdci).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("通信系電流(CDCI)", stat, flag);
				d_queue.Enqueue(d);

				double[] solari = new double[6];
				double[] ichg = new double[6];
				for (int ii = 0; ii < 6; ii++)
				{
					// Raw counts are kept unscaled, so ad_ref plays no part in the XI-V face
					// currents.
					ichg[ii] = uint.Parse(status.Substring(23 + ii * 2, 2), System.Globalization.NumberStyles.HexNumber);
				}
				// Each face has its own gain and offset. Example: raw 0x40 (64) on +X gives
				// 64*2.3957+2.7037 ≈ 156.0 mA.
				solari[0] = ichg[0] * 2.3957 + 2.7037;
				solari[1] = ichg[1] * 2.3823 + 2.3217;
				solari[2] = ichg[2] * 2.4234 + 1.6915;
				solari[3] = ichg[3] * 2.3724 + 3.2306;
				solari[4] = ichg[4] * 2.3840 + 2.1696;
				solari[5] = ichg[5] * 2.4341 + 4.7714;
				for(int ii = 0; ii < 6; ii++) {
				// Results under 10 mA in magnitude are zeroed, which removes the offset for
				// channels reading zero or near it. On +X, raw 0 to 3 give 2.70 to 9.89 and become
				// 0.0, while raw 4 gives 12.29 and is kept.
				if (Math.Abs(solari[ii]) < 10.0) {solari[ii] = 0.0;}
				}

				// SOLI_pX
				flag = true;
				if (solari[0] > 450.0)
				{
					flag = false;
				}
				stat = (solari[0]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(+X面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nX
				flag = true;
				if (solari[1] > 450.0)
				{
					flag = false;
				}
				stat = (solari[1]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(-X面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_pY
				flag = true;
				if (solari[2] > 450.0)
				{
					flag = false;
				}
				stat = (solari[2]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(+Y面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nY
				flag = true;
				if (solari[3] > 450.0)
				{
					flag = false;
				}
				stat = (solari[3]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(-Y面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_pZ
				flag = true;
				if (solari[4] > 450.0)
				{
					flag = false;
				}
				stat = (solari[4]).ToString("F1") + "[mA]";
				d = new MyDictionaryEntry("太陽電池電流(+Z面)", stat, flag);
				d_queue.Enqueue(d);

				// SOLI_nZ
				flag = true;
				if (solari[5] > 450.0)
				{
					flag = false;
				}
				stat = (solari[5]).ToString("F1") + "[mA]";				
				d = new MyDictionaryEntry("太陽電池電流(-Z面)", stat, flag);
				d_queue.Enqueue(d);
				
				uint[] xdata = new uint[8];
				double[] temp_data = new double[8];
				string[] d_temp_data = new string[8];
				for (int ii = 0; ii < 8; ii++)
				{

					// Reads the same eight bytes at indices 36 to 51 into xdata before any
					// conversion.
					xdata[ii] = uint.Parse(status.Substring(36 + 2 * ii, 2), System.Globalization.NumberStyles.HexNumber);
				}
				// Each sensor has its own linear fit in degrees, with no reference voltage
				// involved. Example: raw 0x80 (128) on +X gives about 9.9 degrees. +X is flagged
				// for raw 77 and below (under -20) and for raw 231 and above (over 70).
				temp_data[0] = (0.5896*xdata[0]-65.614);
				temp_data[1] = (0.5916*xdata[1]-66.133);
				temp_data[2] = (0.5862*xdata[2]-65.813);
				temp_data[3] = (0.5846*xdata[3]-66.280);
				temp_data[4] = (0.5880*xdata[4]-64.903);
				temp_data[5] = (0.5932*xdata[5]-66.483);
				temp_data[6] = (0.5948*xdata[6]-67.203);
				temp_data[7] = (0.5811*xdata[7]-67.055);

				for(int ii=0;ii<8;ii++) {
					// Every sensor gets a numeric text here, including raw 255. Example: raw 255
					// on +X shows "84.7(deg)" and is flagged as above 70.
					d_temp_data[ii]=temp_data[ii].ToString("F1") + "(deg)";
				}

				flag = true;
				if ((temp_data[0] > 70.0) || (temp_data[0] < -20.0) || (d_temp_data[0] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(+X面)", d_temp_data[0], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[1] > 70.0) || (temp_data[1] < -20.0) || (d_temp_data[1] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(-X面)", d_temp_data[1], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[2] > 70.0) || (temp_data[2] < -20.0) || (d_temp_data[2] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(+Y面)", d_temp_data[2], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[3] > 70.0) || (temp_data[3] < -20.0) || (d_temp_data[3] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(-Y面)", d_temp_data[3], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[4] > 70.0) || (temp_data[4] < -20.0) || (d_temp_data[4] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(+Z面)", d_temp_data[4], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[5] > 70.0) || (temp_data[5] < -20.0) || (d_temp_data[5] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(-Z面)", d_temp_data[5], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[6] > 70.0) || (temp_data[6] < -20.0) || (d_temp_data[6] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(電池)", d_temp_data[6], flag);
				d_queue.Enqueue(d);

				flag = true;
				if ((temp_data[7] > 70.0) || (temp_data[7] < -20.0) || (d_temp_data[7] == "切断"))
				{
					flag = false;
				}
				d = new MyDictionaryEntry("温度(無線機)", d_temp_data[7], flag);
				d_queue.Enqueue(d);

				uint[] tlm_mode = new uint[3];


				// The telemetry bytes at 53, 55 and 57 use the same masks, texts and flag rules as
				// AnalyzeXI4_jpn.
				tlm_mode[0] = uint.Parse(status.Substring(53, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				d = new MyDictionaryEntry("テレメROMモード", ((tlm_mode[0] & 0x01) > 0) ? "粗履歴" : "詳細履歴", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM1)", ((tlm_mode[0] & 0x02) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM2)", ((tlm_mode[0] & 0x04) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM3)", ((tlm_mode[0] & 0x08) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM4)", ((tlm_mode[0] & 0x10) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM5)", ((tlm_mode[0] & 0x20) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM6)", ((tlm_mode[0] & 0x40) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);
				d = new MyDictionaryEntry("上書きフラグ(ROM7)", ((tlm_mode[0] & 0x80) > 0) ? "上書き禁止" : "上書き許可", flag);
				d_queue.Enqueue(d);

				tlm_mode[1] = uint.Parse(status.Substring(55, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				d = new MyDictionaryEntry("アップリンクカウンタ", ((tlm_mode[1] & 0x1F)).ToString("D"), flag);
				d_queue.Enqueue(d);
				flag = true;
				d = new MyDictionaryEntry("カメラカウンタ", ((tlm_mode[1] & 0xE0) >> 5).ToString("D"), flag);
				d_queue.Enqueue(d);

				tlm_mode[2] = byte.Parse(status.Substring(57, 2), System.Globalization.NumberStyles.HexNumber);
				flag = true;
				if ((tlm_mode[2] & 0x07) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("SELカウンタ", ((tlm_mode[2] & 0x07)).ToString("D"), flag);
				d_queue.Enqueue(d);
				flag = true;
				if ((tlm_mode[2] & 0x08) == 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("アンテナ展開", ((tlm_mode[2] & 0x08) > 0) ? "展開済み" : "未展開", flag);
				d_queue.Enqueue(d);
				// The shifted two-bit code selects one of four texts, so exactly one CW entry is
				// added.
				uint CW_DUTY = (tlm_mode[2] & 0x30) >> 4;
				switch (CW_DUTY)
				{
					case (0x00):
						d = new MyDictionaryEntry("CWデューティー比", "停止", false);
						d_queue.Enqueue(d);
						break;
					case (0x01):
						d = new MyDictionaryEntry("CWデューティー比", "デフォルト未満", false);
						d_queue.Enqueue(d);
						break;
					case (0x02):
						d = new MyDictionaryEntry("CWデューティー比", "デフォルト", true);
						d_queue.Enqueue(d);
						break;
					case (0x03):
						d = new MyDictionaryEntry("CWデューティー比", "デフォルト以上", true);
						d_queue.Enqueue(d);
						break;

				}

				flag = true;
				if ((tlm_mode[2] & 0x40) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("起動要因", ((tlm_mode[2] & 0x40) > 0) ? "WDTリセット" : "通常起動", flag);
				d_queue.Enqueue(d);
				flag = true;
				if ((tlm_mode[2] & 0x80) > 0)
				{
					flag = false;
				}
				d = new MyDictionaryEntry("充電状況", ((tlm_mode[2] & 0x80) > 0) ? "充電停止" : "急速充電", flag);
				d_queue.Enqueue(d);

				// A single hex digit at index 61 is why IsValidXI5Status requires 62 characters.
				// Only the value 1 shows ON, with a false flag. Every other digit from 0 to F
				// shows OFF with a true flag.
				uint camera_pwr=uint.Parse(status.Substring(61,1),System.Globalization.NumberStyles.HexNumber);
				if (camera_pwr == 1)
				{
					d = new MyDictionaryEntry("カメラ", "ON", false);
				}
				else
				{
					d = new MyDictionaryEntry("カメラ", "OFF", true);
				}
				d_queue.Enqueue(d);

			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				// A non-hex camera digit or any earlier parse failure lands here and discards the
				// whole queue.
				return null;
			}

			return d_queue;

		}

		/// <summary>
		/// English counterpart of AnalyzeXI5_jpn, with identical offsets, scaling, limits and entry
		/// order, ending with the same camera entry.
		/// </summary>
		private System.Collections.Queue AnalyzeXI5_eng(string status, double ad_ref)
		{
			System.Collections.Queue d_queue = new System.Collections.Queue();
			MyDictionaryEntry d;
			bool flag=true;
			string stat;

			try
			{
				uint obc_time=uint.Parse(status.Substring(6,6),System.Globalization.NumberStyles.HexNumber);
				flag=true;
				stat=obc_time.ToString()+" (0x"+obc_time.ToString("X6").ToLower()+")";
				d=new MyDictionaryEntry("OBC Time",stat,flag);
				d_queue.Enqueue(d);

				// Battery Voltage
				uint batv_data=uint.Parse(status.Substring(13,2),System.Globalization.NumberStyles.HexNumber);
				double batv=batv_data/255.0*(ad_ref);
				flag=true;
				if((batv<3.8)||(batv>4.2)) {
					flag=false;
				}
				stat=(batv).ToString("F3")+"[V]";
				d=new MyDictionaryEntry("Battery Voltage(BattV)",stat,flag);
				d_queue.Enqueue(d);
				
				// Solar Array Voltage
				uint solv_data=uint.Parse(status.Substring(15,2),System.Globalization.NumberStyles.HexNumber);
				// The factor 74.9/18.7 is the same as in the Japanese version, so both languages
				// show the same number for a given raw byte and reference.
				double solv=solv_data/255.0*(ad_ref)*74.9/18.7;
				flag=true;
				if((solv<batv-0.4)||(solv>5.0)) {
					flag=false;
				}
				stat=(solv).ToString("F3")+"[V]";
				d=new MyDictionaryEntry("Solar Array Voltage(SolarV)",stat,flag);
				d_queue.Enqueue(d);

				// CHGI
				uint chgi_data=uint.Parse(status.Substring(18,2),System.Globalization.NumberStyles.HexNumber);
				double chgi=chgi_data/255.0*ad_ref*100.0;
				flag=true;
				if(chgi>450.0) {
					flag=false;
				}
				stat=(chgi).ToString("F1")+"[mA]";
				d=new MyDictionaryEntry("Charge Current(CHGI)",stat,flag);
				d_queue.Enqueue(d);

				// CDCI
				uint cdci_data=uint.Parse(status.Substring(20,2),System.Globalization.NumberStyles.HexNumber);
				double cdci=cdci_data/255.0*ad_ref*392.0;
				flag=true;
				if(cdci>200.0) {
					flag=false;
				}
				stat=(cdci).ToString("F1")+"[mA]";
				d=new MyDictionaryEntry("Comm System Current(CDCI)",stat,flag);
				d_queue.Enqueue(d);

				double[] solari=new double[6];
				double[] ichg=new double[6];
				for(int ii=0;ii<6;ii++) {
					// The raw counts are stored as doubles so that the gain and offset below are
					// computed in floating point.
					ichg[ii]=uint.Parse(status.Substring(23+ii*2,2),System.Globalization.NumberStyles.HexNumber);
				}
				solari[0]=ichg[0]*2.3957+2.7037;
				solari[1]=ichg[1]*2.3823+2.3217;
				solari[2]=ichg[2]*2.4234+1.6915;
				solari[3]=ichg[3]*2.3724+3.2306;
				solari[4]=ichg[4]*2.3840+2.1696;
				solari[5]=ichg[5]*2.4341+4.7714;

				for(int ii=0;ii<6;ii++) {
					// Results under 10 mA in magnitude become 0.0. Example: raw 1 on -Z gives
					// 2.4341+4.7714 ≈ 7.2 and is zeroed.
					if(Math.Abs(solari[ii])<10.0) { solari[ii]=0.0; }
				}

				// SOLI_pX
				flag=true;
				if(solari[0]>450.0) {
					flag=false;
				}
				stat=(solari[0]).ToString("F1")+"[mA]";
				d=new MyDictionaryEntry("Solar Array Current(+X)",stat,flag);
				d_queue.Enqueue(d);

				// SOLI_nX
				flag=true;
				if(solari[1]>450.0) {
					flag=false;
				}
				stat=(solari[1]).ToString("F1")+"[mA]";
				d=new MyDictionaryEntry("Solar Array Current(-X)",stat,flag);
				d_queue.Enqueue(d);

				// SOLI_pY
				flag=true;
				if(solari[2]>450.0) {
					flag=false;
				}
				stat=(solari[2]).ToString("F1")+"[mA]";
				d=new MyDictionaryEntry("Solar Array Current(+Y)",stat,flag);
				d_queue.Enqueue(d);

				// SOLI_nY
				flag=true;
				if(solari[3]>450.0) {
					flag=false;
				}
				stat=(solari[3]).ToString("F1")+"[mA]";
				d=new MyDictionaryEntry("Solar Array Current(-Y)",stat,flag);
				d_queue.Enqueue(d);

				// SOLI_pZ
				flag=true;
				if(solari[4]>450.0) {
					flag=false;
				}
				stat=(solari[4]).ToString("F1")+"[mA]";
				d=new MyDictionaryEntry("Solar Array Current(+Z)",stat,flag);
				d_queue.Enqueue(d);

				// SOLI_nZ
				flag=true;
				if(solari[5]>450.0) {
					flag=false;
				}
				stat=(solari[5]).ToString("F1")+"[mA]";				
				d=new MyDictionaryEntry("Solar Array Current(-Z)",stat,flag);
				d_queue.Enqueue(d);

				
				uint[] xdata=new uint[8];
				double[] temp_data=new double[8];
				string[] d_temp_data=new string[8];
				for (int ii = 0; ii < 8; ii++) {

					xdata[ii]=uint.Parse(status.Substring(36+2*ii,2),System.Globalization.NumberStyles.HexNumber);
				}
				// Uses the same per-sensor linear fits as the Japanese version. Example: raw 0xA0
				// (160) on the battery sensor gives 0.5948*160-67.203 ≈ 28.0 degrees.
				temp_data[0]=(0.5896*xdata[0]-65.614);
				temp_data[1]=(0.5916*xdata[1]-66.133);
				temp_data[2]=(0.5862*xdata[2]-65.813);
				temp_data[3]=(0.5846*xdata[3]-66.280);
				temp_data[4]=(0.5880*xdata[4]-64.903);
				temp_data[5]=(0.5932*xdata[5]-66.483);
				temp_data[6]=(0.5948*xdata[6]-67.203);
				temp_data[7]=(0.5811*xdata[7]-67.055);
				for(int ii=0;ii<8;ii++) {
					d_temp_data[ii]=temp_data[ii].ToString("F1")+"(deg)";
				}
				flag=true;
				if ((temp_data[0]>70.0)||(temp_data[0]<-20.0)||(d_temp_data[0]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(+X)",d_temp_data[0],flag);
				d_queue.Enqueue(d);

				flag=true;
				if ((temp_data[1]>70.0)||(temp_data[1]<-20.0)||(d_temp_data[1]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(-X)",d_temp_data[1],flag);
				d_queue.Enqueue(d);

				flag=true;
				if ((temp_data[2]>70.0)||(temp_data[2]<-20.0)||(d_temp_data[2]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(+Y)",d_temp_data[2],flag);
				d_queue.Enqueue(d);

				flag=true;
				if ((temp_data[3]>70.0)||(temp_data[3]<-20.0)||(d_temp_data[3]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(-Y)",d_temp_data[3],flag);
				d_queue.Enqueue(d);

				flag=true;
				if ((temp_data[4]>70.0)||(temp_data[4]<-20.0)||(d_temp_data[4]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(+Z)",d_temp_data[4],flag);
				d_queue.Enqueue(d);

				flag=true;
				if ((temp_data[5]>70.0)||(temp_data[5]<-20.0)||(d_temp_data[5]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(-Z)",d_temp_data[5],flag);
				d_queue.Enqueue(d);

				flag=true;
				if ((temp_data[6]>70.0)||(temp_data[6]<-20.0)||(d_temp_data[6]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(Battery)",d_temp_data[6],flag);
				d_queue.Enqueue(d);

				flag=true;
				if ((temp_data[7]>70.0)||(temp_data[7]<-20.0)||(d_temp_data[7]=="Disconnected")) {
					flag=false;
				}
				d=new MyDictionaryEntry("Temperature(Transmitter)",d_temp_data[7],flag);
				d_queue.Enqueue(d);

				uint[] tlm_mode=new uint[3];

				// Bit 0 gives the telemetry mode text, and bits 1 to 7 give ROM1 to ROM7
				// protection, all with true flags.
				tlm_mode[0]=uint.Parse(status.Substring(53,2),System.Globalization.NumberStyles.HexNumber);
				flag=true;
				d=new MyDictionaryEntry("Telemetry Mode",((tlm_mode[0]&0x01)>0)?"Rough":"Detail",flag);
				d_queue.Enqueue(d);
				d=new MyDictionaryEntry("Overwrite Flag(ROM1)",((tlm_mode[0]&0x02)>0)?"Protected":"Not Protected",flag);
				d_queue.Enqueue(d);
				d=new MyDictionaryEntry("Overwrite Flag(ROM2)",((tlm_mode[0]&0x04)>0)?"Protected":"Not Protected",flag);
				d_queue.Enqueue(d);
				d=new MyDictionaryEntry("Overwrite Flag(ROM3)",((tlm_mode[0]&0x08)>0)?"Protected":"Not Protected",flag);
				d_queue.Enqueue(d);
				d=new MyDictionaryEntry("Overwrite Flag(ROM4)",((tlm_mode[0]&0x10)>0)?"Protected":"Not Protected",flag);
				d_queue.Enqueue(d);
				d=new MyDictionaryEntry("Overwrite Flag(ROM5)",((tlm_mode[0]&0x20)>0)?"Protected":"Not Protected",flag);
				d_queue.Enqueue(d);
				d=new MyDictionaryEntry("Overwrite Flag(ROM6)",((tlm_mode[0]&0x40)>0)?"Protected":"Not Protected",flag);
				d_queue.Enqueue(d);
				d=new MyDictionaryEntry("Overwrite Flag(ROM7)",((tlm_mode[0]&0x80)>0)?"Protected":"Not Protected",flag);
				d_queue.Enqueue(d);

				tlm_mode[1]=uint.Parse(status.Substring(55,2),System.Globalization.NumberStyles.HexNumber);
				flag=true;
				d=new MyDictionaryEntry("Uplink Counter",((tlm_mode[1]&0x1F)).ToString("D"),flag);
				d_queue.Enqueue(d);
				flag=true;
				d=new MyDictionaryEntry("Camera Counter",((tlm_mode[1]&0xE0)>>5).ToString("D"),flag);
				d_queue.Enqueue(d);

				// Same status byte as in the Japanese version, decoded with the same masks and
				// flag rules.
				tlm_mode[2]=byte.Parse(status.Substring(57,2),System.Globalization.NumberStyles.HexNumber);
				flag=true;
				if ((tlm_mode[2]&0x07)>0) {
					flag=false;
				}
				d=new MyDictionaryEntry("SEL Counter",((tlm_mode[2]&0x07)).ToString("D"),flag);
				d_queue.Enqueue(d);
				flag=true;
				if ((tlm_mode[2]&0x08)==0) {
					flag=false;
				}
				d=new MyDictionaryEntry("Antenna",((tlm_mode[2]&0x08)>0)?"Deployed":"Not deployed",flag);
				d_queue.Enqueue(d);
				uint CW_DUTY=(tlm_mode[2]&0x30)>>4;
				switch(CW_DUTY) {
					case (0x00):
						d=new MyDictionaryEntry("CW Duty","Stop",false);
						d_queue.Enqueue(d);
						break;
					case (0x01):
						d=new MyDictionaryEntry("CW Duty","Less than default",false);
						d_queue.Enqueue(d);
						break;
					case (0x02):
						d=new MyDictionaryEntry("CW Duty","Default",true);
						d_queue.Enqueue(d);
						break;
					case (0x03):
						d=new MyDictionaryEntry("CW Duty","Larger than default",true);
						d_queue.Enqueue(d);
						break;

				}

				flag=true;
				if ((tlm_mode[2]&0x40)>0) {
					flag=false;
				}
				d=new MyDictionaryEntry("Start Cause",((tlm_mode[2]&0x40)>0)?"WDT Reset":"Normal",flag);
				d_queue.Enqueue(d);
				flag=true;
				if ((tlm_mode[2]&0x80)>0) {
					flag=false;
				}
				d=new MyDictionaryEntry("Charge Status",((tlm_mode[2]&0x80)>0)?"Stop":"Quick charge",flag);
				d_queue.Enqueue(d);

				// Only 1 shows "ON" with a false flag, and any other hex digit shows "OFF" with a
				// true flag.
				uint camera_pwr=uint.Parse(status.Substring(61,1),System.Globalization.NumberStyles.HexNumber);
				if (camera_pwr==1) {
					d=new MyDictionaryEntry("Camera","ON",false);
				} else {
					d=new MyDictionaryEntry("Camera","OFF",true);
				}
				d_queue.Enqueue(d);
			}
			catch (Exception ex) {
				Console.WriteLine(ex);
				// Any exception discards the partly built queue, and Analyze then returns null.
				return null;
			}

			return d_queue;
		}
		
	    private System.Collections.Queue AnalyzePRISM(string status, double adref) {
	        System.Collections.Queue d_queue = new System.Collections.Queue();
	        return d_queue;
	    }
	}
}
