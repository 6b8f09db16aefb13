/*
 * Reads a parameter file named by the first command-line argument and then, depending on
 * MainUnit.fiType, does one of three things. It can encrypt data locally and write the result, run
 * a two-step HTTP exchange to fetch a decrypted key, or open Form1. Every branch reads static
 * MainUnit fields, so ReadXml must succeed before any of them runs. Both result branches append to
 * MainUnit.fsResultFile.
 */
using System;
using System.Windows.Forms;

namespace demo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // With no arguments the program exits without showing any window.
            if (args.Length == 0)
            {
                return;
            }
            string argui = string.Empty;
            if (args.Length >= 1)
            {
                // Only the first argument is used; any extra arguments are ignored.
                argui = args[0];
            }


            if (String.IsNullOrEmpty(argui)==false)
            {
                // When ReadXml returns false, the program exits without writing a result file.
                if (!MainUnit.ReadXml(argui)) return; //读取参数错误

                //直接执行加密
                if (MainUnit.fiType == 1)
                {
                    string fsResultData = "";
                    // Algorithm code "00" selects EncryptionGM and "01" selects EncryptionRsa. Any
                    // other code leaves fsResultData empty, so an empty string is appended.
                    if (MainUnit.fsPublicKeyAlgorithm == "00")
                    {
                        fsResultData = EncryptionGM.CmsEncrypt(MainUnit.fsOrdData, MainUnit.fsPublicKey);
                    }
                    else if (MainUnit.fsPublicKeyAlgorithm == "01")
                    {
                        fsResultData = EncryptionRsa.CmsEncrypt(MainUnit.fsOrdData, MainUnit.fsPublicKey);
                    }
                    // AppendAllText creates the file if it is missing and otherwise writes at its
                    // end, so repeated runs against the same file accumulate output.
                    System.IO.File.AppendAllText(MainUnit.fsResultFile, fsResultData);
                }
                else if (MainUnit.fiType == 2)
                {
                    string fsResultData = string.Empty;
                    MainUnit.PostReturn_EncryptionStrTo m = null;
                    //提交信封
                    MainUnit.fsNonce = Guid.NewGuid().ToString().ToLower();
                    // The timestamp is the current time plus five minutes, converted by
                    // ConvertDataTimeToLong.
                    MainUnit.fsTimestamp = MainUnit.ConvertDataTimeToLong(DateTime.Now.AddMinutes(5)).ToString();
                    MainUnit.fsAuthorization = QRInfo.getAuthorization(MainUnit.fsClientId, MainUnit.fsClientSecret);
                    MainUnit.fsServiceCode = "messageDecrypt";
                    MainUnit.fsFeatureCode = "uploadEncryptedKeyDataEnvelope";
                    MainUnit.fsBusinessData = MainUnit.getDecryptInfoJson;
                    // The signature is assigned after every other request field in this block has
                    // been set.
                    MainUnit.fsSignature = MainUnit.getSignature.ToLower();
                    m = MainUnit.HtmlRequestForEncryptionStrToDynamic();

                    // If the upload request fails or its code is not 200, fsResultData stays empty
                    // and an empty string is appended.
                    if (m != null && m.code == 200)
                    {
                        // This marker is what gets written when the upload succeeds but no usable
                        // decrypted key is found below.
                        fsResultData = @"uploadEncryptedKeyDataEnvelope";
                        //获取解密数据
                        MainUnit.PostReturn_GetDecryptInfo k = null;
                        // A fresh nonce and timestamp are generated for the second request rather
                        // than reusing those from the upload.
                        MainUnit.fsNonce = Guid.NewGuid().ToString().ToLower();
                        MainUnit.fsTimestamp = MainUnit.ConvertDataTimeToLong(DateTime.Now.AddMinutes(5)).ToString();
                        MainUnit.fsAuthorization = QRInfo.getAuthorization(MainUnit.fsClientId, MainUnit.fsClientSecret);
                        MainUnit.fsServiceCode = "messageDecrypt";
                        MainUnit.fsFeatureCode = "getDecryptedData";
                        MainUnit.fsBusinessData = QRInfo.getBusinessData("tid", MainUnit.fsTid);
                        MainUnit.fsSignature = MainUnit.getSignature.ToLower();
                        k = MainUnit.HtmlRequestForGetDecryptInfoDynamic();
                        if (k != null && k.code == 200)
                        {
                            // The first item whose decryptStatus is "0" wins. For data [status
                            // "1", status "0" key A, status "0" key B], the result is A.
                            foreach (var item in k.data)
                            {
                                if (item.decryptStatus == "0")
                                {
                                    fsResultData = item.decryptedKey;
                                    break;
                                }
                            }

                        }
                    }

                    System.IO.File.AppendAllText(MainUnit.fsResultFile, fsResultData);
                }
                else
                {
                    // Any fiType other than 1 or 2 opens the interactive form.
                    Application.Run(new Form1());
                }
            }

        }
    }
}
