/*
 * Encrypts strings with DES under a key derived from a password, and reverses it. Each ciphertext
 * is a Base64 string holding a random 8-byte IV followed by the encrypted UTF-8 bytes. The IV also
 * serves as the PBKDF2 salt, so TryDecrypt can rebuild the same key from the password alone.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class DESEncryption : IEncryption
{
  /// <summary>
  /// PBKDF2 iteration count; Encrypt and TryDecrypt must use the same value or the derived keys
  /// differ.
  /// </summary>
  const int Iterations = 1000;
  public DESEncryption ()
  {
  }

  public string Encrypt(string plainText, string password)
  {
    if (plainText == null)
      throw new ArgumentNullException("plainText");
    if (String.IsNullOrEmpty(password))
      throw new ArgumentNullException("password");
          
    
    DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
    cryptoProvider.GenerateIV();
    
    Rfc2898DeriveBytes derivedBytes = new Rfc2898DeriveBytes(password, cryptoProvider.IV, Iterations);
    byte[] key = derivedBytes.GetBytes(8);
    using (MemoryStream writer = new MemoryStream())
    {                          
      using (CryptoStream cryptStream = new CryptoStream(writer, cryptoProvider.CreateEncryptor(key, cryptoProvider.IV), CryptoStreamMode.Write))
      {
        // The IV is written to the MemoryStream directly, ahead of any ciphertext, so it stays in
        // clear for decryption. For example, a 5-byte text pads to one 8-byte block, giving 16
        // bytes and 24 Base64 characters.
        writer.Write(cryptoProvider.IV, 0, cryptoProvider.IV.Length);
        
        byte[] buffer = Encoding.UTF8.GetBytes(plainText);                    
        cryptStream.Write(buffer, 0, buffer.Length);        
        cryptStream.FlushFinalBlock();        
        return Convert.ToBase64String(writer.ToArray());        
      }      
    }
  }
  
  public bool TryDecrypt(string cipherText, string password, out string plainText)
  {
    if (String.IsNullOrEmpty(cipherText) || String.IsNullOrEmpty(password))
    {
      plainText = String.Empty;
      return false;
    }
    
    try
    {
      using (MemoryStream reader = new MemoryStream(Convert.FromBase64String(cipherText)))
      {
        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        byte[] IVBytes = new byte[8];        
        // Reads the first 8 bytes back as IV and salt, which leaves the stream positioned at the
        // ciphertext.
        reader.Read(IVBytes, 0, IVBytes.Length);
        
        Rfc2898DeriveBytes derivedBytes = new Rfc2898DeriveBytes(password, IVBytes, Iterations);
        byte[] key = derivedBytes.GetBytes(8);

        using (CryptoStream cryptStream = new CryptoStream(reader, cryptoProvider.CreateDecryptor(key, IVBytes), CryptoStreamMode.Read))
        {
          using (StreamReader streamReader = new StreamReader(cryptStream))
          {
            plainText = streamReader.ReadToEnd();
            return true;
          }
        }
      }
    }
    catch (Exception ex)
    {
      // Any failure, such as malformed Base64 or a padding error from a wrong key, yields false
      // with an empty result instead of throwing.
      Console.WriteLine(ex);
      plainText = String.Empty;
      return false;
    }
  }
}
