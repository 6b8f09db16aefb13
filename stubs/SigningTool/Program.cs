// Stand-in for the local signing tool (a host program that cannot be had here), which
// Services.Start finds in HKEY_CLASSES_ROOT\CAShareDetectInstallTool\shell\open\command and starts
// with its protocol URL. It listens on ws://localhost:12345; a second start, whose port is taken,
// just exits. For each message it appends the JSON to messages.log beside itself and copies the
// document to be signed to signatureFileSavePath/signatureFileName, where the signing editor would
// put the sealed file. It writes nothing to standard output, which Services.Start never reads.
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace SigningTool
{
    public static class Program
    {
        private static readonly object m_lock = new object();

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:12345/");
            try
            {
                listener.Start();
            }
            catch (HttpListenerException)
            {
                return;
            }
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => receive(context));
            }
        }

        /// <summary>
        /// Reads the text messages of one connection until the client closes it.
        /// </summary>
        private static async Task receive(HttpListenerContext AContext)
        {
            try
            {
                WebSocket socket = (await AContext.AcceptWebSocketAsync(null)).WebSocket;
                byte[] buffer = new byte[8192];
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), default);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Done", default);
                        socket.Dispose();
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        sign(Encoding.UTF8.GetString(message.ToArray()));
                        message.SetLength(0);
                    }
                }
            }
            catch (Exception)
            {
                AContext.Response.Abort();
            }
        }

        /// <summary>
        /// Logs the job and puts the document where the signed file is to be saved.
        /// </summary>
        private static void sign(string AJson)
        {
            lock (m_lock)
            {
                File.AppendAllText(Path.Combine(AppContext.BaseDirectory, "messages.log"), AJson + Environment.NewLine);
            }
            try
            {
                JToken document = JObject.Parse(AJson)["keyParameter"]["document"];
                File.Copy((string)document["awaitingSignatureFilePath"],
                    Path.Combine((string)document["signatureFileSavePath"], (string)document["signatureFileName"]), true);
            }
            catch (Exception)
            {
                // A document that cannot be read or saved is only logged.
            }
        }
    }
}
