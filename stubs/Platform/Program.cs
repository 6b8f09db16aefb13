// Stand-in for the certificate-sharing platform's HTTP API (../../../shared/PLATFORM.md names the
// contract), which cannot be had here. It holds one user (data/: SM2 key and certificate, RSA key,
// details), decrypts the envelopes that EncryptionGM and EncryptionRsa make, and plays the user's
// phone for the QR codes: opening a code's jump URL authorises it, ?status=01 or 02 sets that state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using QRCoder;

namespace Platform
{
    /// <summary>
    /// Answers the qrCode and messageDecrypt services on loopback, at the port of settings.json.
    /// </summary>
    public static class Program
    {
        private static JObject m_settings;
        private static JObject m_user;
        private static AsymmetricKeyParameter m_sm2Key;
        private static AsymmetricKeyParameter m_rsaKey;
        private static X509Certificate m_cert;
        private static readonly Dictionary<string, JObject> m_codes = new Dictionary<string, JObject>();
        private static readonly Dictionary<string, JArray> m_decrypted = new Dictionary<string, JArray>();

        public static void Main()
        {
            string dir = AppContext.BaseDirectory;
            m_settings = JObject.Parse(File.ReadAllText(Path.Combine(dir, "settings.json")));
            m_user = JObject.Parse(File.ReadAllText(Path.Combine(dir, "data", "user.json")));
            m_sm2Key = readKey(Path.Combine(dir, "data", "sm2.key"));
            m_rsaKey = readKey(Path.Combine(dir, "data", "rsa.key"));
            m_cert = new X509CertificateParser().ReadCertificate(File.ReadAllBytes(Path.Combine(dir, "data", "sm2.crt")));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + (int)m_settings["port"] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                try
                {
                    answer = context.Request.Url.AbsolutePath.StartsWith("/scan/") ? scan(context.Request) : call(context.Request);
                }
                catch (Exception ex)
                {
                    answer = reply(500, ex.Message, null);
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static AsymmetricKeyParameter readKey(string AFile)
        {
            using (StreamReader reader = File.OpenText(AFile))
            {
                return (AsymmetricKeyParameter)new PemReader(reader).ReadObject();
            }
        }

        private static string reply(int ACode, string AMsg, JToken AData)
        {
            return new JObject
            {
                ["code"] = ACode,
                ["success"] = ACode == 200,
                ["msg"] = AMsg,
                ["errorCode"] = ACode == 200 ? "" : ACode.ToString(),
                ["data"] = AData
            }.ToString();
        }

        /// <summary>
        /// The user's phone opening a code's jump URL: authorised, or the state of ?status=.
        /// </summary>
        private static string scan(HttpListenerRequest ARequest)
        {
            JObject code;
            if (!m_codes.TryGetValue(ARequest.Url.AbsolutePath.Substring("/scan/".Length), out code))
            {
                return reply(404, "unknown QR code", null);
            }
            code["scannedStatus"] = ARequest.QueryString["status"] ?? "03";
            return reply(200, "scanned", null);
        }

        /// <summary>
        /// One call of the API: checks Authorization and Signature, then answers the service.
        /// </summary>
        private static string call(HttpListenerRequest ARequest)
        {
            string businessData = formField(ARequest, "businessData");
            Func<string, string> header = name => ARequest.Headers[name] ?? "";

            string authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(m_settings["clientId"] + ":" + m_settings["clientSecret"]));
            string signed = "Authorization=" + header("Authorization") + ",FeatureCode=" + header("FeatureCode")
                + ",Nonce=" + header("Nonce") + ",ServiceCode=" + header("ServiceCode")
                + ",Timestamp=" + header("Timestamp") + ",Version=" + header("Version")
                + (businessData == "" ? "" : ",businessData=" + businessData);
            if (header("Timestamp") != "" && header("Nonce") != "")
            {
                signed += header("Timestamp").Substring(0, Math.Min(3, header("Timestamp").Length)) + header("Nonce").Substring(0, Math.Min(3, header("Nonce").Length));
            }
            if (header("Authorization") != authorization || header("Signature") != hmacSm3((string)m_settings["signatureSecret"], signed))
            {
                return reply(401, "Authorization or Signature does not match", null);
            }

            JObject business = businessData == "" ? new JObject() : JObject.Parse(businessData);
            string tid = (string)business["tid"] ?? "";
            JObject code;
            m_codes.TryGetValue(tid, out code);
            switch (header("ServiceCode") + "/" + header("FeatureCode"))
            {
                case "messageDecrypt/uploadEncryptedKeyDataEnvelope":
                    m_decrypted[tid] = new JArray(business["encryptedKeyDataEnvelopeList"].Select(item => decrypt(tid, (JObject)item)));
                    return reply(200, "success", new JObject());
                case "messageDecrypt/getDecryptedData":
                    return reply(200, "success", m_decrypted.ContainsKey(tid) ? m_decrypted[tid] : new JArray());
                case "qrCode/generateLoginQRCode":
                    return newCode(ARequest, "login", null);
                case "qrCode/generateMessageSignatureQRCode":
                    return newCode(ARequest, "signature", (string)business["signatureMessage"] ?? "");
                case "qrCode/queryQRCodeScannedStatus":
                    return code == null ? reply(404, "unknown QR code", null)
                        : reply(200, "success", new JObject { ["tid"] = tid, ["qrCodeType"] = code["qrCodeType"], ["scannedStatus"] = code["scannedStatus"], ["createTime"] = code["createTime"] });
                case "qrCode/getUserAuthInfo":
                    if (!authorised(code, "login"))
                    {
                        return reply(403, "the login QR code is not authorised", null);
                    }
                    JObject authInfo = (JObject)m_user.DeepClone();
                    authInfo["tid"] = tid;
                    authInfo["signatureCert"] = Convert.ToBase64String(m_cert.GetEncoded());
                    authInfo["signatureCertSn"] = m_cert.SerialNumber.ToString(16);
                    authInfo["publicKeyAlgorithm"] = "00";
                    authInfo["signatureData"] = tid;
                    authInfo["dataSignatureValue"] = sign(tid);
                    return reply(200, "success", authInfo);
                case "qrCode/getMessageSignatureValue":
                    if (!authorised(code, "signature"))
                    {
                        return reply(403, "the signature QR code is not authorised", null);
                    }
                    return reply(200, "success", new JObject
                    {
                        ["tid"] = tid,
                        ["messageSignatureValue"] = sign((string)code["signatureMessage"]),
                        ["signatureMessage"] = code["signatureMessage"],
                        ["signatureCertSn"] = m_cert.SerialNumber.ToString(16),
                        ["signatureCert"] = Convert.ToBase64String(m_cert.GetEncoded()),
                        ["publicKeyAlgorithm"] = "00",
                        ["caOrgCode"] = m_user["caOrgCode"],
                        ["signatureUserType"] = m_user["loginUserType"]
                    });
                default:
                    return reply(404, "unknown service", null);
            }
        }

        /// <summary>
        /// A field of the request's multipart form, read as an ASP.NET Core server reads it: a part
        /// whose headers cannot be read is refused.
        /// </summary>
        private static string formField(HttpListenerRequest ARequest, string AName)
        {
            string boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(ARequest.ContentType).Boundary).Value;
            MultipartReader reader = new MultipartReader(boundary, ARequest.InputStream);
            for (MultipartSection section = reader.ReadNextSectionAsync().GetAwaiter().GetResult(); section != null;
                section = reader.ReadNextSectionAsync().GetAwaiter().GetResult())
            {
                FormMultipartSection field = section.AsFormDataSection();
                if (field != null && field.Name == AName)
                {
                    return field.GetValueAsync().GetAwaiter().GetResult();
                }
            }
            return "";
        }

