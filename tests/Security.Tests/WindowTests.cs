using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace demo.Tests
{
    /// <summary>
    /// The window's seal-signing job, through the local signing tool registered for Services.Start.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// The job that the signing tool logged for this document, once it has arrived.
        /// </summary>
        private static JObject loggedJob(string ASourceFile)
        {
            string command = Registry.ClassesRoot.OpenSubKey(@"CAShareDetectInstallTool\shell\open\command").GetValue("").ToString();
            string log = Path.Combine(Path.GetDirectoryName(command.Replace("\"%1\"", "").Trim()), "messages.log");
            JObject job = null;
            Stands.WaitFor(() => File.Exists(log) && (job = File.ReadAllLines(log).Select(JObject.Parse)
                .LastOrDefault(j => (string)j["keyParameter"]["document"]["awaitingSignatureFilePath"] == ASourceFile)) != null);
            Assert.NotNull(job);
            Assert.Equal("SignatureSeal", (string)job["CAShareUseScene"]);
            return job;
        }

        [Fact]
        public void ParameterFileJobReachesTheSigningTool()
        {
            string dir = Stands.NewFolder();
            string source = Path.Combine(dir, "doc.pdf");
            File.WriteAllText(source, "%PDF-1.4 to be sealed");
            Assert.True(MainUnit.ReadXml(Stands.ParameterFile(dir, "type=\"0\" sourcefile=\"" + source + "\" sourcefilename=\"doc.pdf\""
                + " destfilepath=\"" + dir + "\" destfilename=\"signed.pdf\" platformCode=\"P1\" serviceSignUrl=\"http://127.0.0.1:1/sign\""
                + " clientId=\"id1\" clientSecret=\"secret1\" signatureSecret=\"sig1\" callbackRequestUrl=\"http://127.0.0.1:1/back\"")));

            Services.Start();
            Form1.ActionFile();

            JToken job = loggedJob(source)["keyParameter"];
            Assert.Equal("signed.pdf", (string)job["document"]["signatureFileName"]);
            Assert.Equal(dir, (string)job["document"]["signatureFileSavePath"]);
            Assert.Equal("pdf", (string)job["document"]["awaitingSignatureFileType"]);
            Assert.Equal("http://127.0.0.1:1/back", (string)job["tradingSystemConfig"]["callbackRequestUrl"]);
            Assert.Equal("P1", (string)job["caShareComponentConfig"]["tradingSystemCode"]);
            Assert.Equal("http://127.0.0.1:1/sign", (string)job["caShareComponentConfig"]["serviceUrl"]);
            Assert.Equal("id1", (string)job["caShareComponentConfig"]["clientId"]);
            Assert.Equal("secret1", (string)job["caShareComponentConfig"]["clientSecret"]);
            Assert.Equal("sig1", (string)job["caShareComponentConfig"]["signatureSecret"]);
            Assert.True(Stands.WaitFor(() => File.Exists(Path.Combine(dir, "signed.pdf"))));
        }

        [Fact]
        public void SignButtonSendsTheFormFieldsWithQRCodeIni()
        {
            string dir = Stands.NewFolder();
            string source = Path.Combine(dir, "form.docx");
            File.WriteAllText(source, "to be sealed");
            Services.Start();
            using (Form1 form = Stands.NewForm())
            {
                ((TextBox)Stands.Field(form, "txt_awaitingSignatureFilePath")).Text = source;
                ((TextBox)Stands.Field(form, "txt_signatureFileSavePath")).Text = dir;
                ((TextBox)Stands.Field(form, "txt_signatureFileName")).Text = "form-signed.docx";
                ((TextBox)Stands.Field(form, "txt_awaitingSignatureFileType")).Text = "docx";
                Stands.Invoke(form, "btn_init_Click");

                JToken job = loggedJob(source)["keyParameter"];
                Assert.Equal("docx", (string)job["document"]["awaitingSignatureFileType"]);
                Assert.Equal("form-signed.docx", (string)job["document"]["signatureFileName"]);
                Assert.Equal("http://127.0.0.1:18561/callback", (string)job["tradingSystemConfig"]["callbackRequestUrl"]);
                Assert.Equal("DEMO", (string)job["caShareComponentConfig"]["tradingSystemCode"]);
                Assert.Equal(Stands.ServiceUrl, (string)job["caShareComponentConfig"]["serviceUrl"]);
                Assert.Equal("demo-client", (string)job["caShareComponentConfig"]["clientId"]);
                Assert.Equal("demo-secret", (string)job["caShareComponentConfig"]["clientSecret"]);
                Assert.Equal("demo-signature-secret", (string)job["caShareComponentConfig"]["signatureSecret"]);
                Assert.True(Stands.WaitFor(() => File.Exists(Path.Combine(dir, "form-signed.docx"))));
            }
        }

        [Fact]
        public void UnreadableParameterFileAppendsResultCode1()
        {
            string dir = Stands.NewFolder();
            string result = Path.Combine(dir, "result.txt");
            File.WriteAllText(result, "before");
            Assert.True(MainUnit.ReadXml(Stands.ParameterFile(dir, "type=\"0\" resultfile=\"" + result + "\"")));
            string broken = Path.Combine(dir, "broken.xml");
            File.WriteAllText(broken, "this is not XML");

            Assert.False(MainUnit.ReadXml(broken));

            Assert.Equal("before{\"result\":1,\"resultmsg\":\"解析xml失败\"}", File.ReadAllText(result));
        }
    }
}
