using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DirectModelUpload
{
    /// <summary>
    /// Static wrappers over Windows DPAPI (ProtectedData) that read or write encrypted data from
    /// files and streams.
    /// </summary>
    public class CHaCryptographySrv
    {

        /// <summary>
        /// This method will encrypt the data in inFile using DataProtectionScope.CurrentUser. 
        /// The encrypt data is output to the file <paramref name="outFile"/></paramref>.
        /// </summary>
        /// <param name="inFile">inFile The file used to encrypt data. </param>
        /// <param name="outFile">outFile This can either be the name of the file where the encrypted data is to be output or a stream.. 
        /// If you are encrypting a file based on even or odd.</param>
        /// <returns>return value is the length of the encrypted data</returns>
        public static int EncryptFileDataToFile(string inFile, string outFile)
        {
            // Always uses the current user scope with no entropy.
            return EncryptDataToFile(inFile, null, DataProtectionScope.CurrentUser, outFile);
        }

        /// <summary>
        /// This method will encrypt the data in string inStrData using DataProtectionScope.CurrentUser. 
        /// The encrypt data is output to the file <paramref name="outFile"/></paramref>.
        /// </summary>
        /// <param name="inStr">inStrData The file use to encrypt data. </param>
        /// <param name="outFile">outFile This can either be the name of the file where the encrypted data is to be output or a stream. </param>
        /// <returns>return value is the length of the encrypted data</returns>
        public static int EncryptStringDataToFile(string inStr, string outFile)
        {
            // ASCII turns any non-ASCII character into '?', so such strings do not round-trip.
            return EncryptDataToFile(Encoding.ASCII.GetBytes(inStr), null, DataProtectionScope.CurrentUser, outFile);
        }
        /// <summary>
        /// This method will encrypt the data in inFile using DataProtectionScope.CurrentUser, optional entropy. 
        /// </summary>
        /// <param name="inFile">inFile The file use to encrypt data. </param>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="outFile">outFile This can either be the name of the file where the encrypted data is to be output or a stream.. </param>
        /// <returns>return value is the length of the encrypted data</returns>
        public static int EncryptDataToFile(string inFile, byte[] entropy, DataProtectionScope scope, string outFile)
        {
            if (!File.Exists(inFile))
                throw new FileNotFoundException("Error: file does not exist.");
            return EncryptDataToFile(File.ReadAllBytes(inFile), entropy, scope, outFile);
        }

        /// <summary>
        /// This method will encrypt the data in buffer using DataProtectionScope.CurrentUser, optional entropy. 
        /// </summary>
        /// <param name="buffer">buffer The file use to encrypt data. </param>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="outFile">outFile This can either be the name of the file where the encrypted data is to be output or a stream.. </param>
        /// <returns>return value is the length of the encrypted data</returns>
        public static int EncryptDataToFile(byte[] buffer, byte[] entropy, DataProtectionScope scope, string outFile)
        {
            // The old file is deleted first so a shorter output cannot leave trailing bytes from
            // an earlier write.
            if (File.Exists(outFile))
                File.Delete(outFile);
            using (FileStream s = new FileStream(outFile, FileMode.OpenOrCreate, FileAccess.Write))
            {
                return EncryptDataToStream(buffer, entropy, scope, s);
            }
        }

        /// <summary>
        /// This method will encrypt the data in inFile using DataProtectionScope.CurrentUser, optional entropy. 
        /// </summary>
        /// <param name="inFile">inFile The file use to encrypt data. </param>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="s">s This can either be the name of the file where the encrypted data is to be output or a stream.. </param>
        /// <returns>return value is the length of the encrypted data</returns>
        public static int EncryptDataToStream(string file, byte[] entropy, DataProtectionScope scope, Stream s)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException("Error: file does not exist.");

            return EncryptDataToStream(File.ReadAllBytes(file), entropy, scope, s);
        }

        /// <summary>
        /// This method will encrypt the data in buffer using DataProtectionScope.CurrentUser, optional entropy. 
        /// </summary>
        /// <param name="buffer">buffer The file use to encrypt data. </param>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="s">s This can either be the name of the file where the encrypted data is to be output or a stream.. </param>
        /// <returns>return value is the length of the encrypted data</returns>
        public static int EncryptDataToStream(byte[] buffer, byte[] entropy, DataProtectionScope scope, Stream s)
        {
            // Empty input is rejected because there is nothing to protect.
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            if (buffer.Length == 0)
                throw new ArgumentException("The buffer length was 0.", "buffer");
            if (s == null)
                throw new ArgumentNullException("s");
            int length = 0;
            // Encrypt the data in memory.
            byte[] encData = ProtectedData.Protect(buffer, entropy, scope);
            // Write the encrypted data to a stream.
            if (s.CanWrite && encData != null)
            {
                s.Write(encData, 0, encData.Length);
                length = encData.Length;
            }
            return length;
        }

        /// <summary>
        /// This method will decrypt the data in buffer using DataProtectionScope.CurrentUser, furthermore store it into the file specified in outFile.
        /// </summary>
        /// <param name="outFile"> This is the file name where the decrypted data is to be stored.</param>
        /// <param name="inFile"> This is the file name of the encrypted data for which to be decrypted.</param>
        /// <returns>return success or fail in bool.</returns>
        public static bool DecryptDataFromFile(string outFile, string inFile)
        {
            return DecryptDataFromFile(outFile, null, DataProtectionScope.CurrentUser, inFile);
        }

        /// <summary>
        /// This method will decrypt the data in buffer using DataProtectionScope.CurrentUser, optional entropy, furthermore store it into the 
        /// file specified in <paramref name="outFile">.
        /// </summary>
        /// <param name="outFile"> This is the file name where the decrypted data is to be stored.</param>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="inFile"> This is the file name of the encrypted data for which to be decrypted.</param>
        /// <returns>return success or fail in bool.</returns>
        public static bool DecryptDataFromFile(string outFile, byte[] entropy, DataProtectionScope scope, string inFile)
        {
            if (!File.Exists(inFile))
                throw new FileNotFoundException("Error: Encrypted file does not exist.");
            // Length is cast to int, so files over 2 GB cannot be handled.
            using (FileStream s = new FileStream(inFile, FileMode.Open))
            {
                return DecryptDataFromStream(outFile, entropy, scope, s, (int)s.Length);
            }
        }

        /// <summary>
        /// This method will decrypt the data in buffer using using DataProtectionScope.CurrentUser, optional entropy.
        /// </summary>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="inFile"> This is the file name of the encrypted data for which to be decrypted.</param>
        /// <returns>return success or fail in byte[].</returns>
        public static byte[] DecryptDataFromFile(byte[] entropy, DataProtectionScope scope, string inFile)
        {
            if (!File.Exists(inFile))
                throw new FileNotFoundException("Error: file does not exist.");
            using (FileStream s = new FileStream(inFile, FileMode.Open))
            {
                return DecryptDataFromStream(entropy, scope, s, (int)s.Length);
            }
        }

        /// <summary>
        /// This method will decrypt the data in buffer using DataProtectionScope.CurrentUser, optional entropy, furthermore store it into the 
        /// file specified in <paramref name="outFile">.
        /// </summary>
        /// <param name="outFile"> This is the file name where the decrypted data is to be stored.</param>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="s"> File stream of encrypted data to be decrypted.</param>
        /// <param name="length">Length of encrypted data.</param>
        /// <returns>return success or fail in bool.</returns>
        public static bool DecryptDataFromStream(string outFile, byte[] entropy, DataProtectionScope scope, Stream s, int length)
        {
            // Overwrites any existing output; returns true on success, any failure throws instead
            // of returning false.
            if (File.Exists(outFile))
                File.Delete(outFile);
            byte[] buffer = DecryptDataFromStream(entropy, scope, s, length);
            File.WriteAllBytes(outFile, buffer);
            return true;
        }

        /// <summary>
        /// This method will decrypt the data in buffer using DataProtectionScope.CurrentUser, optional entropy, furthermore store it into the 
        /// file specified in <paramref name="outFile">.
        /// </summary>
        /// <param name="outFile"> This is the file name where the decrypted data is to be stored.</param>
        /// <param name="entropy">entropy An optional additional byte array used to increase the complexity of the encryption, 
        /// or null for no additional complexity.</param>
        /// <param name="scope">scope A DataProtectionScope value that specifies the scope of encryption--for example,. 
        /// current user or local machine.</param>
        /// <param name="s"> File stream of encrypted data to be decrypted.</param>
        /// <param name="length">Length of encrypted data.</param>
        /// <returns>return success or fail in byte[].</returns>
        public static byte[] DecryptDataFromStream(byte[] entropy, DataProtectionScope scope, Stream s, int length)
        {
            if (s == null)
                throw new ArgumentNullException("s");
            // An empty encrypted file throws here rather than returning empty data.
            if (length <= 0)
                throw new ArgumentException("The given length was 0.", "length");
            byte[] inBuffer = new byte[length];
            byte[] outBuffer = null;
            if (s.CanRead)
            {
                // A single Read call is relied on to fill the whole buffer; the returned count is
                // not checked.
                s.Read(inBuffer, 0, (int)length);
                // Unprotect throws CryptographicException when the data came from another user or
                // different entropy.
                outBuffer = ProtectedData.Unprotect(inBuffer, entropy, scope);
            }
            else
            {
                throw new IOException("Could not read the stream.");
            }
            return outBuffer;
        }

        /// <summary>
        /// This method will create random Entropy.
        /// </summary>
        /// <returns>return byte[] as entropy</returns>
        public static byte[] CreateRandomEntropy()
        {
            // Create a byte array to hold the random value.  
            byte[] entropy = new byte[16];
            // Fill the array with a random value.
            using (RandomNumberGenerator RNG = RandomNumberGenerator.Create())
            {
                // Sixteen random bytes; the same array must be kept and passed back to decrypt.
                RNG.GetBytes(entropy);
            }
            // Return the random value.
            return entropy;


        }
    }
}
