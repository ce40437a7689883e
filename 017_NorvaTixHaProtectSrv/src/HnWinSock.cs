/*
 * Wraps one TCP socket for a request/reply exchange. WSConnect resolves the host and keeps the
 * first address that accepts a connection. WSSendData sends an ASCII string and gathers the reply
 * text until the peer stops sending or the time limit passes. WSCloseConnection closes the socket.
 * WSConnect must run before WSSendData, which returns a failure string while no socket is held.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Obvebex.Common;
using Obvebex.Common.Core;
using Microsoft.VisualBasic;

namespace NorvaTix.HaProtectSrv
{
    class HnWinSock
    {
        private System.Net.Sockets.Socket m_socket;
        /// <summary>
        /// The result is true whether or not any address connected, so the outcome shows only in
        /// whether WSSendData finds a socket.
        /// </summary>
        public bool WSConnect(string sHostname, int iPort, int lTimeInterval, int lTimeOutLimit)
        {
            // Every address for the host is tried in order and the first that connects is kept; a
            // failed Connect moves on to the next address.
            foreach (IPAddress address1 in System.Net.Dns.GetHostEntry(sHostname).AddressList)
            {
                IPEndPoint addr = new(address1, iPort);
                Socket temp_socket = new(addr.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    temp_socket.Connect(addr);
                }
                catch (SocketException)
                {
                    temp_socket.Close();
                    continue;
                }
                if (temp_socket.Connected)
                {
                    m_socket = temp_socket;
                    break;
                }
            }
            return true;
        }

        public string WSSendData(string sData, int lTimeInterval, int lTimeOutLimit)
        {
            if (m_socket == null)
                return Properties.Resources.STR_CONNECTION_FAILED;

            byte[] sndBuf = Encoding.ASCII.GetBytes(sData);
            byte[] rcvBuf = new byte[256];
            try
            {
                m_socket.Send(sndBuf, sndBuf.Length, 0);

                int nReceivedLen = 0;
                string sRetVal = "";
                DateTime dt = DateTime.Now;

                // The loop ends when Receive returns 0, when Poll times out, or when the elapsed
                // whole seconds reach lTimeOutLimit / 1000. Because that is integer division, a
                // limit under 1000 gives 0, so only one read is made.
                do
                {
                    // Poll takes microseconds, so lTimeOutLimit is treated as milliseconds: a
                    // value of 3000 waits up to 3 s for data.
                    if (!m_socket.Poll(lTimeOutLimit * 1000, SelectMode.SelectRead))
                        break;
                    nReceivedLen = m_socket.Receive(rcvBuf, rcvBuf.Length, 0);

                    sRetVal += Encoding.ASCII.GetString(rcvBuf, 0, nReceivedLen);
                } while (nReceivedLen > 0 && DateAndTime.DateDiff(DateInterval.Second, dt, DateTime.Now) < (lTimeOutLimit / 1000));

                return sRetVal;
            }
            catch (Exception ex)
            {
                // Errors are logged and the caller gets an empty string.
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Both
                    , MsgBoxStyle.ApplicationModal, false, true);
            }

            return "";
        }

        public void WSCloseConnection()
        {
            if (m_socket != null)
                m_socket.Close();
        }
    }
}
