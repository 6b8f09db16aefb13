/*
 * These tests drive the window's seal-signing flow and check what the locally registered signing
 * tool received. The tool's folder is found from its open command under HKEY_CLASSES_ROOT, and
 * each line of its messages.log is read as one JSON job. Two tests start a job, one from a
 * parameter file and one from the form fields, then compare the logged keyParameter and wait for
 * the signed file to appear. One test removes the registry key and puts it back afterwards, and
 * one checks that a broken parameter file appends a result record.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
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
            // OpenSubKey returns null when the key is absent, so this throws if the tool is not
            // registered.
            string command = Registry.ClassesRoot.OpenSubKey(@"CAShareDetectInstallTool\shell\open\command").GetValue("").ToString();
            // For a command such as C:\Tool\tool.exe "%1", removing the quoted argument and
            // trimming leaves C:\Tool\tool.exe, so the log is C:\Tool\messages.log.
            string log = Path.Combine(Path.GetDirectoryName(command.Replace("\"%1\"", "").Trim()), "messages.log");
            JObject job = null;
            // The log may not exist yet or may not yet hold this job, so it is re-read until a
            // match appears. The last matching line wins, which skips older jobs for the same
            // path.
            Stands.WaitFor(() => File.Exists(log) && (job = File.ReadAllLines(log).Select(JObject.Parse)
                .LastOrDefault(j => (string)j["keyParameter"]["document"]["awaitingSignatureFilePath"] == ASourceFile)) != null);
            // WaitFor's result is ignored above, so a timeout only shows up here as a null job.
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
            // ReadXml must succeed first, because Services.Start and ActionFile below work from
            // what it read.
            Assert.True(MainUnit.ReadXml(Stands.ParameterFile(dir, "type=\"0\" sourcefile=\"" + source + "\" sourcefilename=\"doc.pdf\""
                + " destfilepath=\"" + dir + "\" destfilename=\"signed.pdf\" platformCode=\"P1\" serviceSignUrl=\"http://127.0.0.1:1/sign\""
                + " clientId=\"id1\" clientSecret=\"secret1\" signatureSecret=\"sig1\" callbackRequestUrl=\"http://127.0.0.1:1/back\"")));

            Services.Start();
            Form1.ActionFile();

            JToken job = loggedJob(source)["keyParameter"];
            // The JSON is compared as a compact string, so property order and exact values both
            // matter.
            Assert.Equal("{\"awaitingSignatureFilePath\":\"" + source + "\",\"awaitingSignatureFileName\":\"doc.pdf\",\"awaitingSignatureFileType\":\"pdf\","
                + "\"signatureFileSavePath\":\"" + dir + "\",\"signatureFileName\":\"signed.pdf\"}", job["document"].ToString(Formatting.None));
            Assert.Equal("http://127.0.0.1:1/back", (string)job["tradingSystemConfig"]["callbackRequestUrl"]);
            Assert.Equal("{\"tradingSystemCode\":\"P1\",\"serviceUrl\":\"http://127.0.0.1:1/sign\",\"clientId\":\"id1\",\"clientSecret\":\"secret1\","
                + "\"signatureSecret\":\"sig1\"}", job["caShareComponentConfig"].ToString(Formatting.None));
            // Signing is asynchronous, and the output name comes from destfilename.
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
                // The click handler is called by name.
                Stands.Invoke(form, "btn_init_Click");

                JToken job = loggedJob(source)["keyParameter"];
                Assert.Equal("docx", (string)job["document"]["awaitingSignatureFileType"]);
                // The form does not set the callback URL or the component config. The fixed values
                // expected here come from outside this test.
                Assert.Equal("http://127.0.0.1:18561/callback", (string)job["tradingSystemConfig"]["callbackRequestUrl"]);
                Assert.Equal("{\"tradingSystemCode\":\"DEMO\",\"serviceUrl\":\"" + Stands.ServiceUrl + "\",\"clientId\":\"demo-client\","
                    + "\"clientSecret\":\"demo-secret\",\"signatureSecret\":\"demo-signature-secret\"}", job["caShareComponentConfig"].ToString(Formatting.None));
                Assert.True(Stands.WaitFor(() => File.Exists(Path.Combine(dir, "form-signed.docx"))));
            }
        }

        [Fact]
        public void ServiceInitWithoutTheToolRegisteredStartsNothing()
        {
            string command = Registry.ClassesRoot.OpenSubKey(@"CAShareDetectInstallTool\shell\open\command").GetValue("").ToString();
            // The key is deleted so the handler cannot find the tool. The test has no assertion
            // and passes as long as the handler does not throw.
            Registry.ClassesRoot.DeleteSubKeyTree("CAShareDetectInstallTool");
            try
            {
                using (Form1 form = Stands.NewForm())
                {
                    Stands.Invoke(form, "btn_servicesInit_Click");
                }
            }
            finally
            {
                // The saved command is restored even on failure, so the other tests can still find
                // the tool.
                Registry.ClassesRoot.CreateSubKey(@"CAShareDetectInstallTool\shell\open\command").SetValue("", command);
            }
        }

        [Fact]
        public void UnreadableParameterFileAppendsResultCode1()
        {
            string dir = Stands.NewFolder();
            string result = Path.Combine(dir, "result.txt");
            File.WriteAllText(result, "before");
            // This valid file registers where results go, which the failed read below then uses.
            Assert.True(MainUnit.ReadXml(Stands.ParameterFile(dir, "type=\"0\" resultfile=\"" + result + "\"")));
            string broken = Path.Combine(dir, "broken.xml");
            File.WriteAllText(broken, "this is not XML");

            Assert.False(MainUnit.ReadXml(broken));

            // "before" is kept, which shows the failure record is appended rather than overwriting
            // the file.
            Assert.Equal("before{\"result\":1,\"resultmsg\":\"解析xml失败\"}", File.ReadAllText(result));
        }
    }
}
