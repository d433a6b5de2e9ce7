/*
 * Checks for a newer release by reading a version string from an XML document at a path held in
 * resources and comparing it with the running assembly's version. CheckVersion drives the flow: if
 * the remote version is greater, it asks the user, then starts the resource target and exits the
 * application. Any failure along the way is caught and reported only when messages are enabled.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net;
using System.Diagnostics;
using System.Xml;
using DCSQrstViewer.Properties;

namespace DCSQrstViewer
{
    internal class ChkVersion
    {
        #region メソッド

        #region 公開

        #region GetSvrVersion()

        /// <summary>
        /// サーバのバージョンを取得する
        /// </summary>
        public Version GetSvrVersion()
        {
            // This is a process-wide setting, so it also affects any later connection made through
            // ServicePointManager.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // With DTD processing prohibited, a document containing a DOCTYPE throws, and
            // CheckVersion treats that as a failed check.
            using (XmlTextReader reader = new XmlTextReader(Resources.VER_FILE_PATH) { DtdProcessing = DtdProcessing.Prohibit })
            {
                XElement xml = XElement.Load(reader);
                // A missing element throws a NullReferenceException and a malformed string throws
                // a FormatException; CheckVersion catches both.
                return new Version(xml.XPathSelectElement(Resources.VER_FILE_PATH__xPath).Value);
            }
        }

        #endregion

        #region GetThisVersion()

        /// <summary>
        /// 自分のバージョンを取得する
        /// </summary>
        public Version GetThisVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        #endregion

        #region CheckVersion()

        /// <summary>
        /// バージョンチェックを行う
        /// </summary>
        public void CheckVersion(Boolean isShowMessage = true)
        {
            try
            {
                if (GetSvrVersion() > GetThisVersion())
                {
                    if (MessageBox.Show("新しいバージョンが見つかりました。\r\nダウンロードしますか？",
                    "バージョンチェック", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        Process.Start(Resources.FILE_ZIP);
                        Application.Exit();
                    }
                }
                else
                {
                    // The update prompt above appears even in silent mode; the flag only
                    // suppresses this and the error message.
                    if (isShowMessage)
                    {
                        MessageBox.Show("最新バージョンを利用中です。",
                        "バージョンチェック", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception)
            {
                // When isShowMessage is false, failures are swallowed with no feedback.
                if (isShowMessage)
                {
                    MessageBox.Show("バージョンチェックに失敗しました。",
                    "バージョンチェック", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
