/*
 * Tests ChkVersion against a local HttpListener that serves a given XML body at the authority of
 * Resources.VER_FILE_PATH while a check runs. The cases cover silent startup, comparing server and
 * assembly versions, and failing when nothing listens or the version element is missing.
 */
using System;
using System.Net;
using System.Text;
using DCSQrstViewer.Properties;
using Xunit;

namespace DCSQrstViewer.Tests
{
    public class ChkVersionTests
    {
        /// <summary>
        /// Resources が示すアドレスでバージョンファイルを返しながら check を行う
        /// </summary>
        static void Serve(string xml, Action check)
        {
            var listener = new HttpListener();
            // Only the scheme, host and port are kept, so a request for any path on that server
            // matches.
            listener.Prefixes.Add(new Uri(Resources.VER_FILE_PATH).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            // Each Serve call answers only the first request.
            listener.GetContextAsync().ContinueWith(t =>
            {
                byte[] body = Encoding.UTF8.GetBytes(xml);
                t.Result.Response.OutputStream.Write(body, 0, body.Length);
                t.Result.Response.Close();
            });
            // Closing the listener in finally frees the prefix even when an assertion fails, so
            // the next Serve can bind it.
            try { check(); } finally { listener.Close(); }
        }

        static void Start(params string[] args)
        {
            typeof(ChkVersion).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void SilentStartShowsNothingWhenLatestOrFailed()
        {
            // Any message box would throw here, since the tests run with no display.
            Serve("<root><version>1.0.0.0</version></root>", () => Start("/silent"));
            // No listener is running now, so the fetch fails, and silent mode must still stay
            // quiet.
            Start("/silent");
        }

        [Fact]
        public void ServerVersionIsNewerOnlyWhenAComponentIsGreater()
        {
            var chk = new ChkVersion();
            Serve("<root><version>1.10.0</version></root>", () => Assert.True(chk.GetSvrVersion() > chk.GetThisVersion()));
            Serve("<root><version>1.0.0.0</version></root>", () => Assert.False(chk.GetSvrVersion() > chk.GetThisVersion()));
        }

        [Fact]
        public void ServerVersionFailsWhenUnreachableOrElementMissing()
        {
            var chk = new ChkVersion();
            // Nothing is listening here, so the request fails.
            Assert.ThrowsAny<WebException>(() => chk.GetSvrVersion());
            Serve("<root><ver>1.10.0</ver></root>", () => Assert.Throws<NullReferenceException>(() => chk.GetSvrVersion()));
        }
    }
}
