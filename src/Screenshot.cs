using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

/// <summary>
/// The screenshot object of GuiBasePrefabs (GuiBase.TakeScreenshot). Nothing is rendered here, so
/// the picture saved is a blank (black) PNG of the screen's size, in the current directory.
/// </summary>
public class Screenshot : MonoBehaviour
{
    public void StartScreenshot()
    {
        string path = Path.GetFullPath(string.Format("Screenshot_{0:yyyy-MM-dd_HH-mm-ss}.png", DateTime.Now));
        File.WriteAllBytes(path, BlankPng(Screen.width, Screen.height));
        Debug.Log("Screenshot saved: " + path);
    }

    static byte[] BlankPng(int width, int height)
    {
        MemoryStream pixels = new MemoryStream();
        using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        {
            byte[] row = new byte[1 + width * 3]; // filter type 0, then RGB 0,0,0 pixels
            for (int y = 0; y < height; y++)
            {
                zlib.Write(row, 0, row.Length);
            }
        }
        byte[] header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8; // bit depth
        header[9] = 2; // colour type RGB
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        WriteChunk(png, "IHDR", header);
        WriteChunk(png, "IDAT", pixels.ToArray());
        WriteChunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    /// <summary>
    /// Length, type, data, then the CRC-32 of type and data.
    /// </summary>
    static void WriteChunk(Stream png, string type, byte[] data)
    {
        byte[] chunk = new byte[12 + data.Length];
        BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
        data.CopyTo(chunk, 8);
        uint crc = 0xFFFFFFFF;
        for (int i = 4; i < 8 + data.Length; i++)
        {
            crc ^= chunk[i];
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
        }
        BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(8 + data.Length), ~crc);
        png.Write(chunk, 0, chunk.Length);
    }
}
