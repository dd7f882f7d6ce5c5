/*
 * Converts int, long and float values to and from byte arrays, optionally XORing each byte with a
 * single key byte. The Add overloads update a stored value in place. Integers are packed by hand
 * in little-endian order, while floats go through BitConverter and follow the machine's byte
 * order. Add reads the value with a key, adds the factor and writes the result back with the same
 * key, so that key must match the one that wrote the bytes. Hex strings and UTF-8 text are also
 * converted.
 */
using System;
using System.Text;

public class MemHelper
{
	/// <summary>
	/// Returns the new value; on int overflow the sum wraps around, since C# arithmetic is
	/// unchecked by default.
	/// </summary>
	public static int Add( ref byte[] b, int nFactor )
	{
		int n = GetInt( ref b );
		n += nFactor;
		GetBytes( n, ref b );
		return n;
	}

	public static int Add( ref byte[] b, int nFactor, byte bXor )
	{
		int n = GetInt( ref b, bXor );
		n += nFactor;
		GetBytes( n, ref b, bXor );
		return n;
	}

	public static long Add( ref byte[] b, long lFactor )
	{
		long l = GetLong( ref b );
		l += lFactor;
		GetBytes( l, ref b );
		return l;
	}

	public static long Add( ref byte[] b, long lFactor, byte bXor )
	{
		long l = GetLong( ref b, bXor );
		l += lFactor;
		GetBytes( l, ref b, bXor );
		return l;
	}

	public static float Add( ref byte[] b, float fFactor )
	{
		float f = GetFloat( ref b );
		f += fFactor;
		GetBytes( f, ref b );
		return f;
	}

	public static float Add( ref byte[] b, float fFactor, byte bXor )
	{
		float f = GetFloat( ref b, bXor );
		f += fFactor;
		GetBytes( f, ref b, bXor );
		return f;
	}

	public static bool GetBytes( int n, ref byte[] b )
	{
		// Returns false and writes nothing when the array is null or shorter than 4 bytes; a
		// longer array keeps its extra bytes.
		if ( b == null || b.Length < 4 )
			return false;

		// Stores the low byte first: 0x01020304 becomes 04 03 02 01.
		b[ 0 ] = (byte)n;
		b[ 1 ] = (byte)( n >> 8 );
		b[ 2 ] = (byte)( n >> 16 );
		b[ 3 ] = (byte)( n >> 24 );
		return true;
	}

	public static bool GetBytes( int n, ref byte[] b, byte bXor )
	{
		if ( b == null || b.Length < 4 )
			return false;

		b[ 0 ] = (byte)n;
		// XOR with the same key undoes itself, so GetInt with this key reads the value back. For
		// example, with key 0x0F the byte 0x04 is stored as 0x0B.
		b[ 0 ] ^= bXor;
		b[ 1 ] = (byte)( n >> 8 );
		b[ 1 ] ^= bXor;
		b[ 2 ] = (byte)( n >> 16 );
		b[ 2 ] ^= bXor;
		b[ 3 ] = (byte)( n >> 24 );
		b[ 3 ] ^= bXor;
		return true;
	}

	public static byte[] GetBytes( int n )
	{
		byte[] b = new byte[ 4 ];
		GetBytes( n, ref b );
		return b;
	}

	public static byte[] GetBytes( int n, byte bXor )
	{
		byte[] b = new byte[ 4 ];
		GetBytes( n, ref b, bXor );
		return b;
	}

	public static bool GetBytes( long l, ref byte[] b )
	{
		if ( b == null || b.Length < 8 )
			return false;

		b[ 0 ] = (byte)( l >> 0 );
		b[ 1 ] = (byte)( l >> 8 );
		b[ 2 ] = (byte)( l >> 16 );
		b[ 3 ] = (byte)( l >> 24 );
		b[ 4 ] = (byte)( l >> 32 );
		b[ 5 ] = (byte)( l >> 40 );
		b[ 6 ] = (byte)( l >> 48 );
		b[ 7 ] = (byte)( l >> 56 );
		return true;
	}

	public static bool GetBytes( long l, ref byte[] b, byte bXor )
	{
		if ( b == null || b.Length < 8 )
			return false;

		b[ 0 ] = (byte)( l >> 0 );
		b[ 0 ] ^= bXor;
		b[ 1 ] = (byte)( l >> 8 );
		b[ 1 ] ^= bXor;
		b[ 2 ] = (byte)( l >> 16 );
		b[ 2 ] ^= bXor;
		b[ 3 ] = (byte)( l >> 24 );
		b[ 3 ] ^= bXor;
		b[ 4 ] = (byte)( l >> 32 );
		b[ 4 ] ^= bXor;
		b[ 5 ] = (byte)( l >> 40 );
		b[ 5 ] ^= bXor;
		b[ 6 ] = (byte)( l >> 48 );
		b[ 6 ] ^= bXor;
		b[ 7 ] = (byte)( l >> 56 );
		b[ 7 ] ^= bXor;
		return true;
	}

	public static byte[] GetBytes( long l )
	{
		byte[] b = new byte[ 8 ];
		GetBytes( l, ref b );
		return b;
	}

