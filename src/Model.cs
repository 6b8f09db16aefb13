namespace demo
{
    /// <summary>
    /// Top-level message: the use scene plus the seal-signing parameters it carries.
    /// </summary>
    public class MessageModel
    {
        public string CAShareUseScene { get; set; }
        public SignatureSealComponentConfig keyParameter { get; set; }
    }

    /// <summary>
    /// Groups the document, the trading system settings and the shared component credentials into
    /// one parameter object.
    /// </summary>
    public class SignatureSealComponentConfig
    {
        /// <summary>
        /// 待签章文件信息
        /// </summary>
        public Document document { get; set; }

        /// <summary>
        /// 交易系统信息
        /// </summary>
        public TradingSystemConfig tradingSystemConfig { get; set; }

        /// <summary>
        /// 共享组件配置信息
        /// </summary>
        public CaShareComponentConfig caShareComponentConfig { get; set; }
    }
    /// <summary>
    /// 文档信息
    /// </summary>
    public class Document
    {
        /// <summary>
        /// 待签章文件路径
        /// </summary>
        public string awaitingSignatureFilePath { get; set; }
        /// <summary>
        /// 待签章文件名称
        /// </summary>
        public string awaitingSignatureFileName { get; set; }
        /// <summary>
        /// 待签章文件类型（本期支持文件类型：docx、pdf）
        /// </summary>
        public string awaitingSignatureFileType { get; set; }

        /// <summary>
        /// 签章后文件保存路径（必填项。签章编辑器与调起源应用处在不同计算机中时，
        /// 需要注意signatureFileSavePath参数为交易系统客户端（也就是调起签章应用的客户端）的地址）
        /// </summary>
        public string signatureFileSavePath { get; set; }
        /// <summary>
        /// 签章后文件名（必填项，文件名加后缀，不必含路径）
        /// </summary>
        public string signatureFileName { get; set; }

    }
    /// <summary>
    /// Settings of the trading system that starts the signing session.
    /// </summary>
    public class TradingSystemConfig
    {
        /// <summary>
        /// 回调请求地址
        /// </summary>
        public string callbackRequestUrl { get; set; }
    }
    /// <summary>
    /// Credentials and endpoint for the shared component. Form1 fills these either from the QRCode
    /// section of the ini file or from MainUnit; an unset value stays null or empty.
    /// </summary>
    public class CaShareComponentConfig
    {
        /// <summary>
        /// 服务端分配交易系统编码
        /// </summary>
        public string tradingSystemCode { get; set; }

        /// <summary>
        /// 签章服务端地址
        /// </summary>
        public string serviceUrl { get; set; }

        /// <summary>
        /// 客户端标识ID
        /// </summary>
        public string clientId { get; set; }
        /// <summary>
        /// 令牌密钥
        /// </summary>
        public string clientSecret { get; set; }
        /// <summary>
        /// 签名密钥
        /// </summary>
        public string signatureSecret { get; set; }
    }  
}
