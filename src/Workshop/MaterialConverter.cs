/*
 * Packs a Vector2 scale into 12 little-endian bytes, with x at offset 0, y at 4 and the format
 * version at 8, and reads those same offsets back.
 */
using System;
using System.Buffers.Binary;
using UnityEngine;

public class MaterialConverter : MonoBehaviour
{
    public static MaterialConverter instance;

    private const int FORMAT_VERSION = 1;

    private void Awake() => instance = this;

    public byte[] ConvertToBinary(Vector2 scale)
    {
        byte[] bytes = new byte[12];
        BinaryPrimitives.WriteSingleLittleEndian(bytes.AsSpan(0), scale.x);
        BinaryPrimitives.WriteSingleLittleEndian(bytes.AsSpan(4), scale.y);
        BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(8), FORMAT_VERSION);
        return bytes;
    }

    public Vector2 BytesToVector2(byte[] bytes) =>
        new Vector2(BinaryPrimitives.ReadSingleLittleEndian(bytes.AsSpan(0)), BinaryPrimitives.ReadSingleLittleEndian(bytes.AsSpan(4)));

    /// <summary>
    /// BytesToInt(bytes, 8) gives back the version written by ConvertToBinary.
    /// </summary>
    public int BytesToInt(byte[] bytes, int offset) => BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(offset));
}
