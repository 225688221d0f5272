/*
 * Base for the per-operation reply handlers. Ftp feeds each received message to OnReceive;
 * subclasses read reply codes through GetBuffer, answer with Send on the shared control stream in
 * data, and parse passive-mode replies with GetDataport.
 */
using System;
using System.Text;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    public abstract class FtpStateMachine : FtpBase
    {
        // Data, Logic
        public Data data;

        public FtpStateMachine(Data data)
        {
            this.data = data;
        }

        /// <summary>
        /// Logs only the first line, replacing the password for PASS, and appends CRLF unless the
        /// text already ends in '\n'. Fails if data.stream is null, that is, before a successful
        /// Connect.
        /// </summary>
        public virtual bool Send(string send)
        {
            string logLine = send.Split('\n')[0];
            if (logLine.StartsWith("PASS ", StringComparison.Ordinal))
            {
                logLine = "PASS ****";
            }
            FSLogger.Info("SEND <<<" + logLine);
            if (send[send.Length - 1] != '\n')
            {
                send += "\r\n";
            }
            byte[] buf = Encoding.UTF8.GetBytes(send);
            data.stream.Write(buf, 0, buf.Length);
            data.stream.Flush();
            return true;
        }
        /// <summary>
        /// Returns the space-separated tokens of the first line. String.Split always yields at
        /// least one element, so the result is true for any message.
        /// </summary>
        public virtual bool GetBuffer(string message, out string[] words)
        {
            string[] lines = message.Split('\n');
            foreach (string line in lines)
            {
                FSLogger.Info("[" + line + "]");
            }
            words = lines[0].Split(' ');
            return (words.Length > 0);
        }
        /// <summary>
        /// Only logs; it sends nothing and leaves the connection open.
        /// </summary>
        public void Exit()
        {
            FSLogger.Info("" + this);
        }

        /// <summary>
        /// Reads the last "(...)" group as six comma-separated numbers and returns the fifth times
        /// 256 plus the sixth; for example, "(a,b,c,d,19,137)" gives 19*256+137 = 5001. Returns 0
        /// when the parentheses are missing or there are not exactly six parts, and a non-numeric
        /// fifth or sixth part throws.
        /// </summary>
        public int GetDataport(string message)
        {

            int port = 0;
            int startpos = message.LastIndexOf('(');
            int endpos = message.LastIndexOf(')');
            if (startpos > 0 && endpos > 0)
            {
                string porttxt = message.Substring(startpos + 1, endpos - startpos - 1);
                string[] ports = porttxt.Split(',');
                if (ports.Length == 6)
                {
                    port = Convert.ToInt32(ports[4]) * 256 + Convert.ToInt32(ports[5]);
                    FSLogger.Info(string.Format("GetDataport> ports: [{0}] [{1}] port: [{2}]", porttxt, ports.Length, port));
                }
            }
            return port;
        }
        public abstract void OnReceive(string message);
    }
}
