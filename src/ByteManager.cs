/*
 * Converts shorts, ints, floats, strings and Unity vector, quaternion and color values to and from
 * byte arrays. Numbers go through BitConverter, so byte order follows the running machine.
 * Composite values are packed as consecutive 4-byte floats in component order. Each Decode method
 * reads the same offsets its Encode counterpart writes. Awake publishes the component as a static
 * instance.
 */
using UnityEngine;
using System;
using System.Text;

public class ByteManager : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component wakes; if several instances exist, the
    /// last one to wake replaces the others.
    /// </summary>
    public static ByteManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public byte[] EncodeShort(short inShort)
    {
        return BitConverter.GetBytes(inShort);
    }

    public byte[] EncodeInteger(int inInt)
    {
        return BitConverter.GetBytes(inInt);
    }

    public byte[] EncodeFloat(float inFloat)
    {
        return BitConverter.GetBytes(inFloat);
    }

    public byte[] EncodeString(string inString)
    {
        UTF8Encoding utf8 = new UTF8Encoding();
        // Measures the UTF-8 length first so the output array is exactly sized; an empty string
        // yields an empty array and a null string throws.
        int byteCount = utf8.GetByteCount(inString);
        byte[] outBytes = new byte[byteCount];

        Buffer.BlockCopy(utf8.GetBytes(inString), 0, outBytes, 0, byteCount);

        return outBytes;
    }

    public byte[] EncodeVector2(Vector2 inObject)
    {
        // Two 4-byte floats: x fills bytes 0-3 and y fills bytes 4-7.
        byte[] buffer1 = new byte[2 * sizeof(float)];
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.x), 0, buffer1, 0, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.y), 0, buffer1, 4, 4);
        return buffer1;
    }

    public byte[] EncodeVector3(Vector3 inObject)
    {
        // For (1, 2, 3), x occupies bytes 0-3, y 4-7 and z 8-11, 12 bytes in all, the offsets
        // DecodeVector3 reads.
        byte[] buffer1 = new byte[3 * sizeof(float)];
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.x), 0, buffer1, 0, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.y), 0, buffer1, 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.z), 0, buffer1, 8, 4);
        return buffer1;
    }

    public byte[] EncodeVector4(Vector4 inObject)
    {
        byte[] buffer1 = new byte[4 * sizeof(float)];
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.x), 0, buffer1, 0, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.y), 0, buffer1, 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.z), 0, buffer1, 8, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.w), 0, buffer1, 12, 4);
        return buffer1;
    }

    /// <summary>
    /// Same layout as EncodeVector4 with w last; declared without an access modifier, so it is
    /// private.
    /// </summary>
    byte[] EncodeQuaternion(Quaternion inObject)
    {
        byte[] buffer1 = new byte[4 * sizeof(float)];
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.x), 0, buffer1, 0, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.y), 0, buffer1, 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.z), 0, buffer1, 8, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.w), 0, buffer1, 12, 4);
        return buffer1;
    }

    public byte[] EncodeColor(Color inObject)
    {
        // Channels are stored in r, g, b, a order as full floats, not as 0-255 bytes.
        byte[] buffer1 = new byte[4 * sizeof(float)];
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.r), 0, buffer1, 0, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.g), 0, buffer1, 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.b), 0, buffer1, 8, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(inObject.a), 0, buffer1, 12, 4);
        return buffer1;
    }

    /// <summary>
    /// Reads only the first 4 bytes; extra bytes are ignored and a shorter array makes BitConverter
    /// throw.
    /// </summary>
    public int DecodeInteger(byte[] inBytes)
    {
        return BitConverter.ToInt32(inBytes, 0);
    }

    public float DecodeSingle(byte[] inBytes)
    {
        return BitConverter.ToSingle(inBytes, 0);
    }

    public string DecodeString(byte[] inBytes)
    {
        // Decodes the whole array, so the caller must pass exactly the string's bytes.
        return System.Text.Encoding.UTF8.GetString(inBytes);
    }

    public Vector2 DecodeVector2(byte[] inBytes)
    {
        // Offsets 0 and 4 mirror EncodeVector2, so the input needs at least 8 bytes.
        return new Vector2() { x = BitConverter.ToSingle(inBytes, 0), y = BitConverter.ToSingle(inBytes, 4) };
    }

    public Vector3 DecodeVector3(byte[] inBytes)
    {
        return new Vector3() { x = BitConverter.ToSingle(inBytes, 0), y = BitConverter.ToSingle(inBytes, 4), z = BitConverter.ToSingle(inBytes, 8) };
    }

    public Vector4 DecodeVector4(byte[] inBytes)
    {
        return new Vector4() { x = BitConverter.ToSingle(inBytes, 0), y = BitConverter.ToSingle(inBytes, 4), z = BitConverter.ToSingle(inBytes, 8), w = BitConverter.ToSingle(inBytes, 12) };
    }

    Quaternion DecodeQuaternion(byte[] inBytes)
    {
        return new Quaternion() { x = BitConverter.ToSingle(inBytes, 0), y = BitConverter.ToSingle(inBytes, 4), z = BitConverter.ToSingle(inBytes, 8), w = BitConverter.ToSingle(inBytes, 12) };
    }

    public Color DecodeColor(byte[] inBytes)
    {
        // Reads 16 bytes in the r, g, b, a order written by EncodeColor.
        return new Color() { r = BitConverter.ToSingle(inBytes, 0), g = BitConverter.ToSingle(inBytes, 4), b = BitConverter.ToSingle(inBytes, 8), a = BitConverter.ToSingle(inBytes, 12) };
    }
}
