using System;
using System.IO;

namespace IxtaDex.Shared.Utils
{
    public class SaveCertificatePDFFile
    {
        /// <summary>
        /// Saves the certificate's PDF bytes as a new file in the app's documents folder and
        /// gives back its path.
        /// </summary>
        public string Convert(byte[] pdfBytes)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (string.IsNullOrEmpty(folder))
                folder = Path.GetTempPath();
            Directory.CreateDirectory(folder);

            string path = Path.Combine(folder, "Certificate_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".pdf");
            File.WriteAllBytes(path, pdfBytes);
            return path;
        }
    }
}
