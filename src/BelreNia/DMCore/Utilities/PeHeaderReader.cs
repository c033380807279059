using System;
using System.IO;

namespace BelreNia.DMCore.Utilities
{
    /// <summary>
    /// Reads the headers of a PE file (PE32 or PE32+); throws on a file that is not PE.
    /// </summary>
    public sealed class PeHeaderReader
    {
        public struct IMAGE_FILE_HEADER
        {
            public uint TimeDateStamp;
        }

        public struct IMAGE_OPTIONAL_HEADER32
        {
            public uint CheckSum;
        }

        public struct IMAGE_OPTIONAL_HEADER64
        {
            public uint CheckSum;
        }

        public PeHeaderReader(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                // "MZ", then the offset of the "PE\0\0" signature at 0x3C.
                if (reader.ReadUInt16() != 0x5A4D)
                    throw new BadImageFormatException("No DOS header", path);
                reader.BaseStream.Seek(0x3C, SeekOrigin.Begin);
                reader.BaseStream.Seek(reader.ReadUInt32(), SeekOrigin.Begin);
                if (reader.ReadUInt32() != 0x00004550)
                    throw new BadImageFormatException("No PE signature", path);

                // File header: Machine and NumberOfSections come before TimeDateStamp, 12 more
                // bytes after it.
                reader.BaseStream.Seek(4, SeekOrigin.Current);
                FileHeader = new IMAGE_FILE_HEADER { TimeDateStamp = reader.ReadUInt32() };
                reader.BaseStream.Seek(12, SeekOrigin.Current);

                // Optional header: CheckSum lies at offset 64 in both layouts.
                ushort magic = reader.ReadUInt16();
                reader.BaseStream.Seek(62, SeekOrigin.Current);
                uint checkSum = reader.ReadUInt32();
                Is32BitHeader = magic == 0x10b;
                if (Is32BitHeader)
                    OptionalHeader32 = new IMAGE_OPTIONAL_HEADER32 { CheckSum = checkSum };
                else if (magic == 0x20b)
                    OptionalHeader64 = new IMAGE_OPTIONAL_HEADER64 { CheckSum = checkSum };
                else
                    throw new BadImageFormatException("Unknown optional header", path);
            }
        }

        public bool Is32BitHeader { get; private set; }

        public IMAGE_FILE_HEADER FileHeader { get; private set; }

        public IMAGE_OPTIONAL_HEADER32 OptionalHeader32 { get; private set; }

        public IMAGE_OPTIONAL_HEADER64 OptionalHeader64 { get; private set; }
    }
}
