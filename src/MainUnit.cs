/*
 * Reads signing settings from the root attributes of an XML file into public static fields.
 * ActionFile then calls Services.Start, waits, packs the document and CA settings into a
 * BuildParam, awaits Services.WebSocket and appends a JSON result via WriteResult. The same fields
 * feed an HTTP path: getSignature hashes header fields and businessData with HMAC-SM3, PostUrl
 * sends them as headers and a multipart body, and two polling methods repeat PostUrl until code
 * 200 or a time limit. All state is static, so ReadXml must run before ActionFile, and header
 * fields must be set before getSignature or PostUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Threading;
using System.Net;
using System.Net.WebSockets;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Digests;
using Newtonsoft.Json.Linq;

namespace demo
{
    public class MainUnit
    {
        #region 常规变量
        /// <summary>
        /// Every field below is public static state shared by all methods. Nothing resets these
        /// fields, so a value stays until it is overwritten, even across several runs in one
        /// process.
        /// </summary>
        public static string fsScourceFile = String.Empty;              //待签章文件全路径
        public static string fsScourceFileName = String.Empty;          //待签章文件名称
        public static string fsDestFile = String.Empty;                 //签章后文件路径
        public static string fsDestFileName = String.Empty;             //签章后文件名称
        public static string fsResultFile = String.Empty;               //调用结果输出文件路径

        /// <summary>
        /// setCodeMsg sets both values, and WriteResult copies them into the result file as they
        /// stand.
        /// </summary>
        public static string fsResult = String.Empty;                   //调用结果
        public static string fsResultMsg = String.Empty;                //调用结果描述

        public static string fsServiceUrl = String.Empty;               //调用证书接口地址
        public static string fsServiceSignUrl = String.Empty;               //调用签名接口地址
        public static string fsClientId = String.Empty;                 //调用证书的clientId
        public static string fsClientSecret = String.Empty;             //调用证书的clientSecret
        public static string fsSignatureSecret = String.Empty;          //租户信息评安全密钥
        public static string fsCallbackRequestUrl = String.Empty;       //回调rul
        public static string fsVersion = String.Empty;                  //版本号
        public static string fsPlatformCode = String.Empty;             //交易系统代码
        public static int fiType = 0;                                   //个人（0）企业（1）
        public static string fsOrdData = String.Empty;                  //待签名data  base64处理
        public static string fsPublicKey = String.Empty;                //证书公钥字符串
        public static string fsPublicKeyAlgorithm = String.Empty;       //证书公钥算法
        public static string fsAccessToken = String.Empty;              //获取证书解密信息接口ACCESs token
        public static string fsCaOrgCode = String.Empty;                //ca机构编码
        public static string fsEncryptionCertSn = String.Empty;            //加密用证书编号
        public static string fsEncryptionKey = String.Empty;           //待解密的 AESC 密钥（sm4 密钥
        /// <summary>
        /// ReadXml never sets fsServiceCode through fsSignature. They feed the PostUrl headers and
        /// the signed string, so they must be assigned elsewhere before those run.
        /// </summary>
        public static string fsServiceCode = String.Empty;              //iservicecode	服务编码
        public static string fsFeatureCode = String.Empty;              //iserficecode	功能编码
        public static string fsBusinessData = String.Empty;             //businessData
        public static string fsAuthorization = String.Empty;            //Authorization
        public static string fsTimestamp = String.Empty;                //Timestamp
        public static string fsNonce = String.Empty;                    //Nonce
        public static string fsSignature = String.Empty;                //Signature
        public static string fsTid = String.Empty;                      //tid    解密授权信息查询接口,单据 Id,与解密标识申请接口 返回多个 tid 时保持一致
        #endregion



        #region 主流程
        /// <summary>
        /// Copies each known root attribute into its field. An absent attribute is skipped, so the
        /// field keeps its earlier value. Any exception, such as a missing file or malformed XML,
        /// records code 1, appends the result file and returns false instead of throwing.
        /// </summary>
        public static bool ReadXml(string xmlFile)              //读取xml文件方法
        {
            try
            {
                // Only attributes of the root element are read; child elements and their text are
                // ignored.
                XElement root = XDocument.Load(xmlFile).Root;   //获得root节点
                //以下为根据节点名称获取节点值
                if (root.Attribute("sourcefile") != null)
                    fsScourceFile = root.Attribute("sourcefile").Value.ToSafeString();
                if (root.Attribute("sourcefilename") != null)
                    fsScourceFileName = root.Attribute("sourcefilename").Value.ToSafeString();
                if (root.Attribute("destfilepath") != null)
                    fsDestFile = root.Attribute("destfilepath").Value.ToSafeString();
                if (root.Attribute("destfilename") != null)
                    fsDestFileName = root.Attribute("destfilename").Value.ToSafeString();
                if (root.Attribute("platformCode") != null)
                    fsPlatformCode = root.Attribute("platformCode").Value.ToSafeString();
                if (root.Attribute("serviceUrl") != null)
                    fsServiceUrl = root.Attribute("serviceUrl").Value.ToSafeString();
                if (root.Attribute("serviceSignUrl") != null)
                    fsServiceSignUrl = root.Attribute("serviceSignUrl").Value.ToSafeString();
                if (root.Attribute("clientId") != null)
                    fsClientId = root.Attribute("clientId").Value.ToSafeString();
                if (root.Attribute("clientSecret") != null)
                    fsClientSecret = root.Attribute("clientSecret").Value.ToSafeString();
                if (root.Attribute("signatureSecret") != null)
                    fsSignatureSecret = root.Attribute("signatureSecret").Value.ToSafeString();
                if (root.Attribute("callbackRequestUrl") != null)
                    fsCallbackRequestUrl = root.Attribute("callbackRequestUrl").Value.ToSafeString();
                if (root.Attribute("version") != null)
                    fsVersion = root.Attribute("version").Value.ToSafeString();
                if (root.Attribute("resultfile") != null)
                    fsResultFile = root.Attribute("resultfile").Value.ToSafeString();
                if (root.Attribute("type") != null)
                    fiType = root.Attribute("type").Value.ToSafeInt();
                if (root.Attribute("orgData") != null)
                    fsOrdData = root.Attribute("orgData").Value.ToSafeString();
                if (root.Attribute("publicKey") != null)
                    fsPublicKey = root.Attribute("publicKey").Value.ToSafeString();
                if (root.Attribute("publicKeyAlgorithm") != null)
                    fsPublicKeyAlgorithm = root.Attribute("publicKeyAlgorithm").Value.ToSafeString();
                if (root.Attribute("accessToken") != null)
                    fsAccessToken = root.Attribute("accessToken").Value.ToSafeString();
                if (root.Attribute("caOrgCode") != null)
                    fsCaOrgCode = root.Attribute("caOrgCode").Value.ToSafeString();
                if (root.Attribute("encryptionCertSn") != null)
                    fsEncryptionCertSn = root.Attribute("encryptionCertSn").Value.ToSafeString();
                if (root.Attribute("encryptionKey") != null)
                    fsEncryptionKey = root.Attribute("encryptionKey").Value.ToSafeString();
                if (root.Attribute("tid") != null)
                    fsTid = root.Attribute("tid").Value.ToSafeString();
                return true;
            }
            catch (Exception)
            {
                // setCodeMsg must run before WriteResult so the file gets code 1 with its matching
                // message.
                setCodeMsg(1);
                WriteResult();      // 结果返回
                return false;
            }
        }

        /// <summary>
        /// Because the method is async void, the caller regains control at the first incomplete
        /// await and cannot observe completion or exceptions. WriteResult runs only after
        /// Services.WebSocket completes.
        /// </summary>
        public static async void ActionFile()       //签名主方法
        {
            //启动本地服务
            Services.Start();
            // Blocks the thread for three seconds after starting the local service, before any
            // connection is attempted.
            Thread.Sleep(3000);

            Document document = new Document();
            document.awaitingSignatureFilePath = fsScourceFile;               //待签名文件地址
            document.awaitingSignatureFileName = fsScourceFileName;          //待签名文件名称
            document.signatureFileSavePath = fsDestFile;  //签名文件存储地         
            document.signatureFileName = fsDestFileName;

            // The type is fixed to pdf whatever the source file name says.
            document.awaitingSignatureFileType = "pdf";

            // Only callbackRequestUrl goes on the trading system config. The CA config carries the
            // platform code, service URL and the three secrets that ReadXml loaded.
            TradingSystemConfig tradingSystemConfig = new TradingSystemConfig();//交易系统配置
            CaShareComponentConfig caShareComponentConfig = new CaShareComponentConfig();//ca文件协同配置信息              
            caShareComponentConfig.tradingSystemCode = fsPlatformCode;
            caShareComponentConfig.serviceUrl = fsServiceUrl;              //调用证书api方法
            caShareComponentConfig.clientId = fsClientId;     //clientId
            caShareComponentConfig.clientSecret = fsClientSecret;    //clientSecret
            caShareComponentConfig.signatureSecret = fsSignatureSecret;    //租户信息安全密钥                               
            tradingSystemConfig.callbackRequestUrl = fsCallbackRequestUrl;//回调接口     				
            
            await Services.WebSocket(new BuildParam { m_document = document,  m_TradingSystemConfig = tradingSystemConfig, m_caShareComponentConfig = caShareComponentConfig });
            // This method does not set fsResult or fsResultMsg itself, so the file records
            // whatever they hold at this point.
            WriteResult();
            return;
        }

        /// <summary>
        /// Appends rather than overwrites, so repeated calls add JSON objects back to back in the
        /// same file with no separator. Any error, such as an empty or invalid path, is swallowed.
        /// </summary>
        public static void WriteResult()            //结果文件输出方法
        {
            string resultFile = fsResultFile;
            try
            {
                
                // fsResult is inserted without quotes, so it must be numeric text. For example,
                // after setCodeMsg(2) this builds {"result":2,"resultmsg":"文件签章失败"}.
                string fsResultStr = "{\"result\":"+fsResult+ ",\"resultmsg\":\""+fsResultMsg+"\"}";
                File.AppendAllText(resultFile, fsResultStr);
            }
            catch
            {
            }
        }
        #endregion

        #region 统一处理方法

        // 对错误信息的描述 根据错误代码获取错误信息
        public static void setCodeMsg(int iErrorCode)
        {
            // fsResult takes any code, but only 0, 1 and 2 change the message. Code 5, for
            // example, writes result 5 next to whatever message was set before.
            fsResult = iErrorCode.ToString();
            switch (iErrorCode)
            {
                case 0:
                    fsResultMsg = "成功";
                    break;
                case 1:
                    fsResultMsg = "解析xml失败";
                    break;
                case 2:
                    fsResultMsg = "文件签章失败";
                    break;
                default:
                    return;
            }
            return;
        }

        /// <summary>
        /// 启动客户端服务
        /// </summary>
        public static void Start()
        {
            //启动客户端服务
            string key = "CAShareDetectInstallTool";
            // Reads the launch command registered for the CAShareDetectInstallTool URL scheme.
            // Nothing is started if the scheme is not registered.
            string appPath;
            using (RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(key + "\\shell\\open\\command", false))
            {
                if (regKey == null)
                {
                    return;
                }
                // Strips the "%1" placeholder and trims, so a command such as "tool.exe" "%1"
                // becomes "tool.exe" with its own quotes kept. If the key has no default value,
                // GetValue returns null and ToString throws.
                appPath = regKey.GetValue("").ToString().Replace("\"%1\"", "").Trim();
            }
            using (Process process = new Process())
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.Arguments = $"{key}://websocket?flag=0";
                process.StartInfo.FileName = appPath;
                // Disposing the Process object at the end of the using block only releases its
                // handle; the launched program keeps running.
                process.Start();
            }
            // Blocks the calling thread for two more seconds after launch before returning.
            Task.Delay(TimeSpan.FromSeconds(2)).Wait();
        }


        /// <summary>
        /// websocket
        /// </summary>
        /// <returns></returns>
        public static async Task WebSocket(BuildParam buildParam = null)
        {
            try
            {
                // buildParam defaults to null, so a call with no argument throws here, and the
                // catch below turns that into a console message.
                string msg = buildParam.getJson();
                using (var _webSocket = new ClientWebSocket())
                {
                    // A default CancellationToken can never be cancelled, so connect, send and
                    // close run until they finish or fail on their own.
                    var _cancellation = new CancellationToken();
                    // The endpoint is fixed to port 12345 on localhost.
                    var url = "ws://localhost:12345";
                    await _webSocket.ConnectAsync(new Uri(url), _cancellation);

                    var sendBytes = Encoding.UTF8.GetBytes(msg);

                    // Sends the whole JSON as one text frame (endOfMessage true), then closes
                    // without reading any reply.
                    await _webSocket.SendAsync(new ArraySegment<byte>(sendBytes), WebSocketMessageType.Text, true, _cancellation);
                    await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Done", _cancellation);
                }
            }
            catch (Exception ex)
            {
                // Failures are only printed and the task still completes normally, so callers
                // cannot tell success from failure.
                Console.WriteLine(ex.Message);
            }

        }

        #region 签名

        /// <summary>
        /// 转换时间戳
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static long ConvertDataTimeToLong(DateTime dt)
        {
            // Converts the Unix epoch to local time, so subtracting it from a local dt gives the
            // elapsed time since the epoch.
            DateTime timeSta = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); // 当地时区
            TimeSpan toNow = dt.Subtract(timeSta);
            long m_longTimeStamp = toNow.Ticks;
            // Dropping the last four digits of the tick count divides by 10,000 with truncation,
            // which gives milliseconds. For example, 17,000,000,000,000,000 ticks become
            // 1,700,000,000,000 ms, and /1000 returns 1,700,000,000 seconds. A span shorter than
            // one millisecond leaves too few digits, and this line throws.
            m_longTimeStamp = long.Parse(m_longTimeStamp.ToString().Substring(0, m_longTimeStamp.ToString().Length - 4));
            return m_longTimeStamp / 1000;//十位时间戳（秒）
        }
        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="thowerEx"></param>
        public static string PostUrl(bool thowerEx = true)
        {
            // Posts to fsServiceUrl, the serviceUrl attribute, not to fsServiceSignUrl.
            var request = (HttpWebRequest)WebRequest.Create(fsServiceUrl);

            var dic = new Dictionary<string, string>();
            dic.Add("businessData", fsBusinessData);
            // The boundary is dashes plus the current tick count in hex, so it changes on every
            // call.
            var boundary = "---------------" + DateTime.Now.Ticks.ToString("x");

            request.Method = "post";
            // Header values are read from the static fields at call time. getSignature is not
            // called here, so the Signature header carries whatever was last assigned to
            // fsSignature.
            request.Headers.Add("ServiceCode", fsServiceCode); 
            request.Headers.Add("FeatureCode", fsFeatureCode);
            request.Headers.Add("Version", fsVersion);
            request.Headers.Add("Authorization", fsAuthorization);
            request.Headers.Add("Timestamp", fsTimestamp);
            request.Headers.Add("Nonce", fsNonce);
            request.Headers.Add("TradingSystemCode", fsPlatformCode);
            request.Headers.Add("Signature", fsSignature);
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            // Each part opens with --boundary and CRLF; the closing marker adds -- after the
            // boundary.
            byte[] bstart = Encoding.ASCII.GetBytes("--" + boundary + "\r\n");
            byte[] bend = Encoding.ASCII.GetBytes("--" + boundary + "--" + "\r\n");
            // Only WebException is caught; other exceptions reach the caller unchanged.
            try
            {

                using (var msRequest = new MemoryStream())
                {
                    // Each part is a form-data header, a blank line, the value and CRLF. With the
                    // single businessData key, the body is the start marker, that part, then the
                    // end marker.
                    string format = "Content-Disposition: form-data; name=\"{0}\"" + "\r\n\r\n{1}" + "\r\n";
                    foreach (var item in dic.Keys)
                    {
                        byte[] data = Encoding.UTF8.GetBytes(string.Format(format, item, dic[item]));
                        msRequest.Write(bstart, 0, bstart.Length);
                        msRequest.Write(data, 0, data.Length);
                    }
                    msRequest.Write(bend, 0, bend.Length);
                    // The body is buffered first so ContentLength is known before the request
                    // stream is opened.
                    request.ContentLength = msRequest.Length;
                    // Rewinds to the start; otherwise Read would copy nothing from the end of the
                    // stream.
                    msRequest.Position = 0;
                    var bData = new byte[msRequest.Length];
                    msRequest.Read(bData, 0, bData.Length);
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(bData, 0, bData.Length);

                        using (WebResponse response = request.GetResponse())
                        {
                            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                            {
                                return reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // With thowerEx false, the error response body is returned as the result so
                // callers can inspect its code field. Without a response there is no body, and
                // the exception is thrown.
                if (thowerEx || e.Response == null)
                {
                    throw e;
                }
                using (var reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }

        }

        

        #region 基础参数

        /// <summary>
        /// 证书解密信息接收实体
        /// </summary>
        public class PostOn_DecryptInfo
        {
            /// <summary>
            /// 交易单据Id
            /// </summary>
            public string tid { get; set; }
            /// <summary>
            /// 静态获取凭证接口返回的访问凭证
            /// </summary>
            public string accessToken { get; set; }
            /// <summary>
            /// 调用接口加密数据实体(证书解密信息列表)
            /// </summary>
            public List<EncryptedKeyData> encryptedKeyDataEnvelopeList { get; set; }
        }


        /// <summary>
        /// 调用接口的加密数据实体(证书解密信息)
        /// </summary>
        public class EncryptedKeyData
        {
            /// <summary>
            /// 唯一标识(调用时可以生成transaction即可)
            /// </summary>
            public string encryptedKeyDataEnvelopeId { get; set; }
            /// <summary>
            /// ca机构编码
            /// </summary>
            public string caOrgCode { get; set; }
            /// <summary>
            /// 加密用证书序列号(证书的sn码)
            /// </summary>
            public string encryptionCertSn { get; set; }
            /// <summary>
            /// 待解密的 AESC 密钥（sm4 密钥）
            /// </summary>
            public string encryptionKey { get; set; }
            /// <summary>
            /// 公钥算法
            /// </summary>
            public string publicKeyAlgorithm { get; set; }

        }
        #endregion



        /// <summary>
        /// Builds new JSON on each read from fsTid, fsAccessToken and a single-entry envelope list
        /// made from the CA fields. Each read creates a new GUID, so two reads give different
        /// envelope ids.
        /// </summary>
        public static string getDecryptInfoJson
        {
            get
            {

                PostOn_DecryptInfo postOn = new PostOn_DecryptInfo();
                postOn.tid = fsTid;   //交易单据Id
                postOn.accessToken = fsAccessToken;//注意token要和前面的tid保持一致
                postOn.encryptedKeyDataEnvelopeList = new List<EncryptedKeyData>();
                EncryptedKeyData encryptedKeyData = new EncryptedKeyData();
                // The envelope id is a new hyphenated GUID string, unique to this read.
                encryptedKeyData.encryptedKeyDataEnvelopeId = Guid.NewGuid().ToString().ToLower();
                encryptedKeyData.caOrgCode = fsCaOrgCode; //ca机构编码
                encryptedKeyData.encryptionCertSn = fsEncryptionCertSn; //加密用证书序列号(证书的sn码)
                encryptedKeyData.encryptionKey = fsEncryptionKey; //待解密的 AESC 密钥（sm4 密钥
                encryptedKeyData.publicKeyAlgorithm = fsPublicKeyAlgorithm; //公钥算法
                postOn.encryptedKeyDataEnvelopeList.Add(encryptedKeyData);
                // Property names serialize exactly as declared, for example tid, accessToken and
                // encryptedKeyDataEnvelopeList.
                return JsonConvert.SerializeObject(postOn);
            }
        }




        #region 签名规则
        /// <summary>
        /// 签名
        /// </summary>
        /// <returns></returns>
        public string getAuthorization(string AClientId, string AClientSecret)
        {
            // Builds HTTP Basic credentials: id and secret joined by a colon, UTF-8 encoded, then
            // Base64. For example, id a and secret b give Basic YTpi. Unlike the other helpers
            // this is an instance method, so it needs a MainUnit object.
            var strTemp = AClientId + ":" + AClientSecret;
            byte[] bytes = Encoding.UTF8.GetBytes(strTemp);
            return "Basic " + Convert.ToBase64String(bytes);
        }


        private static string getSignatureListStr()
        {
            // The keys are in ordinal order and joined by commas without spaces. For example:
            // Authorization=A,FeatureCode=F,Nonce=N,ServiceCode=S,Timestamp=T,Version=V.
            // Reordering them changes the signature.
            var listParam = new List<string> {
                    "Authorization=" + fsAuthorization,
                    "FeatureCode=" + fsFeatureCode,
                    "Nonce=" + fsNonce,
                    "ServiceCode=" + fsServiceCode,
                    "Timestamp=" + fsTimestamp,
                    "Version=" + fsVersion,
                };
            // An empty businessData leaves the pair out entirely, rather than adding businessData=
            // with no value.
            if (!string.IsNullOrEmpty(fsBusinessData))
            {
                listParam.Add("businessData=" + fsBusinessData);
            }
            return string.Join(",", listParam);
        }

        /// <summary>
        /// 进行sm3加密签名
        /// </summary>
        /// <param name="key">密钥</param>
        /// <param name="msg">待签名字符串</param>
        /// <returns></returns>
        public static string HMAC_SM3(string key, string msg)
        {

            byte[] content = Encoding.UTF8.GetBytes(msg);
            // 加密算法 key
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            // Both key and message are UTF-8 bytes, and an SM3 HMAC is 32 bytes long.
            HMac mac = new HMac(new SM3Digest());
            mac.Init(new KeyParameter(keyBytes));
            mac.BlockUpdate(content, 0, content.Length);
            byte[] result = new byte[mac.GetMacSize()];//摘要信息
            mac.DoFinal(result, 0);
            // X2 gives two uppercase hex digits per byte, so the 32 bytes become 64 characters;
            // byte 10, for example, becomes 0A.
            return string.Join("", result.Select(b => b.ToString("X2")));
        }
        private static string getSalt()
        {
            var str = string.Empty;
            // The salt is the first three characters of fsTimestamp followed by the first three of
            // fsNonce. For example, 1700000000 and abcdef give 170abc. If either value is empty
            // the salt is empty, and a non-empty value shorter than three characters makes
            // Substring throw.
            if (!string.IsNullOrEmpty(fsTimestamp) && !string.IsNullOrEmpty(fsNonce))
            {
                str = fsTimestamp.Substring(0, 3) + fsNonce.Substring(0, 3);
            }
            return str;
        }


        /// <summary>
        /// Computed again on each read from the current fields, keyed with fsSignatureSecret. The
        /// salt is appended with no separator, so a list ending Version=1 with salt 170abc is
        /// hashed as ...Version=1170abc.
        /// </summary>
        public static string getSignature
        {
            get
            {
                var strTemp = getSignatureListStr();
                var salt = getSalt();
                strTemp += salt;
                return HMAC_SM3(fsSignatureSecret, strTemp);
            }
        }
        #endregion

        #region 接口请求
        /// <summary>
        /// 请求证书解密信息发送实体
        /// </summary>
        public class PostReturn_EncryptionStrTo
        {
            public int code { get; set; }
            public bool success { get; set; }
            public EncryptionStrTo_data data { get; set; }
            public string msg { get; set; }
            public string errorCode { get; set; }
        }
        /// <summary>
        /// 请求证书解密信息发送实体返回结果Data
        /// </summary>
        public class EncryptionStrTo_data
        {
        }

        /// <summary>
        /// Returns on the first reply with code 200. Otherwise it retries about once a second and
        /// throws after 60 seconds.
        /// </summary>
        public static PostReturn_EncryptionStrTo HtmlRequestForEncryptionStrToDynamic()
        {
            PostReturn_EncryptionStrTo result = null;
            DateTime beginTime = DateTime.Now;
            while (true)
            {
                // PostUrl runs with thowerEx true, so an HTTP error status throws out of the loop
                // instead of being retried.
                result = JsonConvert.DeserializeObject<PostReturn_EncryptionStrTo>(PostUrl());
                if (result != null && result.code == 200)
                {
                    return result;
                }
                // The limit is checked after each failed attempt, so the loop can run past 60
                // seconds by up to one request and one sleep.
                if ((DateTime.Now - beginTime).TotalSeconds > 60)//60秒后不再操作
                {
                    throw new Exception("操作超时，请重试！");
                }
                Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// 请求证书解密信息发送实体返回结果
        /// </summary>
        public class PostReturn_GetDecryptInfo
        {
            public int code { get; set; }
            public bool success { get; set; }
            public string msg { get; set; }
            public string errorCode { get; set; }
            public List<GetDecryptInfo_data> data { get; set; }

        }
        /// <summary>
        /// 请求证书解密信息发送实体返回结果Data
        /// </summary>
        public class GetDecryptInfo_data
        {
            public string tid { get; set; }
            public string decryptStatusInfo { get; set; }
            public string decryptStatus { get; set; }
            public string decryptedKey { get; set; }
            public string encryptedKeyDataEnvelopeId { get; set; }
        }


        /// <summary>
        /// Polls the decryption query. WebExceptions that carry a response yield its error body
        /// here instead of being thrown.
        /// </summary>
        public static PostReturn_GetDecryptInfo HtmlRequestForGetDecryptInfoDynamic()
        {
            PostReturn_GetDecryptInfo result = null;
            DateTime beginTime = DateTime.Now;
            while (true)
            {
                var str = PostUrl(false);
                // Parses first as a JObject to check code. A JSON array makes the cast throw, and
                // an empty reply yields null, so the next line throws.
                JObject jo = (JObject)JsonConvert.DeserializeObject(str);
                // A non-200 code skips both the sleep and the 60-second check, so the request
                // repeats at once. It breaks only after 6000 seconds, returning the last code-200
                // result parsed, or null.
                if (jo.ContainsKey("code") && jo["code"].Value<int>() != 200)
                {
                    if ((DateTime.Now - beginTime).TotalSeconds > 6000)//6000秒后不再操作
                    {
                        break;
                    }
                    continue;
                }

                result = JsonConvert.DeserializeObject<PostReturn_GetDecryptInfo>(str);
                // Success needs code 200 and at least one data entry. A code-200 reply with no
                // data keeps polling under the 60-second limit.
                if (result != null && result.data != null && result.data.Count > 0 && result.code == 200)
                {
                    return result;
                }
                // Measured from the same start time as the 6000-second branch, so a code-200 reply
                // without data after 60 seconds throws, while non-200 replies would still be
                // retried.
                if ((DateTime.Now - beginTime).TotalSeconds > 60)//60秒后不再操作
                {
                    throw new Exception("操作超时，请重试！");
                }
                Thread.Sleep(1000);
            }
            // Reached only through the break in the non-200 branch.
            return result;
        }


        #endregion

        #endregion
        #endregion


    }
}
