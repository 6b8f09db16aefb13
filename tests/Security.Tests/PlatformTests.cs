/*
 * Runs the program end to end against the platform program under stubs/Platform, which must be
 * listening at Stands.ServiceUrl. A type 1 run writes an envelope, and a type 2 run sends it to
 * the platform, which decrypts it and reports back the key. The form and QRInfo tests follow each
 * QR code from creation through scanning to the call that needs authorisation. The platform keeps
 * every code and decrypted result in memory between tests. Each test therefore works under its own
 * tid.
 */
using System.IO;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace demo.Tests
{
    /// <summary>
    /// The jobs that go through the platform stand-in: envelopes, login and message signing.
    /// </summary>
    public class PlatformTests
    {
        private static readonly string m_data = Path.Combine(Stands.Root, "stubs", "Platform", "data");
        /// <summary>
        /// The leading space lets this follow the serviceUrl attribute directly. The platform
        /// rebuilds Authorization from its own clientId and clientSecret and the Signature from its
        /// signatureSecret, then answers 401 on any mismatch.
        /// </summary>
        private const string fsCredentials = " clientId=\"demo-client\" clientSecret=\"demo-secret\" signatureSecret=\"demo-signature-secret\"";

        /// <summary>
        /// The user's phone opens the code's jump URL, with a status or without (authorised).
        /// </summary>
        private static void scan(string AJumpUrl, string AStatus = null)
        {
            // Fetching the jump URL makes the platform's /scan/ handler store the status verbatim.
            // With no status it stores "03", the only state its authorised check accepts. The
            // response body is not checked.
            new WebClient().DownloadString(AJumpUrl + (AStatus == null ? "" : "?status=" + AStatus));
        }

        /// <summary>
        /// "00" and "01" are the two publicKeyAlgorithm values the platform's decrypt switch opens:
        /// the SM2 and SM4 envelope, and CMS with RSA.
        /// </summary>
        [Theory]
        [InlineData("00", "sm2.pub")]
        [InlineData("01", "rsa.pub")]
        public void EnvelopeMadeByType1IsDecryptedByType2(string AAlgorithm, string APublicKeyFile)
        {
            string dir = Stands.NewFolder();
            string publicKey = File.ReadAllText(Path.Combine(m_data, APublicKeyFile)).Trim();
            string envelopeFile = Path.Combine(dir, "envelope.txt");
            Stands.RunProgram(Stands.ParameterFile(dir, "type=\"1\" orgData=\"MTIzNDU2Nzg5MGFiY2RlZg==\" publicKey=\"" + publicKey
                + "\" publicKeyAlgorithm=\"" + AAlgorithm + "\" resultfile=\"" + envelopeFile + "\""));
            string envelope = File.ReadAllText(envelopeFile);
            Assert.NotEqual("", envelope);

            string keyFile = Path.Combine(dir, "key.txt");
            // The tid includes the algorithm so the two cases do not share an entry in the
            // platform's per-tid store of decrypted results.
            Stands.RunProgram(Stands.ParameterFile(dir, "type=\"2\" serviceUrl=\"" + Stands.ServiceUrl + "\"" + fsCredentials
                + " platformCode=\"DEMO\" version=\"1.0\" tid=\"tid-" + AAlgorithm + "\" accessToken=\"token\" caOrgCode=\"DEMOCA\""
                + " encryptionCertSn=\"1a2b3c4d\" encryptionKey=\"" + envelope + "\" publicKeyAlgorithm=\"" + AAlgorithm
                + "\" resultfile=\"" + keyFile + "\""));

            // The platform returns the opened content as base64. A correct round trip therefore
            // gives back exactly the orgData text.
            Assert.Equal("MTIzNDU2Nzg5MGFiY2RlZg==", File.ReadAllText(keyFile));
        }

        [Fact]
        public void UnknownAlgorithmAppendsAnEmptyEnvelope()
        {
            string dir = Stands.NewFolder();
            string envelopeFile = Path.Combine(dir, "envelope.txt");
            // "02" is a publicKeyAlgorithm this test expects the program to reject. The run must
            // still write the result file, and leave it empty.
            Stands.RunProgram(Stands.ParameterFile(dir, "type=\"1\" orgData=\"MTIz\" publicKey=\"\" publicKeyAlgorithm=\"02\" resultfile=\"" + envelopeFile + "\""));

            Assert.Equal("", File.ReadAllText(envelopeFile));
        }

        [Fact]
        public void LoginCodeThroughAuthorisationFillsTheCATab()
        {
            using (Form1 form = Stands.NewForm())
            {
                Stands.Invoke(form, "btn_login_Click");
                QRInfo qrInfo = (QRInfo)Stands.Field(form, "m_QRInfo");
                string tid = qrInfo.m_QRCodeInfo.tid;
                // A new code starts at "00". Until it is scanned, the platform refuses
                // getUserAuthInfo with 403, so the call gives false.
                Assert.Equal(GlobalConstants.SWEEPState_NoScan, form.queryQRCodeScannedStatus(tid));
                Assert.False(qrInfo.getUserAuthInfo(tid));

                // After this scan the code holds "03". It is now authorised for login, and
                // getUserAuthInfo succeeds.
                scan(qrInfo.m_QRCodeInfo.qrCodeJumpUrl);
                Assert.Equal(GlobalConstants.SWEEPState_Authorized, form.queryQRCodeScannedStatus(tid));
                Stands.Invoke(form, "btn_caData_Click");

                JObject user = JObject.Parse(File.ReadAllText(Path.Combine(m_data, "user.json")));
                // The fixed indices follow the order in which the CA tab lists the fields. The
                // platform sets the user fields from user.json and publicKeyAlgorithm to "00".
                string[] lines = ((TextBox)Stands.Field(form, "txt_authInfo")).Lines;
                Assert.Equal("tid:" + tid, lines[1]);
                Assert.Equal((string)user["orgName"], lines[6]);
                Assert.Equal((string)user["personalName"], lines[8]);
                Assert.Equal(qrInfo.m_authInfo.signatureCert, lines[9]);
                Assert.Equal("00", lines[10]);
                Assert.Equal((string)user["caOrgCode"], lines[14]);
            }
        }

        [Fact]
        public void LoginHintFollowsTheCodesState()
        {
            using (Form1 form = Stands.NewForm())
            {
                Stands.Invoke(form, "btn_login_Click");
                Assert.NotNull(((Panel)Stands.Field(form, "panel1")).BackgroundImage);
                Label hint = (Label)Stands.Field(form, "lbl_hint");
                QRInfo qrInfo = (QRInfo)Stands.Field(form, "m_QRInfo");
                Timer timer = (Timer)Stands.Field(form, "timer1");

                Stands.Invoke(form, "getQRCodeStatus");
                Assert.Equal("未扫码,等待扫码中...", hint.Text);
                // The platform keeps whichever status the scan sends. Each getQRCodeStatus call
                // then reads the new state, and the hint and timer follow it.
                scan(qrInfo.m_QRCodeInfo.qrCodeJumpUrl, GlobalConstants.SWEEPState_Unauthorized);
                Stands.Invoke(form, "getQRCodeStatus");
                Assert.Equal("已扫码未授权,等待授权中...", hint.Text);
                Assert.True(timer.Enabled);
                scan(qrInfo.m_QRCodeInfo.qrCodeJumpUrl, GlobalConstants.SWEEPState_Expire);
                Stands.Invoke(form, "getQRCodeStatus");
                Assert.Equal("二维码已失效,请重新生成二维码！", hint.Text);
                // An expired code stops polling, while an unauthorised one keeps the timer
                // running.
                Assert.False(timer.Enabled);
            }
        }

        [Fact]
        public void SignatureCodeThroughAuthorisationVerifiesOnlyItsMessage()
        {
            QRInfo qrInfo = new QRInfo();
            qrInfo.m_commonParam.fSignatureMessage = "转账 100 元";
            Assert.True(qrInfo.generateMessageSignatureQRCode());
            string tid = qrInfo.m_QRCodeInfo.tid;
            // The code is still unscanned, so getMessageSignatureValue is refused.
            Assert.False(qrInfo.getMessageSignatureValue(tid));

            scan(qrInfo.m_QRCodeInfo.qrCodeJumpUrl);

            Assert.True(qrInfo.getMessageSignatureValue(tid));
            TMessageSignatureInfo signature = qrInfo.m_messageSignatureInfo;
            Assert.Equal("00", signature.publicKeyAlgorithm);
            // The platform signs the message stored with the code using SM3withSM2. Verification
            // must fail for a changed amount or for algorithm "01".
            Assert.True(qrInfo.verifySignatureValue("转账 100 元", signature.messageSignatureValue, signature.publicKeyAlgorithm));
            Assert.False(qrInfo.verifySignatureValue("转账 900 元", signature.messageSignatureValue, signature.publicKeyAlgorithm));
            Assert.False(qrInfo.verifySignatureValue("转账 100 元", signature.messageSignatureValue, "01"));
        }

        [Fact]
        public void WrongClientSecretOrNoPlatformGivesFalse()
        {
            QRInfo qrInfo = new QRInfo();
            qrInfo.m_commonParam.fClientSecret = "wrong";
            Assert.False(qrInfo.generateLoginQRCode());
            // A wrong secret changes the Authorization header, and the platform rejects it with
            // 401. The code is kept in m_responeInfo.
            Assert.Equal("401", qrInfo.m_responeInfo.code);

            qrInfo = new QRInfo();
            // The test expects no platform to answer at this URL. The call must give false rather
            // than throw.
            qrInfo.m_commonParam.fServiceUrl = "http://127.0.0.1:1/api";
            Assert.False(qrInfo.generateLoginQRCode());
        }
    }
}
