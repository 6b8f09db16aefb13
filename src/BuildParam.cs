using Newtonsoft.Json;

namespace demo
{
    /// <summary>
    /// The parts of one seal-signing job, sent to the local signing tool as a MessageModel.
    /// </summary>
    public class BuildParam
    {
        public Document m_document;
        public TradingSystemConfig m_TradingSystemConfig;
        public CaShareComponentConfig m_caShareComponentConfig;

        /// <summary>
        /// The job as JSON: the seal-signing scene with the document and both configurations.
        /// </summary>
        public string getJson()
        {
            MessageModel message = new MessageModel();
            message.CAShareUseScene = "SignatureSeal";      //签章场景
            message.keyParameter = new SignatureSealComponentConfig
            {
                document = m_document,
                tradingSystemConfig = m_TradingSystemConfig,
                caShareComponentConfig = m_caShareComponentConfig
            };
            return JsonConvert.SerializeObject(message);
        }
    }
}
