using System;
using System.IO;

namespace RALVAZA.Tools.ZipLib.Core
{
	/// <summary>
	/// Provides simple <see cref="Stream"/> utilities.
	/// </summary>
	public sealed class StreamUtils
	{
		/// <summary>
		/// Read from a <see cref="Stream"/> ensuring all the required data is read.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <param name="buffer">The buffer to fill.</param>
		/// <seealso cref="ReadFully(Stream,byte[],int,int)"/>
		static public void ReadFully(Stream stream, byte[] buffer)
		{
			ReadFully(stream, buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Read from a <see cref="Stream"/>" ensuring that all the required data is read.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <param name="buffer">The buffer to store read data in.</param>
		/// <param name="offset">The offset to start storing data at.</param>
		/// <param name="count">The number of bytes to read.</param>
		/// <exception cref="EndOfStreamException">
		/// Thrown if a end of file is encountered while reading.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// All parameters are invalid (less than zero or beyond arrays supported).
		/// </exception>
		static public void ReadFully(Stream stream, byte[] buffer, int offset, int count)
		{
			if (stream == null)
				throw new System.ArgumentNullException("stream");

			if (buffer == null)
				throw new System.ArgumentNullException("buffer");

			// Offset can equal length when buffer and count are 0.
			if ((offset < 0) || (offset > buffer.Length))
			{
				throw new System.ArgumentOutOfRangeException("offset");
			}

			if ((count < 0) || (offset + count > buffer.Length))
			{
				throw new System.ArgumentOutOfRangeException("count");
			}
			
			// Read may return fewer bytes than requested, so this loops. A return of zero means
			// the stream ended before count bytes arrived.
			while (count > 0)
			{
				int readCount = stream.Read(buffer, offset, count);
				if (readCount <= 0)
				{
                    throw new System.IO.EndOfStreamException();
				}

				offset += readCount;
				count -= readCount;
			}
		}

		/// <summary>
		/// Copy the contents of one <see cref="Stream"/> to another.
		/// </summary>
		/// <param name="source">The stream to read data from.</param>
		/// <param name="destination">The stream to write data to.</param>
		/// <param name="buffer">The buffer to use during copying.</param>
		static public void Copy(Stream source, Stream destination, byte[] buffer,
			ProgressHandler progressHandler, TimeSpan updateInterval, object sender, string name)
		{
			if (source == null)
			{
				throw new System.ArgumentNullException("source");
			}

			if (destination == null)
			{
				throw new System.ArgumentNullException("destination");
			}

			if (buffer == null)
			{
				throw new System.ArgumentNullException("buffer");
			}

			// Ensure a reasonable size of buffer is used without being prohibitive.
			if (buffer.Length < 128)
			{
				throw new System.ArgumentException("Buffer is too small", "buffer");
			}

			if (progressHandler == null)
			{
				throw new System.ArgumentNullException("progressHandler");
			}
			
			bool copying = true;

			DateTime marker = System.DateTime.Now;
			long processed = 0;
			long target = 0;

			// Target counts only the bytes from the current position. A non-seekable source
			// reports a target of 0.
			if (source.CanSeek)
			{
				target = source.Length - source.Position;
			}

			// Always fire 0% progress..
			ProgressEventArgs args = new ProgressEventArgs(name, processed, target);
			progressHandler(sender, args);

			// Set only by timed reports, and only when that report covered the full target.
			// Otherwise one final report follows the loop.
			bool progressFired = false;

			while (copying)
			{
				int bytesRead = source.Read(buffer, 0, buffer.Length);
				if (bytesRead > 0)
				{
					processed += bytesRead;
					destination.Write(buffer, 0, bytesRead);
				}
				else
				{
					destination.Flush();
					copying = false;
				}

				// This check also runs after the final empty read, so the closing report can come
				// from inside the loop.
				if (System.DateTime.Now - marker > updateInterval)
				{
					// For example, with a target of 1000 and 1000 processed at this point, no
					// repeat report is made after the loop. A non-seekable source that has data
					// never matches its target of 0.
					progressFired = (processed == target);
					marker = System.DateTime.Now;
					args = new ProgressEventArgs(name, processed, target);
					progressHandler(sender, args);
					// Only timed reports can stop the copy, and stopping ends the loop without the
					// Flush call. ContinueRunning on the first report is never read.
					copying = args.ContinueRunning;
				}
			}

			if (!progressFired)
			{
				args = new ProgressEventArgs(name, processed, target);
				progressHandler(sender, args);
			}
		}

		/// <summary>
		/// Copy the contents of one <see cref="Stream"/> to another.
		/// </summary>
		/// <param name="source">The stream to source data from.</param>
		/// <param name="destination">The stream to write data to.</param>
		/// <param name="buffer">The buffer to use during copying.</param>
		static public void Copy(Stream source, Stream destination, byte[] buffer)
		{
			if (source == null)
			{
				throw new System.ArgumentNullException("source");
			}

			if (destination == null)
			{
				throw new System.ArgumentNullException("destination");
			}

			if (buffer == null)
			{
				throw new System.ArgumentNullException("buffer");
			}

			// Ensure a reasonable size of buffer is used without being prohibitive.
			if (buffer.Length < 128)
			{
				throw new System.ArgumentException("Buffer is too small", "buffer");
			}
			
			bool copying = true;

			// The loop ends only on a zero-byte read, and the destination is flushed once, at the
			// end.
			while (copying)
			{
				int bytesRead = source.Read(buffer, 0, buffer.Length);
				if (bytesRead > 0)
				{
					destination.Write(buffer, 0, bytesRead);
				}
				else
				{
					destination.Flush();
					copying = false;
				}
			}
		}

		/// <summary>
		/// All members are static, so no instances are made.
		/// </summary>
		private StreamUtils()
		{
		}
	}
}
