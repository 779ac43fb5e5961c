using System;
using System.IO;

namespace ParkingMania.Services.Crypt
{
	/// <summary>
	/// A symmetric stream cipher over another stream: every byte is XORed with the next byte of a
	/// keystream drawn from a xorshift generator seeded with the key. Crypt mode encrypts what is
	/// written; Decrypt mode decrypts what is read. The same key gives back the original bytes.
	/// The stream goes forward only, and the underlying stream is left open for its owner.
	/// </summary>
	public class CryptStream : Stream
	{
		/// <summary>
		/// Stands in for a zero key, on which xorshift would only produce zeros.
		/// </summary>
		private const ulong ZERO_KEY_SEED = 0x9E3779B97F4A7C15ul;

		private readonly Stream _stream;
		private readonly CryptMode _mode;
		private ulong _state;
		private ulong _keyBlock;
		private int _keyBlockUsed;
		private long _position;
		private byte[] _buffer;

		public CryptStream(Stream stream, CryptMode mode, ulong key)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			_stream = stream;
			_mode = mode;
			_state = key != 0 ? key : ZERO_KEY_SEED;
			// Forces a new keystream block on the first byte.
			_keyBlockUsed = sizeof(ulong);
		}

		public override bool CanRead
		{
			get { return _mode == CryptMode.Decrypt && _stream.CanRead; }
		}

		public override bool CanWrite
		{
			get { return _mode == CryptMode.Crypt && _stream.CanWrite; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// The number of bytes read or written through this stream.
		/// </summary>
		public override long Position
		{
			get { return _position; }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (!CanRead)
				throw new NotSupportedException();

			int read = _stream.Read(buffer, offset, count);
			_Transform(buffer, offset, read);
			_position += read;
			return read;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (!CanWrite)
				throw new NotSupportedException();

			// The caller's buffer is left as it was; the encrypted bytes go through a copy.
			if (_buffer == null || _buffer.Length < count)
			{
				_buffer = new byte[count];
			}
			Buffer.BlockCopy(buffer, offset, _buffer, 0, count);
			_Transform(_buffer, 0, count);
			_stream.Write(_buffer, 0, count);
			_position += count;
		}

		public override void Flush()
		{
			if (_mode == CryptMode.Crypt)
			{
				_stream.Flush();
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Flush();
			}
			base.Dispose(disposing);
		}

		private void _Transform(byte[] buffer, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
			{
				if (_keyBlockUsed == sizeof(ulong))
				{
					_NextKeyBlock();
				}
				buffer[i] ^= (byte) (_keyBlock >> (8 * _keyBlockUsed));
				_keyBlockUsed++;
			}
		}

		/// <summary>
		/// xorshift64* step: eight keystream bytes per step.
		/// </summary>
		private void _NextKeyBlock()
		{
			_state ^= _state >> 12;
			_state ^= _state << 25;
			_state ^= _state >> 27;
			_keyBlock = _state * 0x2545F4914F6CDD1Dul;
			_keyBlockUsed = 0;
		}
	}
}
