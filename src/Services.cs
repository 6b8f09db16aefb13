using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Text;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Windows;

namespace demo
{
    public static class Services
    {
        public static void Start()
        {
            // The full protocol URL is passed as the argument, in the same place the shell would
            // substitute "%1".
            string argument = "CAShareDetectInstallTool://websocket?flag=0";

            String clientname = "CAShareDetectInstallTool";

            String name = clientname + @"\shell\open\command";
            // Reads the handler's open command from HKEY_CLASSES_ROOT. If the protocol is not
            // registered, nothing is started.
            Object info = Registry.ClassesRoot.OpenSubKey(name, false)?.GetValue("");
            if (info == null)
            {
                return;
            }
            // Only the quoted "%1" placeholder is removed, so a command like tool.exe "%1" becomes
            // tool.exe. An unquoted %1 would stay in the file name.
            string value = info.ToString().Replace("\"%1\"", "").Trim();

            // Disposing the Process object only releases its handle; the launched program keeps
            // running.
            using (Process process = new Process())
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.Arguments = argument;
                process.StartInfo.FileName = value;
                process.Start();
            }
            // This blocks the calling thread for two seconds after launch, giving the helper time
            // to start before any later WebSocket connection.
            Task.Delay(TimeSpan.FromSeconds(2)).Wait();
        }
        public static async Task WebSocket(BuildParam buildParam = null)
        {
            try
            {
                // With the default null argument, getJson throws a NullReferenceException, which
                // the catch below prints.
                var msg = buildParam.getJson();
                Console.WriteLine(msg);

                using (var _webSocket = new ClientWebSocket())
                {
                    // A default CancellationToken never cancels, so connect, send and close can
                    // wait indefinitely.
                    var _cancellation = new CancellationToken();
                    string ip = "ws://localhost:12345";
                    await _webSocket.ConnectAsync(new Uri(ip), _cancellation);
                    var message = Encoding.UTF8.GetBytes(msg);

                    // The whole payload is sent as one frame with endOfMessage set, so the
                    // receiver gets a single complete text message.
                    await _webSocket.SendAsync(new ArraySegment<byte>(message), WebSocketMessageType.Text, endOfMessage: true, cancellationToken: _cancellation);
                    // No reply is read; the client starts the close handshake right after sending.
                    await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, statusDescription: "Done", cancellationToken: _cancellation);
                }
            }
            catch (Exception ex)
            {
                // Errors are printed and not rethrown, so the returned task always completes
                // successfully.
                Console.WriteLine(ex.Message);
            }

        }
    }

    /// <summary>
    /// This is a value type, so assigning or passing it copies all seventeen fields.
    /// </summary>
    public struct TAuthInfo
    {
        public string tid;
        public string orgTransactionCode;
        public string personalTransactionCode;
        public string idCardHash;
        public string orgCode;
        public string orgName;
        public string loginUserType;
        public string personalName;
        public string signatureCert;
        public string publicKeyAlgorithm;
        public string telephoneNumber;
        public string idCardType;
        public string orgLicenceType;
        public string caOrgCode;
        public string signatureCertSn;
        public string dataSignatureValue;
        public string signatureData;
    }

    public struct TMessageSignatureInfo
    {
        public string tid;
        public string messageSignatureValue;
        public string signatureMessage;
        public string signatureCertSn;
        public string signatureCert;
        public string publicKeyAlgorithm;
        public string caOrgCode;
        public string signatureUserType;
    }

    public struct TQRCodeInfo
    {
        public string tid;
        public string qrCodeImageBase64;
        public string qrCodeShowText;
        public string qrCodeJumpUrl;
        public string hyperLinkText;
    }

    /// <summary>
    /// Here code is a string, unlike the integer code checks in Program.Main.
    /// </summary>
    public struct TResponeInfo
    {
        public string code;
        public bool success;
        public string msg;
        public string errorCode;
        public string data;
    }

    /// <summary>
    /// Groups per-request values such as nonce, timestamp, authorization and signature alongside
    /// the client credentials and the endpoint URLs.
    /// </summary>
    public struct TCommonParam
    {
        public string fServiceUrl;
        public string fServiceCode;
        public string fFeatureCode;
        public string fNonce;
        public string fAuthorization;
        public string fTimestamp;
        public string fVersion;
        public string fSignature;
        public string fTradingSystemCode;
        public string fClientId;
        public string fClientSecret;
        public string fSignatureSecret;
        public string fBusinessData;
        public string fReponseData;
        public string fCustomHeaders;
        public string fSignatureMessage;
        public string fCallbackRequestUrl;
    }

    public struct TScanResult
    {
        public string tid;
        public string qrCodeType;
        public string scannedStatus;
        public string createTime;
    }

    /// <summary>
    /// Holds configuration for the trading system code, service URL, client credentials, signature
    /// secret and callback URL.
    /// </summary>
    public struct TQRCodeIni
    {
        public string tradingSystemCode;
        public string serviceUrl;
        public string clientId;
        public string clientSecret;
        public string signatureSecret;
        public string callbackRequestUrl;
    }
}
