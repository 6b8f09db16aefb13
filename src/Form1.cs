/*
 * Drives a WinForms demo of QR-code login, message signing and document sealing. Login and signing
 * each request a QR code through the shared m_QRInfo object, show its image in panel1, store its
 * tid in m_tid, and poll the scan state every 4 seconds with timer1. The later CA-info, signature
 * and verify buttons read what that polling left in m_QRInfo and the text boxes. Sealing builds a
 * Document plus two config objects, from the text boxes and QRCode.ini or from MainUnit, and hands
 * them to Services.WebSocket.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using System.Reflection;

using System.IO;
using System.Web;
using System.Runtime.InteropServices;

namespace demo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds the tid of the most recent login or signing QR code. Both tick handlers do nothing
        /// while it is null or empty, and btn_caData_Click reuses it.
        /// </summary>
        string m_tid;//编号
        
        public Form1()
        {
            InitializeComponent();
        }

        //获取ini文件
        //这个函数获取程序当前路径下的配置文件的值
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder value, int size, string filePath);
        
        /// <summary>
        /// Shared by every handler. Each call stores its results in its m_ fields, so a handler
        /// reads the fields filled by the call just before it.
        /// </summary>
        QRInfo m_QRInfo = new QRInfo();
        //将Base64编码转换成图片
        public static Bitmap Base64StringToImage(string qrCodeImageBase64)
        {
            // An invalid Base64 string makes Convert.FromBase64String throw before any stream is
            // created.
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(qrCodeImageBase64)))
            using (Image qrCodeImage = Image.FromStream(stream))
            {
                // GDI+ needs the source stream to stay open for as long as an image loaded from it
                // is used. Drawing into a new 170x170 Bitmap gives a copy that still works after
                // both usings dispose the stream and the source image.
                return new Bitmap(qrCodeImage, 170, 170);
            }
        }
                
        /// <summary>
        /// 加入签章及相关服务器端配置（一次即可）
        /// </summary>
        public void openWebSocket()
        {
            // Called by the "服务初始化" button. Form1_Load and button1_Click call Services.Start
            // directly.
            Services.Start();
        }

        /// <summary>
        /// 通过文档，以及第三方设置的参数，发起签章通知客户端（websocket连接）
        /// </summary>
        private async void btn_init_Click(object sender, EventArgs e)
        {
            //装载签章前后的文件
            Document m_document = new Document()
            {
                awaitingSignatureFilePath = this.txt_awaitingSignatureFilePath.Text,
                awaitingSignatureFileName = this.txt_awaitingSignatureFileName.Text,
                signatureFileSavePath = this.txt_signatureFileSavePath.Text,
                signatureFileName = this.txt_signatureFileName.Text,
                awaitingSignatureFileType = this.txt_awaitingSignatureFileType.Text
            };

            // Only callbackRequestUrl is set on this object. The ini file supplies it below.
            TradingSystemConfig m_TradingSystemConfig = new TradingSystemConfig();
            

            CaShareComponentConfig m_caShareComponentConfig = new CaShareComponentConfig();

            // The ini file is looked up next to the executing assembly, not in the current working
            // directory.
            string iniFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\QRCode.ini";
            int length = 1024;
            // All six reads share this buffer. Each call overwrites it, so every value is copied
            // out with ToString before the next read.
            StringBuilder temp = new StringBuilder(length);

            //调取数值
            GetPrivateProfileString("QRCode", "tradingSystemCode", "", temp, length, iniFilePath);
            // A missing key or missing file leaves the default "" in the buffer, so that field
            // becomes an empty string rather than null.
            m_caShareComponentConfig.tradingSystemCode = temp.ToString();

            GetPrivateProfileString("QRCode", "serviceSignUrl", "", temp, length, iniFilePath);
            // The ini key is serviceSignUrl, but it fills the serviceUrl property.
            m_caShareComponentConfig.serviceUrl = temp.ToString();

            GetPrivateProfileString("QRCode", "clientId", "", temp, length, iniFilePath);
            m_caShareComponentConfig.clientId = temp.ToString();

            GetPrivateProfileString("QRCode", "clientSecret", "", temp, length, iniFilePath);
            m_caShareComponentConfig.clientSecret = temp.ToString();

            GetPrivateProfileString("QRCode", "signatureSecret", "", temp, length, iniFilePath);
            m_caShareComponentConfig.signatureSecret = temp.ToString();

            GetPrivateProfileString("QRCode", "callbackRequestUrl", "", temp, length, iniFilePath);
            m_TradingSystemConfig.callbackRequestUrl = temp.ToString();


            // async void: the click handler returns at this await. An exception thrown from
            // Services.WebSocket is not returned to any caller.
            await Services.WebSocket(new BuildParam() { 
                m_document= m_document,
                m_TradingSystemConfig = m_TradingSystemConfig,
                m_caShareComponentConfig= m_caShareComponentConfig
            });            
        }

        /// <summary>
        /// 查询二维码是否被扫.
        /// </summary>
        /// <param name="ATid"></param>
        /// <returns>扫码的状态</returns>
        public string queryQRCodeScannedStatus(string ATid)
        {
            // Stays empty unless the query returns true and the response code is exactly "200".
            // Otherwise it keeps the empty value.
            string state = string.Empty;
            if (m_QRInfo.queryQRCodeScannedStatus(ATid))
            {
                if (m_QRInfo.m_responeInfo.code == "200")
                {
                    state = m_QRInfo.m_scanResult.scannedStatus;
                }
            }
            return state;
        }
        /// <summary>
        /// 获取签名二维码状态
        /// </summary>
        public void getQRCodeSignStatus(object sender, EventArgs e)
        {
            // Tick handler for the signing QR code. Until a code has been generated it returns
            // without querying.
            if (!string.IsNullOrEmpty(m_tid))
            {
                string state = string.Empty;
                // Repeats queryQRCodeScannedStatus inline so the same m_QRInfo state can be used
                // for the signature fetch below.
                if (m_QRInfo.queryQRCodeScannedStatus(m_tid))
                {
                    if (m_QRInfo.m_responeInfo.code == "200")
                    {
                        state = m_QRInfo.m_scanResult.scannedStatus;
                    }
                }

                if (state == GlobalConstants.SWEEPState_Authorized)
                {
                    // The timer is stopped before the fetch and the modal MessageBox. The box runs
                    // its own message loop, so a running timer would keep firing this handler
                    // while it is open.
                    timer1.Enabled = false;
                    m_QRInfo.getMessageSignatureValue(m_tid);

                    // These two boxes are what btn_checkSign_Click later passes to
                    // verifySignatureValue, together with the original message.
                    txt_messageSignatureValue.Text = m_QRInfo.m_messageSignatureInfo.messageSignatureValue;
                    txt_publicKeyAlgorithm.Text = m_QRInfo.m_messageSignatureInfo.publicKeyAlgorithm;

                    lbl_hint.Text = "已授权。";
                    MessageBox.Show("扫码成功！");
                    return;
                }

                if (state == GlobalConstants.SWEEPState_Expire)
                {
                    // An expired code ends polling, so the user must generate a new code to
                    // continue.
                    lbl_hint.Text = "二维码已失效,请重新生成二维码！";
                    
                    timer1.Enabled = false;
                    return;
                }

                if (state == GlobalConstants.SWEEPState_NoScan)
                {
                    // The NoScan and Unauthorized states leave the timer running, so polling
                    // repeats after the next 4000 ms.
                    lbl_hint.Text = "未扫码,等待扫码中...";
                    return;
                }
                if (state == GlobalConstants.SWEEPState_Unauthorized)
                {
                    lbl_hint.Text = "已扫码未授权,等待授权中...";
                    return;
                }
            }
        }
        /// <summary>
        /// 获取二维码状态
        /// </summary>
        public void getQRCodeStatus(object sender, EventArgs e)
        {
            // Login tick handler. It differs from getQRCodeSignStatus only in that authorization
            // fetches no signature.
            if (!string.IsNullOrEmpty(m_tid))
            {
                string state = queryQRCodeScannedStatus(m_tid);
                if (state == GlobalConstants.SWEEPState_Authorized)
                {
                    timer1.Enabled = false;
                    lbl_hint.Text = "已授权。";
                    MessageBox.Show("扫码成功！");
                    return;
                }

                if (state == GlobalConstants.SWEEPState_Expire)
                {
                    lbl_hint.Text = "二维码已失效,请重新生成二维码！";
                    timer1.Enabled = false;
                    return;
                }
                
                if (state == GlobalConstants.SWEEPState_NoScan)
                {
                    lbl_hint.Text = "未扫码,等待扫码中...";
                    return;
                }
                if (state == GlobalConstants.SWEEPState_Unauthorized)
                {
                    lbl_hint.Text = "已扫码未授权,等待授权中...";
                    return;
                }
            }
        }


        /// <summary>
        /// 获取用户的ca信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_login_Click(object sender, EventArgs e)
        {
            //生成二维码登录
            m_QRInfo.generateLoginQRCode();
            // On any code other than "200", m_tid, the image and the timer stay as they were.
            if (m_QRInfo.m_responeInfo.code == "200")
            {
                m_tid = m_QRInfo.m_QRCodeInfo.tid;
                // The old background image is disposed only after the new one is assigned, so the
                // panel never paints a disposed image.
                Image oldImage = panel1.BackgroundImage;
                panel1.BackgroundImage = Base64StringToImage(m_QRInfo.m_QRCodeInfo.qrCodeImageBase64);
                oldImage?.Dispose();
                panel1.BackgroundImageLayout = ImageLayout.Stretch;
                // The timer polls every 4000 ms, so the first status check comes about 4 seconds
                // after the code appears.
                timer1.Interval = 4000;
                // Removing a handler that is not attached does nothing. Removing both and then
                // adding one leaves exactly one tick handler, however often login and signing are
                // clicked.
                timer1.Tick -= getQRCodeStatus;
                timer1.Tick -= getQRCodeSignStatus;
                timer1.Tick += new EventHandler(getQRCodeStatus);
                timer1.Start();
            }

        }
        /// <summary>
        /// 追加文本到文本框
        /// </summary>
        /// <param name="txt"></param>
        public void AppendLine(string txt)
        {
            // A null or empty value adds nothing. Any other value gets a newline in front. For
            // example, "tid:7" on an empty box gives a leading blank line, then "tid:7".
            txt_authInfo.AppendText(string.IsNullOrEmpty(txt) ? txt : string.Format("{0}{1}", System.Environment.NewLine, txt));
            txt_authInfo.ScrollToCaret();
            txt_authInfo.Refresh();            
        }
        /// <summary>
        /// Uses m_tid, so it returns data for whichever QR code, login or signing, was generated
        /// last.
        /// </summary>
        private void btn_caData_Click(object sender, EventArgs e)
        {
            //获取认证信息
            if (m_QRInfo.getUserAuthInfo(m_tid))
            {
                AppendLine("tid:" + m_QRInfo.m_authInfo.tid);
                AppendLine(m_QRInfo.m_authInfo.orgTransactionCode);
                AppendLine(m_QRInfo.m_authInfo.personalTransactionCode);
                AppendLine(m_QRInfo.m_authInfo.idCardHash);
                AppendLine(m_QRInfo.m_authInfo.orgCode);
                AppendLine(m_QRInfo.m_authInfo.orgName);
                AppendLine(m_QRInfo.m_authInfo.loginUserType);
                AppendLine(m_QRInfo.m_authInfo.personalName);
                AppendLine(m_QRInfo.m_authInfo.signatureCert);
                AppendLine(m_QRInfo.m_authInfo.publicKeyAlgorithm);
                AppendLine(m_QRInfo.m_authInfo.telephoneNumber);
                AppendLine(m_QRInfo.m_authInfo.idCardType);
                AppendLine(m_QRInfo.m_authInfo.orgLicenceType);
                AppendLine(m_QRInfo.m_authInfo.caOrgCode);
                AppendLine(m_QRInfo.m_authInfo.signatureCertSn);
                AppendLine(m_QRInfo.m_authInfo.dataSignatureValue);
                AppendLine(m_QRInfo.m_authInfo.signatureData);               
            }
        }

        private void btn_signData_Click(object sender, EventArgs e)
        {
            // The message must be stored in m_commonParam before the QR code is generated, because
            // the generate call takes no arguments.
            m_QRInfo.m_commonParam.fSignatureMessage = this.txt_signtureMessage.Text;
            //生成签名二维码
            if (m_QRInfo.generateMessageSignatureQRCode()==true)
            {
                if (m_QRInfo.m_responeInfo.code == "200")
                {
                    m_tid = m_QRInfo.m_QRCodeInfo.tid;
                    lbl_QrCodeShowText.Text = m_QRInfo.m_QRCodeInfo.qrCodeShowText;
                    // The jump URL is shown in the second hint label, and the show text above it.
                    lbl_hint2.Text = m_QRInfo.m_QRCodeInfo.qrCodeJumpUrl;
                    Image oldImage = panel1.BackgroundImage;
                    panel1.BackgroundImage = Base64StringToImage(m_QRInfo.m_QRCodeInfo.qrCodeImageBase64);
                    oldImage?.Dispose();
                    panel1.BackgroundImageLayout = ImageLayout.Stretch;
                    timer1.Interval = 4000;
                    timer1.Tick -= getQRCodeStatus;
                    timer1.Tick -= getQRCodeSignStatus;
                    // The same handler swap as login, but the signing poller is attached, so the
                    // signature fields fill in once the code is authorized.
                    timer1.Tick += new EventHandler(getQRCodeSignStatus);
                    timer1.Start();
                }
            }

        }

        private void btn_checkSign_Click(object sender, EventArgs e)
        {
            // Nothing is shown when verification returns false.
            if(m_QRInfo.verifySignatureValue(txt_signtureMessage.Text,
                                            txt_messageSignatureValue.Text,
                                            txt_publicKeyAlgorithm.Text)==true)
            {
                MessageBox.Show("成功");
            }
        }

        private void btn_servicesInit_Click(object sender, EventArgs e)
        {
            openWebSocket();
        }
        /// <summary>
        /// 定制化整合，设置入口参数
        /// </summary>
        public async static void ActionFile()
        {
            //装载签章前后的文件
            Document m_document = new Document()
            {
                awaitingSignatureFilePath = MainUnit.fsScourceFile,
                awaitingSignatureFileName = MainUnit.fsScourceFileName,
                signatureFileSavePath = MainUnit.fsDestFile,
                signatureFileName = MainUnit.fsDestFileName,
                awaitingSignatureFileType = "pdf"
            };

            TradingSystemConfig m_TradingSystemConfig = new TradingSystemConfig();


            CaShareComponentConfig m_caShareComponentConfig = new CaShareComponentConfig();

            
            //调取数值
            m_caShareComponentConfig.tradingSystemCode = MainUnit.fsPlatformCode;
            m_caShareComponentConfig.serviceUrl = MainUnit.fsServiceSignUrl;
            m_caShareComponentConfig.clientId = MainUnit.fsClientId;
            m_caShareComponentConfig.clientSecret = MainUnit.fsClientSecret;
            m_caShareComponentConfig.signatureSecret = MainUnit.fsSignatureSecret;
            m_TradingSystemConfig.callbackRequestUrl = MainUnit.fsCallbackRequestUrl;


            // As with btn_init_Click, async void means callers such as Form1_Load continue without
            // waiting for this call.
            await Services.WebSocket(new BuildParam()
            {
                m_document = m_document,
                m_TradingSystemConfig = m_TradingSystemConfig,
                m_caShareComponentConfig = m_caShareComponentConfig
            });            
        }

        /// <summary>
        /// 初始化定制服务，以及模拟调用入口参数，启动通讯
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {            
            // Runs when the form loads, so the service starts and a sealing request is sent
            // without any button click.
            Services.Start();
            // Thread.Sleep blocks the UI thread for 3000 ms, so the form cannot paint or respond
            // before ActionFile runs.
            System.Threading.Thread.Sleep(3000);
            ActionFile();
        }

        
        /// <summary>
        /// 模拟二次点击调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Each click calls Services.Start again, then repeats the Form1_Load sequence,
            // including the 3-second block of the UI thread.
            Services.Start();
            System.Threading.Thread.Sleep(3000);
            ActionFile();
        }

    }
}
