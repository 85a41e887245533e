using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Services;

namespace IxtaDex.Shared.HelperClasses
{
    public class FileHelper
    {
        /// <summary>
        /// Downloads the file at path (an address, or a route under the base address) into the
        /// folder and gives back where it was saved; an empty string when it could not be had.
        /// </summary>
        public string DownloadDORVARIOFile(string path, string folder)
        {
            if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(folder))
                return string.Empty;

            try
            {
                string url = ApiHttp.Url(path);
                string fileName = Path.GetFileName(new Uri(url).LocalPath);
                if (string.IsNullOrEmpty(fileName))
                    fileName = "download_" + DateTime.Now.ToString("yyyyMMddHHmmss");

                byte[] bytes = Task.Run(async () =>
                {
                    using (var client = ApiHttp.CreateClient())
                    using (var response = await client.GetAsync(url))
                        return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : null;
                }).GetAwaiter().GetResult();

                if (bytes == null)
                    return string.Empty;

                Directory.CreateDirectory(folder);
                string target = Path.Combine(folder, fileName);
                File.WriteAllBytes(target, bytes);
                return target;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is IOException || ex is UriFormatException || ex is UnauthorizedAccessException || ex is TaskCanceledException)
            {
                AppLog.Write(ex);
                return string.Empty;
            }
        }
    }
}
