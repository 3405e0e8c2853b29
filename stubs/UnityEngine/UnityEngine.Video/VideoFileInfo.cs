// Stand-in for the video decoder's file probe (Unity engine, Video): the length and picture size a VideoPlayer reports for a file.
// MP4/MOV (ISO base media): length from the 'mvhd' box (duration / timescale), size from the first track header ('tkhd') with a
// picture; any other existing file: length 0 and no size.
using System;
using System.IO;

namespace UnityEngine.Video
{
    internal sealed class VideoFileInfo
    {
        internal double Length;
        internal int Width;
        internal int Height;

        /// <summary>
        /// Only ISO base media boxes are parsed, so a WebM file gives length 0 and no picture size
        /// here, like any file that can't be read. Unity's VideoPlayer plays WebM and, once
        /// prepared, reports a length and size for it.
        /// </summary>
        internal static VideoFileInfo Read(string path)
        {
            VideoFileInfo info = new VideoFileInfo();
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    info.ReadBoxes(stream, 0, stream.Length, 0);
                }
            }
            catch (Exception)
            {
                // not a readable ISO media file: keep what was found
            }
            return info;
        }

        // Walks the boxes in [start, end): descends into moov/trak, reads mvhd and tkhd.
        void ReadBoxes(FileStream stream, long start, long end, int depth)
        {
            long position = start;
            byte[] header = new byte[16];
            while (position + 8 <= end && depth < 4)
            {
                stream.Position = position;
                if (stream.Read(header, 0, 8) < 8)
                {
                    return;
                }
                long size = ReadUInt32(header, 0);
                string type = System.Text.Encoding.ASCII.GetString(header, 4, 4);
                int headerSize = 8;
                if (size == 1)
                {
                    if (stream.Read(header, 8, 8) < 8)
                    {
                        return;
                    }
                    size = (long)((ulong)ReadUInt32(header, 8) << 32 | (ulong)ReadUInt32(header, 12));
                    headerSize = 16;
                }
                else if (size == 0)
                {
                    size = end - position;
                }
                if (size < headerSize || position + size > end)
                {
                    return;
                }
                long body = position + headerSize;
                if (type == "moov" || type == "trak")
                {
                    ReadBoxes(stream, body, position + size, depth + 1);
                }
                else if (type == "mvhd")
                {
                    ReadMovieHeader(stream, body, size - headerSize);
                }
                else if (type == "tkhd" && Width == 0)
                {
                    ReadTrackHeader(stream, body, size - headerSize);
                }
                position += size;
            }
        }

        void ReadMovieHeader(FileStream stream, long body, long length)
        {
            byte[] d = ReadBytes(stream, body, (int)Math.Min(length, 32));
            if (d.Length < 20)
            {
                return;
            }
            long timescale, duration;
            if (d[0] == 1)
            {
                if (d.Length < 32)
                {
                    return;
                }
                timescale = ReadUInt32(d, 20);
                duration = (long)((ulong)ReadUInt32(d, 24) << 32 | (ulong)ReadUInt32(d, 28));
            }
            else
            {
                timescale = ReadUInt32(d, 12);
                duration = ReadUInt32(d, 16);
            }
            if (timescale > 0)
            {
                Length = (double)duration / timescale;
            }
        }

        void ReadTrackHeader(FileStream stream, long body, long length)
        {
            byte[] d = ReadBytes(stream, body, (int)Math.Min(length, 96));
            int offset = d.Length > 0 && d[0] == 1 ? 88 : 76;
            if (d.Length < offset + 8)
            {
                return;
            }
            Width = (int)(ReadUInt32(d, offset) >> 16);
            Height = (int)(ReadUInt32(d, offset + 4) >> 16);
            if (Width == 0 || Height == 0)
            {
                Width = Height = 0;
            }
        }

        static byte[] ReadBytes(FileStream stream, long position, int count)
        {
            byte[] d = new byte[Math.Max(0, count)];
            stream.Position = position;
            int read = stream.Read(d, 0, d.Length);
            if (read < d.Length)
            {
                Array.Resize(ref d, read);
            }
            return d;
        }

        static long ReadUInt32(byte[] d, int i)
        {
            return ((long)d[i] << 24) | ((long)d[i + 1] << 16) | ((long)d[i + 2] << 8) | d[i + 3];
        }
    }
}
