/*
 * Works out the output path for a video and passes it to CryptoBase.Dec. Normally the output sits
 * beside the input, with DecryptionPrefix added to the front of its file name.
 */
using System;
using System.IO;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.UI
{
    public class DecryptionHandler
    {
        public DecryptionHandler()
        {
        }

        public static void DecryptVideoFile(string encryptedFileName, string password, string salt)
        {
            try
            {
                string decryptedFileName = "";

                // When the given name itself starts with the prefix, that name becomes the output
                // and the prefix is stripped off to get the input, and any existing output is
                // deleted first. StartsWith tests the whole string, so a full path only matches
                // when the path itself begins with the prefix.
                if (encryptedFileName.StartsWith(CryptoBase.DecryptionPrefix))
                {
                    InsightsLogHandler.WriteErrorToInsights("burada olmasi beklenmeyen dir mesaj var. encrypted filename = decryption prefix. new filecopy alinmali", new System.Exception("demekir"));
                    decryptedFileName = encryptedFileName;
                    encryptedFileName = encryptedFileName.Remove(0, CryptoBase.DecryptionPrefix.Length);

                    InsightsLogHandler.WriteErrorToInsights($"yeniden ayarlasan encryptedfilename:{encryptedFileName}");

                    // Bu file silinmeli.
                    if(File.Exists(decryptedFileName))
                    {
                        InsightsLogHandler.WriteErrorToInsights($"dec_ file silinecek cunku encryp file ile karismis. dec file path:{decryptedFileName}");
                        File.Delete(decryptedFileName);
                    }
                }
                else
                {
                    // For example, /v/clip.mp4 becomes /v/dec_clip.mp4.
                    decryptedFileName = Path.Combine(Path.GetDirectoryName(encryptedFileName), CryptoBase.DecryptionPrefix + Path.GetFileName(encryptedFileName));
                }

                CryptoBase.Dec(encryptedFileName, decryptedFileName, password, salt);
            }
            catch (Exception ex)
            {
                InsightsLogHandler.WriteErrorToInsights("Decryption hatasi", ex);
            }
        }
    }
}
