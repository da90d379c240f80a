/*
 * Applies an RC4-style key stream to file bytes: the whole file at once, in chunks in place, or
 * from a stream into the output file. The key is the UTF-8 bytes of the constructor's string, and
 * one path serves as both input and output. XOR with the same key stream undoes itself, so Decrypt
 * simply calls Encrypt. The shared data field holds the current buffer, which Encrypt changes in
 * place, so calls on one instance must not overlap.
 */
using System;
using System.IO;
using System.Text;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.VideoEncryption
{
    public class RC4Alt
    {

        /// <summary>
        /// ChunkSize is 100 times EncryptChunkSize (12800 = 100 × 128). Every full chunk therefore
        /// starts at a multiple of 128, and the chunked file methods give the same bytes as the
        /// whole-file method.
        /// </summary>
        public const int ChunkSize = 12800;
        public const int EncryptChunkSize = 128;

        private byte[] data;
        private string FilePath;
        private string _outputFilePath;
        private byte[] password;

        public RC4Alt(string KEY, string File_Path)
        {
            // An empty key makes Encrypt throw on the modulus by password.Length, and the calling
            // method logs that exception.
            password = Encoding.UTF8.GetBytes(KEY);
            FilePath = File_Path;
            _outputFilePath = File_Path;
        }

        public void EncryptDecryptV2()
        {
            try
            {
                // The whole file is held in memory, transformed, and written back over the same
                // path.
                data = File.ReadAllBytes(FilePath);
                Decrypt();
                File.WriteAllBytes(_outputFilePath, data);
            }
            catch (Exception ex)
            {
                InsightsLogHandler.WriteErrorToInsights("rc4alt encryptdecryptv2", ex, LogSecurity.Extended);
            }
        }

        public void StartEncryptByChunks()
        {
            try
            {
                using (FileStream file = new FileStream(FilePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    long currentPosition = 0;

                    // Each pass reads up to 12800 bytes at the current position, transforms them,
                    // seeks back and writes the same count over them. For example, a 30000-byte
                    // file takes passes of 12800, 12800 and 4400 bytes.
                    while (currentPosition < file.Length)
                    {
                        Byte[] buffer = new Byte[ChunkSize];
                        file.Seek(currentPosition, SeekOrigin.Begin);
                        int readByteCount = file.Read(buffer, 0, ChunkSize);

                        if (readByteCount <= 0)
                            break;

                        // Trimming the buffer keeps Encrypt from transforming bytes beyond those
                        // actually read.
                        Array.Resize(ref buffer, readByteCount);

                        data = buffer;
                        Encrypt();

                        file.Seek(currentPosition, SeekOrigin.Begin);
                        file.Write(data, 0, readByteCount);

                        currentPosition += readByteCount;
                    }
                }
            }
            catch (Exception ex)
            {
                InsightsLogHandler.WriteErrorToInsights("rc4alt startencryptbychunks", ex, LogSecurity.Extended);
            }
        }

        /// <summary>
        /// The same loop as StartEncryptByChunks but calling Decrypt, which produces the same
        /// bytes.
        /// </summary>
        public void StartDecryptByChunks()
        {
            try
            {
                using (FileStream file = new FileStream(FilePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    long currentPosition = 0;

                    while (currentPosition < file.Length)
                    {
                        Byte[] buffer = new Byte[ChunkSize];
                        file.Seek(currentPosition, SeekOrigin.Begin);
                        int readByteCount = file.Read(buffer, 0, ChunkSize);

                        if (readByteCount <= 0)
                            break;

                        Array.Resize(ref buffer, readByteCount);

                        data = buffer;
                        Decrypt();

                        file.Seek(currentPosition, SeekOrigin.Begin);
                        file.Write(data, 0, readByteCount);

                        currentPosition += readByteCount;
                    }
                }
            }
            catch (Exception ex)
            {
                InsightsLogHandler.WriteErrorToInsights("rc4alt startdecryptbychunks", ex, LogSecurity.Extended);
            }
        }

        public void StartDecryptNetworkstreamByChunks(Stream networkStream, long networkStreamLength)
        {
            try
            {
                long currentPosition = 0;
                int readByteCount = 0;

                // OpenOrCreate does not truncate, so if an existing file is longer than
                // networkStreamLength, its bytes past that length stay as they were.
                using (FileStream destinationFile = new FileStream(_outputFilePath, FileMode.OpenOrCreate))
                {

                    while (currentPosition < networkStreamLength)
                    {

                        Byte[] buffer = new Byte[ChunkSize];
                        // Asks for at most the smaller of ChunkSize and the bytes still expected,
                        // for example 4400 when 4400 remain. currentPosition advances only by the
                        // bytes that actually arrived.
                        readByteCount = networkStream.Read(buffer, 0, (int)(networkStreamLength - currentPosition > ChunkSize ? ChunkSize : networkStreamLength - currentPosition));

                        // A read of zero ends the loop early, which leaves the output shorter than
                        // networkStreamLength.
                        if (readByteCount <= 0)
                            break;

                        Array.Resize(ref buffer, readByteCount);

                        data = buffer;
                        Decrypt();

                        destinationFile.Seek(currentPosition, SeekOrigin.Begin);
                        destinationFile.Write(data, 0, readByteCount);

                        currentPosition += readByteCount;
                    }
                }
            }
            catch (Exception ex)
            {
                InsightsLogHandler.WriteErrorToInsights("rc4al startdecrpytnetworkstream by chunks", ex, LogSecurity.Extended);
            }
        }

        // The key stream restarts every EncryptChunkSize bytes, so chunks that are
        // multiples of EncryptChunkSize give the same result as the whole file.
        private void Encrypt()
        {
            // Key scheduling: the box starts as 0 to 255 and is shuffled by cycling through the
            // key bytes. With a 3-byte key, box index i uses key byte i % 3.
            byte[] box = new byte[256];
            for (int i = 0; i < 256; i++)
                box[i] = (byte)i;

            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + box[i] + password[i % password.Length]) % 256;
                byte swap = box[i];
                box[i] = box[j];
                box[j] = swap;
            }

            // Only 128 key-stream bytes are generated, and data byte k is XORed with key-stream
            // byte k % 128. For example, data bytes 0, 128 and 256 all use the same key-stream
            // byte.
            byte[] keyStream = new byte[EncryptChunkSize];
            for (int k = 0, i = 0, j = 0; k < EncryptChunkSize; k++)
            {
                i = (i + 1) % 256;
                j = (j + box[i]) % 256;
                byte swap = box[i];
                box[i] = box[j];
                box[j] = swap;
                keyStream[k] = box[(box[i] + box[j]) % 256];
            }

            for (int k = 0; k < data.Length; k++)
                data[k] ^= keyStream[k % EncryptChunkSize];
        }

        private void Decrypt()
        {
            Encrypt();
        }

    }
}
