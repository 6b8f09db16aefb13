/*
 * Reads the [QRCode] settings into m_commonParam once, then sends each qrCode request through
 * callQRCode, which fills in the rest of m_commonParam, signs the request, posts it as a form and
 * stores the parsed answer. Every request overwrites m_commonParam's per-call fields and
 * m_responeInfo, and only a successful request writes its own result field.
 * generateMessageSignatureQRCode sends m_commonParam.fSignatureMessage, which the caller must set
 * first. verifySignatureValue reads the certificate that the last successful
 * getMessageSignatureValue stored.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace demo
{
    /// <summary>
    /// Calls the platform's qrCode service with the settings of QRCode.ini: QR codes for login and
    /// for signing a message, their scan state, the user's CA details and the signature value.
    /// MainUnit's fields are left as the parameter file set them.
    /// </summary>
    public class QRInfo
    {
        /// <summary>
        /// Win32 reader for one key of an ini file. It copies at most size minus one characters
        /// into value and returns how many it copied.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder value, int size, string filePath);

        /// <summary>
        /// The constructor sets the ini fields. callQRCode rewrites the service, feature, nonce,
        /// timestamp, authorization, signature and response fields on every request.
        /// </summary>
        public TCommonParam m_commonParam;
        /// <summary>
        /// Replaced at the start of every request, so after a failure it holds that request's
        /// answer, or nothing.
        /// </summary>
        public TResponeInfo m_responeInfo;
        /// <summary>
        /// Both QR-generating requests write here, so the later one replaces the earlier tid and
        /// image.
        /// </summary>
        public TQRCodeInfo m_QRCodeInfo;
        public TScanResult m_scanResult;
        public TAuthInfo m_authInfo;
        public TMessageSignatureInfo m_messageSignatureInfo;

        /// <summary>
        /// Reads the [QRCode] section of QRCode.ini beside the assembly, as Form1 does.
        /// </summary>
        public QRInfo()
        {
            string iniFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\QRCode.ini";
            m_commonParam.fTradingSystemCode = readIni("tradingSystemCode", iniFilePath);
            m_commonParam.fServiceUrl = readIni("serviceUrl", iniFilePath);
            m_commonParam.fClientId = readIni("clientId", iniFilePath);
            m_commonParam.fClientSecret = readIni("clientSecret", iniFilePath);
            m_commonParam.fSignatureSecret = readIni("signatureSecret", iniFilePath);
            m_commonParam.fCallbackRequestUrl = readIni("callbackRequestUrl", iniFilePath);
            // The empty version still goes out as an empty Version header and as "Version=" in the
            // signed string.
            m_commonParam.fVersion = string.Empty;
        }

        private static string readIni(string AKey, string AFilePath)
        {
            // A missing file or key gives the default "". A longer value is cut to 1023
            // characters.
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString("QRCode", AKey, "", temp, 1024, AFilePath);
            return temp.ToString();
        }

        public static string getAuthorization(string AClientId, string AClientSecret)
        {
            return new MainUnit().getAuthorization(AClientId, AClientSecret);
        }

        /// <summary>
        /// A JSON object with one text member, e.g. {"tid":"..."}.
        /// </summary>
        public static string getBusinessData(string AName, string AValue)
        {
            // The compact form matters because the same string is signed and sent. For example,
            // ("tid", "abc") gives {"tid":"abc"}, with quotes in the value escaped.
            return new JObject { [AName] = AValue }.ToString(Formatting.None);
        }

        public bool generateLoginQRCode()
        {
            return callQRCode("generateLoginQRCode", string.Empty, ref m_QRCodeInfo);
        }

        public bool queryQRCodeScannedStatus(string ATid)
        {
            return callQRCode("queryQRCodeScannedStatus", getBusinessData("tid", ATid), ref m_scanResult);
        }

        public bool getUserAuthInfo(string ATid)
        {
            return callQRCode("getUserAuthInfo", getBusinessData("tid", ATid), ref m_authInfo);
        }

        public bool generateMessageSignatureQRCode()
        {
            return callQRCode("generateMessageSignatureQRCode", getBusinessData("signatureMessage", m_commonParam.fSignatureMessage), ref m_QRCodeInfo);
        }

        public bool getMessageSignatureValue(string ATid)
        {
            return callQRCode("getMessageSignatureValue", getBusinessData("tid", ATid), ref m_messageSignatureInfo);
        }

        /// <summary>
        /// Checks the signature of the message against the certificate of the last signature value:
        /// SM3withSM2 for "00", SHA256withRSA for "01". Any other algorithm or a value that cannot
        /// be read does not verify.
        /// </summary>
        public bool verifySignatureValue(string AMessage, string ASignatureValue, string APublicKeyAlgorithm)
        {
            try
            {
                // If no message signature value has been fetched, signatureCert is null and this
                // throws, so the method returns false.
                X509Certificate cert = new X509CertificateParser().ReadCertificate(Convert.FromBase64String(m_messageSignatureInfo.signatureCert));
                // An unknown code passes a null name, and GetSigner throws on it, which is caught
                // below.
                ISigner signer = SignerUtilities.GetSigner(APublicKeyAlgorithm == "00" ? "SM3withSM2" : APublicKeyAlgorithm == "01" ? "SHA256withRSA" : null);
                signer.Init(false, cert.GetPublicKey());
                // The message is verified as its UTF-8 bytes, so the caller must pass exactly the
                // text that was signed.
                byte[] message = Encoding.UTF8.GetBytes(AMessage);
                signer.BlockUpdate(message, 0, message.Length);
                return signer.VerifySignature(Convert.FromBase64String(ASignatureValue));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// One call of the qrCode service. The answer goes to fReponseData and m_responeInfo and,
        /// when its code is 200, its data into AResult. False also when the call fails.
        /// </summary>
        private bool callQRCode<T>(string AFeatureCode, string ABusinessData, ref T AResult)
        {
            m_commonParam.fServiceCode = "qrCode";
            m_commonParam.fFeatureCode = AFeatureCode;
            m_commonParam.fBusinessData = ABusinessData;
            // A new lowercase GUID for each request. Its first three characters also go into the
            // salt.
            m_commonParam.fNonce = Guid.NewGuid().ToString().ToLower();
            // Five minutes ahead of now. The salt below takes its first three digits, so it needs
            // at least three.
            m_commonParam.fTimestamp = MainUnit.ConvertDataTimeToLong(DateTime.Now.AddMinutes(5)).ToString();
            m_commonParam.fAuthorization = getAuthorization(m_commonParam.fClientId, m_commonParam.fClientSecret);
            // The string that MainUnit.getSignature signs: the parameters in their fixed order,
            // businessData when it is not empty, then the salt.
            string fsSignatureStr = "Authorization=" + m_commonParam.fAuthorization
                + ",FeatureCode=" + AFeatureCode
                + ",Nonce=" + m_commonParam.fNonce
                + ",ServiceCode=" + m_commonParam.fServiceCode
                + ",Timestamp=" + m_commonParam.fTimestamp
                + ",Version=" + m_commonParam.fVersion
                + (string.IsNullOrEmpty(ABusinessData) ? "" : ",businessData=" + ABusinessData)
                + m_commonParam.fTimestamp.Substring(0, 3) + m_commonParam.fNonce.Substring(0, 3);
            // The salt appended above is the first three characters of the timestamp followed by
            // the first three of the nonce. For example, a timestamp starting "123" and a nonce
            // starting "abc" add "123abc". The lowercased HMAC goes out in the Signature header.
            m_commonParam.fSignature = MainUnit.HMAC_SM3(m_commonParam.fSignatureSecret, fsSignatureStr).ToLower();

            // Cleared first, so a failing request never leaves the previous answer in place.
            m_responeInfo = new TResponeInfo();
            try
            {
                // The boundary is built from the clock ticks in hex. The body holds a single form
                // field, businessData, which is empty for generateLoginQRCode.
                string boundary = "---------------" + DateTime.Now.Ticks.ToString("x");
                byte[] body = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"businessData\"\r\n\r\n"
                    + ABusinessData + "\r\n--" + boundary + "--\r\n");
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "multipart/form-data; boundary=" + boundary);
                    client.Headers.Add("ServiceCode", m_commonParam.fServiceCode);
                    client.Headers.Add("FeatureCode", AFeatureCode);
                    client.Headers.Add("Version", m_commonParam.fVersion);
                    client.Headers.Add("Authorization", m_commonParam.fAuthorization);
                    client.Headers.Add("Timestamp", m_commonParam.fTimestamp);
                    client.Headers.Add("Nonce", m_commonParam.fNonce);
                    client.Headers.Add("TradingSystemCode", m_commonParam.fTradingSystemCode);
                    client.Headers.Add("Signature", m_commonParam.fSignature);
                    // UploadData posts the body. A non-success HTTP status throws and ends in
                    // false.
                    m_commonParam.fReponseData = Encoding.UTF8.GetString(client.UploadData(m_commonParam.fServiceUrl, body));
                }
                JObject answer = JObject.Parse(m_commonParam.fReponseData);
                JToken data = answer["data"];
                // data can be a JSON object while TResponeInfo.data is a string, so it is taken
                // out before ToObject. It is then kept as compact JSON text, or null when absent.
                answer.Remove("data");
                m_responeInfo = answer.ToObject<TResponeInfo>();
                m_responeInfo.data = data == null ? null : data.ToString(Formatting.None);
                // Only the code is checked, as the text "200". The success flag is not consulted.
                if (m_responeInfo.code != "200")
                {
                    return false;
                }
                // When data is null, DeserializeObject throws, so the result stays unchanged and
                // the method returns false.
                AResult = JsonConvert.DeserializeObject<T>(m_responeInfo.data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