	public static byte[] GetBytes( long l, byte bXor )
	{
		byte[] b = new byte[ 8 ];
		GetBytes( l, ref b, bXor );
		return b;
	}

	public static bool GetBytes( float f, ref byte[] b )
	{
		if ( b == null || b.Length < 4 )
			return false;

		// Replaces the caller's array with a new 4-byte one instead of filling it in place. An
		// array longer than 4 bytes is therefore not kept, and other references to the old array
		// see no change.
		b = BitConverter.GetBytes( f );
		return true;
	}

	public static bool GetBytes( float f, ref byte[] b, byte bXor )
	{
		if ( !GetBytes( f, ref b ) )
			return false;

		b[ 0 ] ^= bXor;
		b[ 1 ] ^= bXor;
		b[ 2 ] ^= bXor;
		b[ 3 ] ^= bXor;
		return true;
	}

	public static byte[] GetBytes( float f )
	{
		byte[] b = new byte[ 4 ];
		GetBytes( f, ref b );
		return b;
	}

	public static byte[] GetBytes( float f, byte bXor )
	{
		byte[] b = new byte[ 4 ];
		GetBytes( f, ref b, bXor );
		return b;
	}

	public static bool GetBytes( string s, ref byte[] b )
	{
		if ( b == null )
			return false;

		// Reads two hex digits per byte, so "0aFF" gives 0x0A and 0xFF; an odd trailing digit is
		// ignored, and a non-hex pair throws from Convert.ToByte.
		int nStrLength = s.Length / 2;
		if ( b.Length < nStrLength )
			return false;

		for ( int i = 0; i < nStrLength; ++i )
			b[ i ] = Convert.ToByte( s.Substring( i * 2, 2 ), 16 );

		return true;
	}

	public static byte[] GetBytes( string s )
	{
		byte[] b = new byte[ s.Length / 2 ];
		GetBytes( s, ref b );
		return b;
	}

	/// <summary>
	/// Unlike GetBytes(string), this overload encodes the text as UTF-8 rather than parsing hex;
	/// GetString reverses it.
	/// </summary>
	public static byte[] GetBytes( ref string s )
	{
		return Encoding.UTF8.GetBytes( s );
	}

	public static int GetInt( ref byte[] b )
	{
		// Assumes at least 4 bytes; a shorter or null array throws.
		return b[ 0 ] << 0 | b[ 1 ] << 8 | b[ 2 ] << 16 | b[ 3 ] << 24;
	}

	public static int GetInt( ref byte[] b, byte bXor )
	{
		return ( b[ 0 ] ^ bXor ) << 0 | ( b[ 1 ] ^ bXor ) << 8 | ( b[ 2 ] ^ bXor ) << 16 | ( b[ 3 ] ^ bXor ) << 24;
	}

	public static int GetInt( byte[] b )
	{
		return GetInt( ref b );
	}

	public static int GetInt( byte[] b, byte bXor )
	{
		return GetInt( ref b, bXor );
	}

	public static long GetLong( ref byte[] b )
	{
		// Each byte is widened to long before shifting, because shifting an int by 32 or more
		// would wrap the shift count.
		return (long)b[ 0 ] << 0 | (long)b[ 1 ] << 8 | (long)b[ 2 ] << 16 | (long)b[ 3 ] << 24 |
				(long)b[ 4 ] << 32 | (long)b[ 5 ] << 40 | (long)b[ 6 ] << 48 | (long)b[ 7 ] << 56;
	}

	public static long GetLong( ref byte[] b, byte bXor )
	{
		return (long)( b[ 0 ] ^ bXor ) << 0 | (long)( b[ 1 ] ^ bXor ) << 8 | (long)( b[ 2 ] ^ bXor ) << 16 | (long)( b[ 3 ] ^ bXor ) << 24 |
			(long)( b[ 4 ] ^ bXor ) << 32 | (long)( b[ 5 ] ^ bXor ) << 40 | (long)( b[ 6 ] ^ bXor ) << 48 | (long)( b[ 7 ] ^ bXor ) << 56;
	}

	public static long GetLong( byte[] b )
	{
		return GetLong( ref b );
	}

	public static long GetLong( byte[] b, byte bXor )
	{
		return GetLong( ref b, bXor );
	}

	public static float GetFloat( ref byte[] b )
	{
		// Follows the machine's byte order, unlike the hand-packed int and long readers.
		return BitConverter.ToSingle( b, 0 );
	}

	public static float GetFloat( ref byte[] b, byte bXor )
	{
		// Unmasks into a new array, so the caller's bytes stay masked.
		byte[] b_ = new byte[ 4 ];
		b_[ 0 ] = (byte)( b[ 0 ] ^ bXor );
		b_[ 1 ] = (byte)( b[ 1 ] ^ bXor );
		b_[ 2 ] = (byte)( b[ 2 ] ^ bXor );
		b_[ 3 ] = (byte)( b[ 3 ] ^ bXor );
		return GetFloat( ref b_ );
	}

	public static float GetFloat( byte[] b )
	{
		return GetFloat( ref b );
	}

	public static float GetFloat( byte[] b, byte bXor )
	{
		return GetFloat( ref b, bXor );
	}

	public static string GetString( byte[] b )
	{
		return Encoding.UTF8.GetString( b );
	}
}
