/*
 * Runs a line-based TCP server. Start opens the listener and leaves an accept loop running, and
 * that loop gives each connection its own read loop. Each read loop registers a writer for its
 * client, raises MessageReceived for every line until the client closes, then removes the writer.
 * SendAsync writes to a copy of the registered writers. The shared list is locked on each access,
 * since read loops and senders run on different threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DravaFen.Features.Nexus
{
    /// <summary>
    /// The TCP server Nexus clients connect to: it takes any number of connections, tells each line
    /// a client sends, and sends a line to every connected client.
    /// </summary>
    public class NexusTCPServer
    {
        private readonly TcpListener listener;
        /// <summary>
        /// Writers of the clients connected now, added and removed by their read loops and copied
        /// by SendAsync.
        /// </summary>
        private readonly List<StreamWriter> clients = new();

        public NexusTCPServer(IPAddress ip, int port)
        {
            listener = new TcpListener(ip, port);
        }

        public event EventHandler<string>? MessageReceived;

        public void Start()
        {
            listener.Start();
            // The accept loop is not awaited, so Start returns as soon as the listener is
            // listening.
            _ = AcceptAsync();
        }

        public async Task SendAsync(string message)
        {
            StreamWriter[] writers;
            lock (clients)
            {
                // Copying under the lock lets the writes below run outside it, so a slow client
                // does not hold up clients joining or leaving.
                writers = clients.ToArray();
            }

            foreach (StreamWriter writer in writers)
            {
                try
                {
                    // A writer whose connection has failed or been disposed is skipped; it leaves
                    // the list when its read loop ends.
                    await writer.WriteLineAsync(message);
                }
                catch (Exception e) when (e is IOException or ObjectDisposedException)
                {
                    // The client went away.
                }
            }
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                // Each read loop runs without being awaited, so the next accept starts at once.
                _ = ReadAsync(await listener.AcceptTcpClientAsync());
            }
        }

        private async Task ReadAsync(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                using StreamReader reader = new(stream);
                // AutoFlush sends each line as soon as WriteLineAsync completes, so SendAsync
                // needs no flush.
                StreamWriter writer = new(stream) { AutoFlush = true };
                lock (clients)
                {
                    clients.Add(writer);
                }

                try
                {
                    string? line;
                    // ReadLineAsync returns null when the client closes its side, which ends the
                    // loop normally.
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        // Handlers run on this read loop, so the next line from this client is
                        // read only after the handler returns; an async handler returns at its
                        // first await.
                        MessageReceived?.Invoke(this, line);
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
                finally
                {
                    lock (clients)
                    {
                        // Runs on a normal close and after an IOException alike, so a client that
                        // has gone is not written to again.
                        clients.Remove(writer);
                    }
                }
            }
        }
    }
}