        private static bool authorised(JObject ACode, string AType)
        {
            return ACode != null && (string)ACode["qrCodeType"] == AType && (string)ACode["scannedStatus"] == "03";
        }

        /// <summary>
        /// A new QR code, not scanned yet, whose image holds its jump URL.
        /// </summary>
        private static string newCode(HttpListenerRequest ARequest, string AType, string AMessage)
        {
            string tid = Guid.NewGuid().ToString("N");
            string jumpUrl = ARequest.Url.GetLeftPart(UriPartial.Authority) + "/scan/" + tid;
            m_codes[tid] = new JObject
            {
                ["qrCodeType"] = AType,
                ["scannedStatus"] = "00",
                ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["signatureMessage"] = AMessage
            };
            return reply(200, "success", new JObject
            {
                ["tid"] = tid,
                ["qrCodeImageBase64"] = Convert.ToBase64String(PngByteQRCodeHelper.GetQRCode(jumpUrl, QRCodeGenerator.ECCLevel.M, 10)),
                ["qrCodeShowText"] = AType == "login" ? "请使用手机扫码登录" : "请使用手机扫码签名",
                ["qrCodeJumpUrl"] = jumpUrl,
                ["hyperLinkText"] = jumpUrl
            });
        }

        private static string hmacSm3(string AKey, string AText)
        {
            HMac mac = new HMac(new SM3Digest());
            mac.Init(new KeyParameter(Encoding.UTF8.GetBytes(AKey)));
            byte[] text = Encoding.UTF8.GetBytes(AText);
            mac.BlockUpdate(text, 0, text.Length);
            byte[] result = new byte[mac.GetMacSize()];
            mac.DoFinal(result, 0);
            return Hex.ToHexString(result);
        }

