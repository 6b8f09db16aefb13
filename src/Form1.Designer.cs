namespace demo
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btn_login = new System.Windows.Forms.Button();
            this.btn_sign = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn_refresh = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lbl_hint = new System.Windows.Forms.Label();
            this.btn_caData = new System.Windows.Forms.Button();
            this.txt_authInfo = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_publicKeyAlgorithm = new System.Windows.Forms.TextBox();
            this.txt_messageSignatureValue = new System.Windows.Forms.TextBox();
            this.btn_checkSign = new System.Windows.Forms.Button();
            this.btn_signData = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_signtureMessage = new System.Windows.Forms.TextBox();
            this.lbl_QrCodeShowText = new System.Windows.Forms.Label();
            this.lbl_hint2 = new System.Windows.Forms.Label();
            this.签章 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_servicesInit = new System.Windows.Forms.Button();
            this.txt_awaitingSignatureFileType = new System.Windows.Forms.TextBox();
            this.txt_signatureFileName = new System.Windows.Forms.TextBox();
            this.txt_signatureFileSavePath = new System.Windows.Forms.TextBox();
            this.txt_awaitingSignatureFileName = new System.Windows.Forms.TextBox();
            this.txt_awaitingSignatureFilePath = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.签章.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_login
            // 
            this.btn_login.Location = new System.Drawing.Point(38, 174);
            this.btn_login.Name = "btn_login";
            this.btn_login.Size = new System.Drawing.Size(75, 23);
            this.btn_login.TabIndex = 0;
            this.btn_login.Text = "登录";
            this.btn_login.UseVisualStyleBackColor = true;
            this.btn_login.Click += new System.EventHandler(this.btn_login_Click);
            // 
            // btn_sign
            // 
            this.btn_sign.Location = new System.Drawing.Point(733, 63);
            this.btn_sign.Name = "btn_sign";
            this.btn_sign.Size = new System.Drawing.Size(75, 23);
            this.btn_sign.TabIndex = 1;
            this.btn_sign.Text = "签章";
            this.btn_sign.UseVisualStyleBackColor = true;
            this.btn_sign.Click += new System.EventHandler(this.btn_init_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Location = new System.Drawing.Point(13, 226);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(376, 372);
            this.panel1.TabIndex = 4;
            // 
            // btn_refresh
            // 
            this.btn_refresh.Location = new System.Drawing.Point(38, 653);
            this.btn_refresh.Name = "btn_refresh";
            this.btn_refresh.Size = new System.Drawing.Size(301, 23);
            this.btn_refresh.TabIndex = 5;
            this.btn_refresh.Text = "刷新二维码";
            this.btn_refresh.UseVisualStyleBackColor = true;
            // 
            // lbl_hint
            // 
            this.lbl_hint.AutoSize = true;
            this.lbl_hint.Location = new System.Drawing.Point(28, 200);
            this.lbl_hint.Name = "lbl_hint";
            this.lbl_hint.Size = new System.Drawing.Size(41, 12);
            this.lbl_hint.TabIndex = 6;
            this.lbl_hint.Text = "label1";
            // 
            // btn_caData
            // 
            this.btn_caData.Location = new System.Drawing.Point(130, 174);
            this.btn_caData.Name = "btn_caData";
            this.btn_caData.Size = new System.Drawing.Size(75, 23);
            this.btn_caData.TabIndex = 7;
            this.btn_caData.Text = "获取CA信息";
            this.btn_caData.UseVisualStyleBackColor = true;
            this.btn_caData.Click += new System.EventHandler(this.btn_caData_Click);
            // 
            // txt_authInfo
            // 
            this.txt_authInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_authInfo.Location = new System.Drawing.Point(3, 3);
            this.txt_authInfo.Multiline = true;
            this.txt_authInfo.Name = "txt_authInfo";
            this.txt_authInfo.Size = new System.Drawing.Size(605, 457);
            this.txt_authInfo.TabIndex = 8;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(395, 191);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(619, 489);
            this.tabControl1.TabIndex = 9;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txt_authInfo);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(611, 463);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "CA信息";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.txt_publicKeyAlgorithm);
            this.tabPage2.Controls.Add(this.txt_messageSignatureValue);
            this.tabPage2.Controls.Add(this.btn_checkSign);
            this.tabPage2.Controls.Add(this.btn_signData);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.txt_signtureMessage);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(611, 463);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "签名";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(64, 426);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "公钥算法";
            // 
            // txt_publicKeyAlgorithm
            // 
            this.txt_publicKeyAlgorithm.Location = new System.Drawing.Point(123, 423);
            this.txt_publicKeyAlgorithm.Name = "txt_publicKeyAlgorithm";
            this.txt_publicKeyAlgorithm.Size = new System.Drawing.Size(144, 21);
            this.txt_publicKeyAlgorithm.TabIndex = 5;
            // 
            // txt_messageSignatureValue
            // 
            this.txt_messageSignatureValue.Location = new System.Drawing.Point(29, 129);
            this.txt_messageSignatureValue.Multiline = true;
            this.txt_messageSignatureValue.Name = "txt_messageSignatureValue";
            this.txt_messageSignatureValue.Size = new System.Drawing.Size(471, 256);
            this.txt_messageSignatureValue.TabIndex = 4;
            // 
            // btn_checkSign
            // 
            this.btn_checkSign.Location = new System.Drawing.Point(151, 91);
            this.btn_checkSign.Name = "btn_checkSign";
            this.btn_checkSign.Size = new System.Drawing.Size(75, 23);
            this.btn_checkSign.TabIndex = 3;
            this.btn_checkSign.Text = "验签";
            this.btn_checkSign.UseVisualStyleBackColor = true;
            this.btn_checkSign.Click += new System.EventHandler(this.btn_checkSign_Click);
            // 
            // btn_signData
            // 
            this.btn_signData.Location = new System.Drawing.Point(31, 91);
            this.btn_signData.Name = "btn_signData";
            this.btn_signData.Size = new System.Drawing.Size(75, 23);
            this.btn_signData.TabIndex = 2;
            this.btn_signData.Text = "签名";
            this.btn_signData.UseVisualStyleBackColor = true;
            this.btn_signData.Click += new System.EventHandler(this.btn_signData_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(33, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "待签名消息";
            // 
            // txt_signtureMessage
            // 
            this.txt_signtureMessage.Location = new System.Drawing.Point(28, 54);
            this.txt_signtureMessage.Name = "txt_signtureMessage";
            this.txt_signtureMessage.Size = new System.Drawing.Size(472, 21);
            this.txt_signtureMessage.TabIndex = 0;
            // 
            // lbl_QrCodeShowText
            // 
            this.lbl_QrCodeShowText.AutoSize = true;
            this.lbl_QrCodeShowText.Location = new System.Drawing.Point(53, 608);
            this.lbl_QrCodeShowText.Name = "lbl_QrCodeShowText";
            this.lbl_QrCodeShowText.Size = new System.Drawing.Size(41, 12);
            this.lbl_QrCodeShowText.TabIndex = 10;
            this.lbl_QrCodeShowText.Text = "label2";
            // 
            // lbl_hint2
            // 
            this.lbl_hint2.AutoSize = true;
            this.lbl_hint2.Location = new System.Drawing.Point(48, 635);
            this.lbl_hint2.Name = "lbl_hint2";
            this.lbl_hint2.Size = new System.Drawing.Size(41, 12);
            this.lbl_hint2.TabIndex = 11;
            this.lbl_hint2.Text = "label2";
            // 
            // 签章
            // 
            this.签章.Controls.Add(this.button1);
            this.签章.Controls.Add(this.label7);
            this.签章.Controls.Add(this.label6);
            this.签章.Controls.Add(this.label5);
            this.签章.Controls.Add(this.label4);
            this.签章.Controls.Add(this.label3);
            this.签章.Controls.Add(this.btn_servicesInit);
            this.签章.Controls.Add(this.txt_awaitingSignatureFileType);
            this.签章.Controls.Add(this.txt_signatureFileName);
            this.签章.Controls.Add(this.txt_signatureFileSavePath);
            this.签章.Controls.Add(this.txt_awaitingSignatureFileName);
            this.签章.Controls.Add(this.txt_awaitingSignatureFilePath);
            this.签章.Controls.Add(this.btn_sign);
            this.签章.Location = new System.Drawing.Point(13, 8);
            this.签章.Name = "签章";
            this.签章.Size = new System.Drawing.Size(814, 160);
            this.签章.TabIndex = 12;
            this.签章.TabStop = false;
            this.签章.Text = "签章";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(40, 131);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 12;
            this.label7.Text = "文件类型";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(40, 104);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(101, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "签章后文件的名称";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(40, 77);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(125, 12);
            this.label5.TabIndex = 10;
            this.label5.Text = "签章后文件的保存路径";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(40, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "待签章文件名称";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(40, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 8;
            this.label3.Text = "待签章文件";
            // 
            // btn_servicesInit
            // 
            this.btn_servicesInit.Location = new System.Drawing.Point(733, 20);
            this.btn_servicesInit.Name = "btn_servicesInit";
            this.btn_servicesInit.Size = new System.Drawing.Size(75, 23);
            this.btn_servicesInit.TabIndex = 7;
            this.btn_servicesInit.Text = "服务初始化";
            this.btn_servicesInit.UseVisualStyleBackColor = true;
            this.btn_servicesInit.Click += new System.EventHandler(this.btn_servicesInit_Click);
            // 
            // txt_awaitingSignatureFileType
            // 
            this.txt_awaitingSignatureFileType.Location = new System.Drawing.Point(167, 128);
            this.txt_awaitingSignatureFileType.Name = "txt_awaitingSignatureFileType";
            this.txt_awaitingSignatureFileType.Size = new System.Drawing.Size(526, 21);
            this.txt_awaitingSignatureFileType.TabIndex = 6;
            this.txt_awaitingSignatureFileType.Text = "pdf";
            // 
            // txt_signatureFileName
            // 
            this.txt_signatureFileName.Location = new System.Drawing.Point(167, 101);
            this.txt_signatureFileName.Name = "txt_signatureFileName";
            this.txt_signatureFileName.Size = new System.Drawing.Size(526, 21);
            this.txt_signatureFileName.TabIndex = 5;
            this.txt_signatureFileName.Text = "签章空白文档2.pdf";
            // 
            // txt_signatureFileSavePath
            // 
            this.txt_signatureFileSavePath.Location = new System.Drawing.Point(167, 74);
            this.txt_signatureFileSavePath.Name = "txt_signatureFileSavePath";
            this.txt_signatureFileSavePath.Size = new System.Drawing.Size(526, 21);
            this.txt_signatureFileSavePath.TabIndex = 4;
            this.txt_signatureFileSavePath.Text = "F:\\工作内容\\文档\\PDF\\Test";
            // 
            // txt_awaitingSignatureFileName
            // 
            this.txt_awaitingSignatureFileName.Location = new System.Drawing.Point(167, 47);
            this.txt_awaitingSignatureFileName.Name = "txt_awaitingSignatureFileName";
            this.txt_awaitingSignatureFileName.Size = new System.Drawing.Size(526, 21);
            this.txt_awaitingSignatureFileName.TabIndex = 3;
            this.txt_awaitingSignatureFileName.Text = "空白文档2.pdf";
            // 
            // txt_awaitingSignatureFilePath
            // 
            this.txt_awaitingSignatureFilePath.Location = new System.Drawing.Point(167, 20);
            this.txt_awaitingSignatureFilePath.Name = "txt_awaitingSignatureFilePath";
            this.txt_awaitingSignatureFilePath.Size = new System.Drawing.Size(526, 21);
            this.txt_awaitingSignatureFilePath.TabIndex = 2;
            this.txt_awaitingSignatureFilePath.Text = "F:\\工作内容\\文档\\PDF\\Test\\空白文档2.pdf";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(733, 126);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 13;
            this.button1.Text = "初始及签章";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1025, 739);
            this.Controls.Add(this.签章);
            this.Controls.Add(this.lbl_hint2);
            this.Controls.Add(this.lbl_QrCodeShowText);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btn_caData);
            this.Controls.Add(this.lbl_hint);
            this.Controls.Add(this.btn_refresh);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btn_login);
            this.Name = "Form1";
            this.Text = " ";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.签章.ResumeLayout(false);
            this.签章.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btn_login;
        private System.Windows.Forms.Button btn_sign;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btn_refresh;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lbl_hint;
        private System.Windows.Forms.Button btn_caData;
        private System.Windows.Forms.TextBox txt_authInfo;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox txt_messageSignatureValue;
        private System.Windows.Forms.Button btn_checkSign;
        private System.Windows.Forms.Button btn_signData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_signtureMessage;
        private System.Windows.Forms.Label lbl_QrCodeShowText;
        private System.Windows.Forms.Label lbl_hint2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txt_publicKeyAlgorithm;
        private System.Windows.Forms.GroupBox 签章;
        private System.Windows.Forms.Button btn_servicesInit;
        private System.Windows.Forms.TextBox txt_awaitingSignatureFileType;
        private System.Windows.Forms.TextBox txt_signatureFileName;
        private System.Windows.Forms.TextBox txt_signatureFileSavePath;
        private System.Windows.Forms.TextBox txt_awaitingSignatureFileName;
        private System.Windows.Forms.TextBox txt_awaitingSignatureFilePath;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button button1;
    }
}
