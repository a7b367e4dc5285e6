/*
 * Turns FTP server reply text into typed values and builds the PORT or EPRT command for an active
 * data connection. Most parsers first call ParseDescription, which drops the first four characters
 * (the three-digit code and its separator) and keeps only the rest of the first line. Because of
 * this, callers pass raw reply text that contains a CR or LF. Replies that cannot be parsed raise
 * FtpException with ServerProtocolViolation status. All members are static, and the private
 * constructor blocks instances.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace RALVAZA.Tools.Net
{
	#region FtpParse

	internal sealed class FtpParse
	{
		private FtpParse() { }

		/// <summary>
		/// Port 1154 is sent as high byte 4 and low byte 130, so a 4-byte address gives "PORT
		/// a,b,c,d,4,130". An IPv6 endpoint instead yields EPRT with protocol 2, its address
		/// uppercased and any "%scope" suffix removed.
		/// </summary>
		public static string EndPointToString(IPEndPoint endPoint)
		{
			int port = endPoint.Port;
			byte[] address = ProxySocket.GetAddressBytes(endPoint.Address);

			if (address.Length == 4) {
				return string.Format("PORT {0},{1},{2},{3},{4},{5}",
					address[0], address[1], address[2], address[3],
					(port >> 8) & 0xFF, port & 0xFF);
			}
			else {
				if (endPoint.AddressFamily == AddressFamily.InterNetworkV6) {
					string sAddr = endPoint.Address.ToString();
					int iPercent = sAddr.IndexOf('%');
					if (iPercent >= 0) sAddr = sAddr.Substring(0, iPercent);
					return string.Format(
						"EPRT |2|{0}|{1}|",
						sAddr.ToUpper(CultureInfo.InvariantCulture),
						port
					);
				}
				// Any other address length that is not IPv6 is sent as 0,0,0,0 with the real port.
				address = new byte[4];
				return string.Format("PORT {0},{1},{2},{3},{4},{5}",
					address[0], address[1], address[2], address[3],
					(port >> 8) & 0xFF, port & 0xFF);
			}
		}

		/// <summary>
		/// Reads the text as hexadecimal through ToUInt32, so the result lies in 0..4294967295. Any
		/// conversion failure becomes an FtpException naming XCRC.
		/// </summary>
		public static long ParseCrc32(string text)
		{
			long crc;
			try {
				crc = System.Convert.ToUInt32(text, 16);
			}
			catch {
				throw new FtpException(
					string.Format("Unable to parse server response to {0} command.", "XCRC"),
					FtpExceptionStatus.ServerProtocolViolation
					);
			}
			return crc;
		}

		/// <summary>
		/// Takes the text from index 4 up to the first CR or LF, then trims it; "213 1024\r\n"
		/// gives "1024". If there is no line break, it throws FtpException.
		/// </summary>
		public static string ParseDescription(string text)
		{
			int n;
			string temp = text;
			n = temp.IndexOfAny(new char[] { '\n', '\r' });
			if (n < 0) throw new FtpException("Invalid FTP response.", FtpExceptionStatus.ServerProtocolViolation);
			return text.Substring(4, n - 4).Trim();
		}

		public static long ParseFileLength(string text)
		{
			long length;
			try {
				length = long.Parse(ParseDescription(text));
			}
			catch {
				throw new FtpException(
					string.Format("Unable to parse server response to {0} command.", "SIZE"),
					FtpExceptionStatus.ServerProtocolViolation
					);
			}
			return length;
		}

		/// <summary>
		/// Accepts a 14-character timestamp, or one of 16 to 18 characters with a fraction after
		/// index 14. Lengths 15 and above 18 are rejected. The character at index 14 is not
		/// checked.
		/// </summary>
		public static DateTime ParseMdtm(string res)
		{
			string description = ParseDescription(res);
			if (description.Length < 14) {
				throw new FtpException
					(
						string.Format("Unable to parse server response to {0} command.", "MDTM"),
						FtpExceptionStatus.ServerProtocolViolation
					);
			}
			else if (description.Length > 18) {
				throw new FtpException
					(
						string.Format("Unable to parse server response to {0} command.", "MDTM"),
						FtpExceptionStatus.ServerProtocolViolation
					);
			}
			else if (description.Length == 15) {
				throw new FtpException
					(
						string.Format("Unable to parse server response to {0} command.", "MDTM"),
						FtpExceptionStatus.ServerProtocolViolation
					);
			}
			else if (description.Length == 14) {
				// Adds a fraction so that the padding below always leaves three millisecond
				// digits.
				description += ".0";
			}
			// A 16-character value ending ".5" becomes ".500", which gives 500 milliseconds.
			description = description.PadRight(18, '0');
			DateTime datetime;
			try {
				datetime = new DateTime
					(
						int.Parse(description.Substring(0, 4)), // year
						int.Parse(description.Substring(4, 2)), // month
						int.Parse(description.Substring(6, 2)), // day
						int.Parse(description.Substring(8, 2)), // hour
						int.Parse(description.Substring(10, 2)), // minutes
						int.Parse(description.Substring(12, 2)), // seconds
						int.Parse(description.Substring(15, 3)) // milliseconds
					);
			}
			catch {
				throw new FtpException
					(
						string.Format("Unable to parse server response to {0} command.", "MDTM"),
						FtpExceptionStatus.ServerProtocolViolation
					);
			}
			return datetime;
		}

		/// <summary>
		/// Reads a quoted path in which a doubled quote does not end the name; the doubled quotes
		/// are returned as written. For example, "a""b" followed by text yields a""b. Returns null
		/// when the text does not start with a quote or has no closing quote.
		/// </summary>
		public static string ParseReplyDirectory(string description)
		{
			description = ParseDescription(description);
			if (description[0] != '"') return null;
			int n = 1;
			while (true) {
				int next = description.IndexOf('"', n);
				if (next < n) return null;
				if (next == description.Length - 1) return description.Substring(1, next - 1);
				if (description[next + 1] != '"') return description.Substring(1, next - 1);
				n = next + 2;
			}

		}

		public static IPEndPoint ParseResponseEndPoint(IPAddress address, string command, string text)
		{
			IPEndPoint endPoint = null;

			string description = ParseDescription(text);
			if (command == "PASV") {
				//(127,0,0,1,4,130)
				string numbers = "";
				for (int i = 0; i < description.Length; i++) {
					char c = description[i];
					// Keeps digits, turns commas into dots, and keeps a space only after a kept
					// non-space character. Other characters are dropped, which splits the text
					// into space-separated candidates.
					if (c != ' ' || (numbers.Length > 0 && numbers[numbers.Length - 1] != ' ')) {
						if (c >= '0' && c <= '9') {
							numbers += c;
						}
						else if (c == '.' || c == ',') {
							numbers += '.';
						}
						else if (c == ' ') {
							numbers += ' ';
						}
					}
				}
				string[] packages = numbers.Trim(' ', '.').Split(' ');
				foreach (string package in packages) {
					description = package.Trim(' ', '.');
					// Skips candidates that are too short or too long to be six dotted numbers.
					if (description.Length < 11 || description.Length > 23) {
						continue;
					}
					string[] values = description.Split('.');
					if (values.Length == 6) {
						try {
							uint ha = (
								((uint)byte.Parse(values[0])) +
								(((uint)byte.Parse(values[1])) << 8) +
								(((uint)byte.Parse(values[2])) << 16) +
								(((uint)byte.Parse(values[3])) << 24)
							);
							int hp = (
								((int)byte.Parse(values[4]) << 8) +
								((int)byte.Parse(values[5]))
							);
							endPoint = new IPEndPoint(ha, hp);
						}
						catch { }
						// Byte values that fail to parse leave endPoint null, so the method
						// returns null instead of throwing.
						return endPoint;
					}
				}
			}
			else {
				int n = description.LastIndexOf("|)");
				if (n >= 0) {
					int m = description.LastIndexOf("||", n);
					if (m >= 0) {
						int l = n - m - 2;
						if (l > 0) {
							string portPart = description.Substring(m + 2, l);
							try {
								int port = ushort.Parse(portPart);
								endPoint = new IPEndPoint(address, port);
							}
							catch { }
							return endPoint;
						}
					}
				}
			}
			throw new FtpException(
				string.Format("Unable to parse server response to {0} command.", command),
				FtpExceptionStatus.ServerProtocolViolation
				);
		}

		/// <summary>
		/// Returns the text after "FILE:", or else the text after the last " for ". If neither is
		/// present, it returns the word after the last space, with dots and spaces trimmed from
		/// both ends.
		/// </summary>
		public static string ParseStoreUniqueFile(string description)
		{
			if (description.StartsWith("FILE:")) {
				// FILE:Microsoft_Philosophy.txt
				return description.Substring(5).Trim();
			}
			else {
				// 150 FTPD: Bytes used: 87565 Quota 1024000 kbytes, used 8%; STOU test1234 for /test1234 250 Transfer complete. FTPD: 88566 bytes sent in 0.43 seconds (2.7e+02 kbytes/s)
				// 150 FTPD: Bytes used: 88566 Quota 1024000 kbytes, used 8%; STOU test.pdf for /test.pdf 250 Transfer complete. FTPD: 266668 bytes sent in 1.1 seconds (1.7e+02 kbytes/s)
				// 150 FTPD: Bytes used: 247771 Quota 1024000 kbytes, used 25%; STOU Win2K_Report_card_grading_scale.doc for /Win2K_Report_card_grading_scale.doc 250 Transfer complete. FTPD: 281600 bytes sent in 0.41 seconds (6.7e+02 kbytes/s)
				int m = description.LastIndexOf(" for ");
				if (m > 0) {
					m += 5;
				}
				else {
					m = description.LastIndexOf(" ");
					if (m > 0) m++;
				}
				if (m <= 0) {
					throw new FtpException(
						string.Format("Unable to parse server response to {0} command.", "STOU"),
						FtpExceptionStatus.ServerProtocolViolation
						);
				}
				return description.Substring(m).Trim('.', ' ');
			}
		}

		/// <summary>
		/// Removes leading spaces on every line, the reply code followed by "-" or a space at a
		/// line start, and trailing spaces, tabs and CRs. The result is null when Raw is null.
		/// </summary>
		public static string SimplifyResponse(FtpResponse response)
		{
			if (response.Raw == null) return null;

			CultureInfo culture = CultureInfo.InvariantCulture;

			Regex regex = new Regex(
				string.Format(culture, @"(?:^\x20*|(?:^{0}(?:-{1}| )|[ \t\r]*$))", response.Code, ""),
				RegexOptions.Multiline
				);
			return regex.Replace(response.Raw, "");
		}

	}
	#endregion

}