        /// <summary>
        /// The user's SM3withSM2 signature of the text (UTF-8), base64 DER.
        /// </summary>
        private static string sign(string AText)
        {
            ISigner signer = SignerUtilities.GetSigner("SM3withSM2");
            signer.Init(true, m_sm2Key);
            byte[] text = Encoding.UTF8.GetBytes(AText);
            signer.BlockUpdate(text, 0, text.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        /// <summary>
        /// Opens one envelope with the user's private key: "00" GM/T 0010 (SM2 and SM4-CBC), "01" CMS (RSA).
        /// </summary>
        private static JObject decrypt(string ATid, JObject AItem)
        {
            JObject result = new JObject { ["tid"] = ATid, ["encryptedKeyDataEnvelopeId"] = AItem["encryptedKeyDataEnvelopeId"] };
            try
            {
                byte[] envelope = Convert.FromBase64String((string)AItem["encryptionKey"]);
                byte[] content;
                switch ((string)AItem["publicKeyAlgorithm"])
                {
                    case "00":
                        content = decryptGM(envelope);
                        break;
                    case "01":
                        content = new CmsEnvelopedData(envelope).GetRecipientInfos().GetRecipients().First().GetContent(m_rsaKey);
                        break;
                    default:
                        throw new ArgumentException("unknown publicKeyAlgorithm " + AItem["publicKeyAlgorithm"]);
                }
                result["decryptStatus"] = "0";
                result["decryptStatusInfo"] = "success";
                result["decryptedKey"] = Convert.ToBase64String(content);
            }
            catch (Exception ex)
            {
                result["decryptStatus"] = "1";
                result["decryptStatusInfo"] = ex.Message;
            }
            return result;
        }

        private static byte[] decryptGM(byte[] AEnvelope)
        {
            EnvelopedData envelopedData = EnvelopedData.GetInstance(ContentInfo.GetInstance(AEnvelope).Content);
            KeyTransRecipientInfo recipient = (KeyTransRecipientInfo)RecipientInfo.GetInstance(envelopedData.RecipientInfos[0]).Info;
            // SM2Cipher (GM/T 0009): x, y, hash, ciphertext; SM2Engine takes 04 || x || y || hash || ciphertext
            Asn1Sequence sm2Cipher = Asn1Sequence.GetInstance(recipient.EncryptedKey.GetOctets());
            byte[] c = Arrays.ConcatenateAll(new byte[] { 4 },
                BigIntegers.AsUnsignedByteArray(32, DerInteger.GetInstance(sm2Cipher[0]).Value),
                BigIntegers.AsUnsignedByteArray(32, DerInteger.GetInstance(sm2Cipher[1]).Value),
                Asn1OctetString.GetInstance(sm2Cipher[2]).GetOctets(),
                Asn1OctetString.GetInstance(sm2Cipher[3]).GetOctets());
            SM2Engine engine = new SM2Engine(SM2Engine.Mode.C1C3C2);
            engine.Init(false, m_sm2Key);
            byte[] sm4Key = engine.ProcessBlock(c, 0, c.Length);

            EncryptedContentInfo contentInfo = envelopedData.EncryptedContentInfo;
            IBufferedCipher cipher = CipherUtilities.GetCipher("SM4/CBC/PKCS7Padding");
            cipher.Init(false, new ParametersWithIV(new KeyParameter(sm4Key), Asn1OctetString.GetInstance(contentInfo.ContentEncryptionAlgorithm.Parameters).GetOctets()));
            return cipher.DoFinal(contentInfo.EncryptedContent.GetOctets());
        }
    }
}
