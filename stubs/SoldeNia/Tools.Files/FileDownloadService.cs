// Stand-in for the maker's SoldeNiaTools.Files: downloads a file over HTTP, telling its progress
// in percent, and fails when no data arrives for the given time.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeNiaTools.Files
{
    public class FileDownloadService
    {
        public event EventHandler<string> DownloadCompleted;

        public event EventHandler<string> DownloadFailed;

        public event EventHandler<int> ProgressChanged;

        public async Task DownloadFileAsync(string url, string path, TimeSpan timeout)
        {
            try
            {
                using var http = new HttpClient { Timeout = timeout };
                using var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                long? length = response.Content.Headers.ContentLength;
                using (Stream source = await response.Content.ReadAsStreamAsync(), target = File.Create(path))
                {
                    var buffer = new byte[81920];
                    long total = 0;
                    int read;
                    while (true)
                    {
                        using (var stalled = new CancellationTokenSource(timeout))
                        {
                            read = await source.ReadAsync(buffer, stalled.Token);
                        }
                        if (read == 0)
                        {
                            break;
                        }
                        await target.WriteAsync(buffer.AsMemory(0, read));
                        total += read;
                        if (length > 0)
                        {
                            ProgressChanged?.Invoke(this, (int)(total * 100 / length));
                        }
                    }
                }
                DownloadCompleted?.Invoke(this, path);
            }
            catch (Exception e) when (e is HttpRequestException or OperationCanceledException or IOException or UriFormatException or InvalidOperationException)
            {
                DownloadFailed?.Invoke(this, e.Message);
            }
        }
    }
}
