using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

///Encrypt or decrypt files.
using Obvebex.HaSrvReg;


namespace Obvebex.Common.Core
{
  /// <summary>
  /// Wraps DPAPI (ProtectedData): data protected with CurrentUser scope can only be unprotected by
  /// the same Windows user, so encrypted files are not portable between accounts.
  /// </summary>
  public class CHaCryptographySrv: CHaBase
  {
    /**
     * Encrypt all the bytes in the supplied file. The encrypted form of the file is written to the file specified.
     * The OutFile has to be with full path
     **/
    public static int EncryptFileDataToFile(string inFile, string outFile)
    {
      return EncryptDataToFile(inFile, null, DataProtectionScope.CurrentUser, outFile);
    }

    /**
     * Encrypt the string to file
     **/
    public static int EncryptStringDataToFile(string inStr, string outFile)
    {
      // ASCII encoding turns every non-ASCII character into '?', so such text does not survive a
      // round trip through this method.
      return EncryptDataToFile(Encoding.ASCII.GetBytes(inStr), null, DataProtectionScope.CurrentUser, outFile);
    }

    /**
     * Encrypts the bytes in the supplied file to output file.
     **/
    public static int EncryptDataToFile(string inFile, byte[] entropy, DataProtectionScope scope, string outFile)
    {
      if (!File.Exists(inFile))
      {
        throw new FileNotFoundException("Error: file does not exist.");
      }
      return EncryptDataToFile(File.ReadAllBytes(inFile), entropy, scope, outFile);
    }

    /**
     * Encrypts the bytes and writes them to the output file.
     **/
    public static int EncryptDataToFile(byte[] buffer, byte[] entropy, DataProtectionScope scope, string outFile)
    {
      // The old output is deleted before writing so a shorter ciphertext cannot leave stale
      // trailing bytes from a previous, longer file.
      if (File.Exists(outFile))
      {
        File.Delete(outFile);
      }
      using (FileStream stream = new FileStream(outFile, FileMode.OpenOrCreate, FileAccess.Write))
      {
        return EncryptDataToStream(buffer, entropy, scope, stream);
      }

    }

    /**
     * Encrypts all the bytes in the supplied file and writes them to the specified stream.
     **/
    public static int EncryptDataToStream(string file, byte[] entropy, DataProtectionScope scope, Stream s)
    {
      if (!File.Exists(file))
      {
        throw new FileNotFoundException("Error: file does not exist.");
      }
      return EncryptDataToStream(File.ReadAllBytes(file), entropy, scope, s);
    }

    /**
     * Encrypts all the bytes in the supplied buffer and writes them to the specified stream.
     **/
    public static int EncryptDataToStream(byte[] buffer, byte[] entropy, DataProtectionScope scope, Stream s)
    {
      if (buffer == null)
      {
        throw new ArgumentNullException("buffer");
      }

      // An empty buffer is rejected here rather than producing an empty file that the decrypt side
      // would refuse with a zero-length error.
      if (buffer.Length == 0)
      {
        throw new ArgumentException("The buffer length was 0.", "buffer");
      }

      if (s == null)
      {
        throw new ArgumentNullException("s");
      }
      int length = 0;

      byte[] encryptedData = ProtectedData.Protect(buffer, entropy, scope);

      // Returns 0 when the stream is not writable, so callers must treat 0 as nothing written
      // rather than as an exception.
      if (s.CanWrite && encryptedData != null)
      {
        s.Write(encryptedData, 0, encryptedData.Length);
        length = encryptedData.Length;
      }
      return length;
    }

    /**
     * Decrypts the specified file and writes the resulting data to the specified file.
     **/
    public static bool DecryptDataFromFile(string outFile, string inFile)
    {
      return DecryptDataFromFile(outFile, null, DataProtectionScope.CurrentUser, inFile);
    }

    /**
     * Decrypts the specified file and writes the resulting data to the specified file.
     **/
    public static bool DecryptDataFromFile(string outFile, byte[] entropy, DataProtectionScope scope, string inFile)
    {
      if (!File.Exists(inFile))
      {
        throw new FileNotFoundException("Error: Encrypted file does not exist.");
      }

      // The whole file length is passed on, so the file must hold exactly one protected blob; the
      // cast to int limits it to about 2 GB.
      using (FileStream stream = new FileStream(inFile, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        return DecryptDataFromStream(outFile, entropy, scope, stream, (int)stream.Length);
      }
    }

    /**
     * Decrypts the bytes in the specified file and returns them.
     **/
    public static byte[] DecryptDataFromFile(byte[] entropy, DataProtectionScope scope, string inFile)
    {
      if (!File.Exists(inFile))
      {
        throw new FileNotFoundException("Error: file does not exist.");
      }

      using (FileStream stream = new FileStream(inFile, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        return DecryptDataFromStream(entropy, scope, stream, (int)stream.Length);
      }
    }

    /**
    * Decrypts the specified stream (use length 0 to use entire stream) to the given file.
    **/
    public static bool DecryptDataFromStream(string outFile, byte[] entropy, DataProtectionScope scope, Stream s, int length)
    {
      // The target file is removed before decryption, so if Unprotect throws (wrong user, scope or
      // entropy) the old output is already gone.
      if (File.Exists(outFile))
      {
        File.Delete(outFile);
      }
      byte[] outData = DecryptDataFromStream(entropy, scope, s, length);
      File.WriteAllBytes(outFile, outData);
      return true;
    }


    /**
     * Decrypts the specified stream (use length 0 to use entire stream).
     **/
    public static byte[] DecryptDataFromStream(byte[] entropy, DataProtectionScope scope, Stream s, int length)
    {
      if (s == null)
      {
        throw new ArgumentNullException("s");
      }
      // Despite the summary, a length of 0 is rejected here; callers must pass the exact number of
      // bytes to read.
      if (length <= 0)
      {
        throw new ArgumentException("The given length was 0.", "length");
      }
      byte[] inBuffer = new byte[length];
      byte[] outBuffer;
      if (s.CanRead)
      {
        // Read is repeated until the requested bytes arrive; a stream that ends early
        // leaves zeros and Unprotect will then fail.
        int offset = 0;
        while (offset < length)
        {
          int read = s.Read(inBuffer, offset, length - offset);
          if (read == 0)
          {
            break;
          }
          offset += read;
        }
        outBuffer = ProtectedData.Unprotect(inBuffer, entropy, scope);
      }
      else
      {
        throw new IOException("Could not read the stream.");
      }
      return outBuffer;
    }

    /**
     * Create random entropy.
     **/
    public static byte[] CreateRandomEntropy()
    {
      // Create a byte array to hold the random value.
      byte[] entropy = new byte[16];

      // Create a random number generator.
      // Fill the array with a random value.
      using (RandomNumberGenerator RNG = RandomNumberGenerator.Create())
      {
        // The 16 random bytes must be stored by the caller; decrypting requires the same entropy
        // array that was used to encrypt.
        RNG.GetBytes(entropy);
      }
      return entropy;
    }

  }

}
