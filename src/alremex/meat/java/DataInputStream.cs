/*
 * Reads values in the layout of Java's DataOutputStream from a .NET Stream. Integers are read into
 * a shared 8-byte buffer and reassembled most significant byte first, and strings use a two-byte
 * length prefix followed by Java's modified UTF-8. ReadByte and ReadBoolean go through a
 * BinaryReader built on the same stream, while the other reads use the stream directly.
 */
using System;
using System.IO;

namespace com.alremex.meat.java
{
    public class DataInputStream
    {
        private Stream stream;
        private BinaryReader reader;
        /// <summary>
        /// Scratch space reused by ReadInt, ReadLong and ReadShort; each call overwrites it.
        /// </summary>
        private byte[] buffer = new byte[8];

        /// <summary>
        /// Replaced with arrays of the exact length on every ReadJavaUTF call.
        /// </summary>
        private byte[] bytearr = new byte[80]; //for read utf
        private char[] chararr = new char[80]; //for read utf

        public DataInputStream(Stream stream)
        {
            this.stream = stream;
            reader = new BinaryReader(stream);
        }

        public int ReadInt()
        {
            // Java writes big-endian, so the bytes are reassembled most significant first. A
            // stream that ends first throws EndOfStreamException.
            stream.ReadExactly(buffer, 0, 4);

            return ((buffer[3] << 0) |
                    (buffer[2] << 8) |
                    (buffer[1] << 16) |
                    (buffer[0] << 24));
        }

        public long ReadLong()
        {
            stream.ReadExactly(buffer, 0, 8);

            // Each byte is widened to long before shifting, because C# masks an int shift count to
            // five bits and a shift by 32 or more would wrap.
            return (((long)buffer[7] << 0) |
                    ((long)buffer[6] << 8) |
                    ((long)buffer[5] << 16) |
                    ((long)buffer[4] << 24) |
                    ((long)buffer[3] << 32) |
                    ((long)buffer[2] << 40) |
                    ((long)buffer[1] << 48) |
                    ((long)buffer[0] << 56));
        }

        /// <summary>
        /// BinaryReader.ReadByte returns 0 to 255 and throws EndOfStreamException at the end of the
        /// stream.
        /// </summary>
        public int ReadByte()
        {
            return reader.ReadByte();
        }

        public short ReadShort()
        {
            stream.ReadExactly(buffer, 0, 2);
            // The cast to short keeps the sign, so bytes FF FE give -2.
            short tmp = (short)((buffer[1] << 0) |
                        (buffer[0] << 8));

            return tmp;
        }

        public bool ReadBoolean()
        {
            // BinaryReader reads one byte and treats any nonzero value as true.
            return reader.ReadBoolean();
        }

        public void Skip(int b)
        {
            // Sets Position directly, so the stream must support seeking.
            stream.Position += b;
        }

        public string ReadUTF()
        {
            return ReadJavaUTF();
        }

        public void Close()
        {
            stream.Close();
        }

        private String ReadJavaUTF()
        {
            int c, char2, char3;
            int count = 0;
            int chararr_count = 0;
            // The length prefix is an unsigned short, up to 65535.
            int utflen = ReadShort() & 0xFFFF;

            // Each encoded character takes at least one byte, so utflen chars always suffice.
            bytearr = new byte[utflen];
            chararr = new char[utflen];

            stream.ReadExactly(bytearr, 0, utflen);

            // Fast path that copies leading bytes below 128 one-to-one and stops at the first
            // multi-byte lead byte.
            while (count < utflen)
            {
                c = bytearr[count] & 0xff;
                if (c > 127) break;
                count++;
                chararr[chararr_count++] = (char)c;
            }

            while (count < utflen)
            {
                c = bytearr[count] & 0xff;
                switch (c >> 4)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        /* 0xxxxxxx */
                        count++;
                        chararr[chararr_count++] = (char)c;
                        break;
                    case 12:
                    case 13:
                        /* 110x xxxx   10xx xxxx*/
                        count += 2;
                        if (count > utflen) throw new System.Exception("malformed input: partial character at end");

                        char2 = bytearr[count - 1];
                        if ((char2 & 0xC0) != 0x80) throw new System.Exception("malformed input around byte " + count);
                        // Takes five bits from the lead byte and six from the continuation byte,
                        // so C3 A9 gives (0x03 << 6) | 0x29 = 0xE9.
                        chararr[chararr_count++] = (char)(((c & 0x1F) << 6) | (char2 & 0x3F));
                        break;
                    case 14:
                        /* 1110 xxxx  10xx xxxx  10xx xxxx */
                        count += 3;
                        if (count > utflen) throw new System.Exception("malformed input: partial character at end");

                        char2 = bytearr[count - 2];
                        char3 = bytearr[count - 1];
                        if (((char2 & 0xC0) != 0x80) || ((char3 & 0xC0) != 0x80)) throw new System.Exception("malformed input around byte " + (count - 1));

                        // Takes four bits from the lead byte and six from each continuation byte,
                        // so E2 82 AC gives 0x2000 | 0x80 | 0x2C = 0x20AC.
                        char chh = (char)(((c & 0x0F) << 12) | ((char2 & 0x3F) << 6) | ((char3 & 0x3F) << 0));
                        chararr[chararr_count++] = chh;
                        break;
                    // Lead bytes of the form 10xxxxxx or 1111xxxx are rejected, so no sequence
                    // longer than three bytes is accepted.
                    default:
                        /* 10xx xxxx, 1111 xxxx */
                        throw new System.Exception("malformed input around byte " + count);
                }
            }
            return new String(chararr, 0, chararr_count);
        }
    }
}
