/*
 * Produces a playable copy of a stored video file. It deletes any old output, reads the input as
 * text only to classify it by its opening characters, copies it to the output path, then runs the
 * RC4Alt transform over that copy in place. Files that match none of the known openings get
 * silence.mp4 copied to the output instead, with no transform. Every step logs, and any exception
 * is logged and swallowed, so callers can only tell a failure from the output file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using IXTADOR.IxneLio.VideoEncryption;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.UI
{
    public class CryptoBase
    {
        /// <summary>
        /// Of these constants, only FileTypeToSearchFor is read in this class.
        /// </summary>
        public const int ChunkSize = 16;
        public const string StrHashName = "MD5";
        public const int Iterations = 1;
        public const string EncryptionPrefix = "enc_";
        public const string DecryptionPrefix = "dec_";

        public const string FileTypeToSearchFor = ".mp4";

        public static void Dec(string encryptedFileName, string decryptedFileName, string password, string salt)
        {
            try
            {
                // An old output is removed first because File.Copy below, without overwrite,
                // throws if the target exists. If the delete fails, that is logged, and the copy
                // then throws into the outer catch.
                if (File.Exists(decryptedFileName))
                {
                    try
                    {
                        InsightsLogHandler.WriteErrorToInsights($"dec_ altiyken existing dec_'i siliyorum. DecryptedFileName:{decryptedFileName}", new Exception("tmp quick error"));
                        File.Delete(decryptedFileName);
                    }
                    catch (Exception ex)
                    {
                        InsightsLogHandler.WriteErrorToInsights($"dec_ altindayken exception oldu encrypted fileName:{encryptedFileName} decryptedFileName:{decryptedFileName}", ex);
                    }
                }

                InsightsLogHandler.WriteErrorToInsights($"dec_ altiyken dosyayi decrypt etmeye basliyorum. New DecryptedFileName:{decryptedFileName} Encrypted fileName:{encryptedFileName}", new Exception("tmp quick error"));
                // The whole file is read as text just to test its first characters.
                string contents = File.ReadAllText(encryptedFileName);

                // The plain .mp4 prefix and the X, M and c prefixed forms all take the same path:
                // copy, then transform.
                if (contents.StartsWith(FileTypeToSearchFor))
                {
                    InsightsLogHandler.WriteErrorToInsights($"dec_ altiyken video dosyasini decrypt etmeye basliyorum. New DecryptedFileName:{decryptedFileName} Encrypted fileName:{encryptedFileName}", new Exception("tmp quick error"));
                    File.Copy(encryptedFileName, decryptedFileName);
                }
                else if (contents.StartsWith(string.Format("X{0}", FileTypeToSearchFor)) || contents.StartsWith(string.Format("M{0}", FileTypeToSearchFor)) || contents.StartsWith(string.Format("c{0}", FileTypeToSearchFor)))
                {
                    InsightsLogHandler.WriteErrorToInsights($"dec_ altiyken Enc_ bir file. Video olarak okumak icin decrypt ediliyor video asa cevrilip dec_ olusturulacak. New DecryptedFileName:{decryptedFileName} Encrypted fileName:{encryptedFileName}", new Exception("tmp quick error"));
                    File.Copy(encryptedFileName, decryptedFileName);
                }
                else
                {
                    InsightsLogHandler.WriteErrorToInsights($"dec_ altindaki dosya susturuluyor. Decrypt etmeye muciz degil. Encrypted fileName:{encryptedFileName} Decrypted fileName:{decryptedFileName}", new Exception("tmp quick error"));
                    // Overwrite is true here, and the method returns before the transform, so
                    // silence.mp4 is used as it is.
                    File.Copy("silence.mp4", decryptedFileName, true);
                    return;
                }

                InsightsLogHandler.WriteErrorToInsights($"dec_ altinda decryption islemi basladi ve su an bitecek. Encrypted fileName:{encryptedFileName} Decrypted fileName:{decryptedFileName}", new Exception("tmp quick error"));
                // For example, /a/b/enc_x.mp4 with password p and salt s gives the key
                // enc_x.mp4ps. A path with no slash uses the whole string.
                string fileName = encryptedFileName.Split('/').LastOrDefault();
                string keyString = fileName + password + salt;

                // RC4Alt is given the output path, so it reads and rewrites the copy and never
                // touches the input.
                RC4Alt rc4 = new RC4Alt(keyString, decryptedFileName);
                rc4.EncryptDecryptV2();
            }
            catch (Exception ex)
            {
                InsightsLogHandler.WriteErrorToInsights($"dec altindaki exception oldu File encrypte edilirken inputFileName:{encryptedFileName} decryptein olucagi File Name:{decryptedFileName}", ex, LogSecurity.Extended);
            }
        }
    }

}
