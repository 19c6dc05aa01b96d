using System.IO;
using System.Text;

/// <summary>
/// Guards save data with a CRC-64 (the XZ variant). A wrapped save is the checksum of the payload
/// as a UInt64, then the payload itself.
/// </summary>
public static class CRCCheckManager
{
	const ulong polynomial = 0xC96C5795D7870F42;
	const int crcSize = sizeof(ulong);

	/// <summary>
	/// Returns the data with its checksum in front, and hands the checksum back through crc.
	/// </summary>
	public static byte[] CRCData(byte[] data, ref ulong crc)
	{
		crc = CalculateCRC(data, 0);

		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(crc);
		writer.Write(data);

		return stream.ToArray();
	}

	/// <summary>
	/// Reads the checksum that CRCData put in front of bytes, which leaves the reader at the
	/// payload, and compares it with the payload's own. A file too short to hold a checksum throws
	/// EndOfStreamException.
	/// </summary>
	public static bool CheckCRCValid(ref BinaryReader reader, byte[] bytes, ref ulong crc)
	{
		crc = reader.ReadUInt64();

		return crc == CalculateCRC(bytes, crcSize);
	}

	/// <summary>
	/// The checksum of a string is taken over its UTF-8 bytes and written as a decimal number.
	/// </summary>
	public static bool CheckCRCValid(string data, string crc)
	{
		return CalculateCRC(Encoding.UTF8.GetBytes(data), 0).ToString() == crc;
	}

	static ulong CalculateCRC(byte[] bytes, int start)
	{
		ulong crc = ulong.MaxValue;
		for (int i = start; i < bytes.Length; i++)
		{
			crc ^= bytes[i];
			for (int bit = 0; bit < 8; bit++)
			{
				crc = (crc & 1) != 0 ? (crc >> 1) ^ polynomial : crc >> 1;
			}
		}
		return ~crc;
	}
}
