/*
 * Encode XORs a string's UTF-8 bytes with a key repeated by index, then Base64-encodes them.
 * Decode Base64-decodes and applies the same XOR, which undoes itself.
 */
using System;
using System.Text;

public static class B64X
{
  static readonly byte[] key = Encoding.UTF8.GetBytes("B64X-tank");
  
  public static string Encode(string value)
  {
    return Convert.ToBase64String(xor(Encoding.UTF8.GetBytes(value)));
  }
  
  public static string Decode(string value)
  {
    return Encoding.UTF8.GetString(xor(Convert.FromBase64String(value)));
  }
  
  static byte[] xor(byte[] data)
  {
    for (int i = 0; i < data.Length; i++)
      data[i] ^= key[i % key.Length];
    return data;
  }
}
