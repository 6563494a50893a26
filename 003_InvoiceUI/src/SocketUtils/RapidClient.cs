/*
 * Connect opens a TCP connection and starts a background thread. That thread reads length-prefixed
 * frames and passes each one to the callback until the stream fails. The failure is then reported
 * once through the same callback, with a null message. Send can be called from several threads,
 * because the lock keeps each length prefix and its body together on the wire.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SocketUtils
{
    /// <summary>
    /// TCP客户端：连接后在后台线程接收消息，每条消息交给回调；发送同样按消息成帧。
    /// 帧格式：4字节消息长度（小端 Int32）+ 消息内容。
    /// </summary>
    public class RapidClient
    {
        private readonly IPEndPoint remote;
        private TcpClient tcpClient;
        private NetworkStream stream;
        private readonly object sendLock = new object();

        public RapidClient(IPAddress address, int port)
        {
            remote = new IPEndPoint(address, port);
        }

        /// <summary>
        /// 连接服务端并开始接收；连接失败时抛出异常
        /// </summary>
        /// <param name="receive">收到消息：(服务端地址, 消息, 异常)，连接中断时消息为 null、异常非 null</param>
        public void Connection(Action<string, byte[], Exception> receive, object state)
        {
            // Each call replaces the client and stream fields used by Send and the receive thread.
            tcpClient = new TcpClient();
            try
            {
                tcpClient.Connect(remote);
            }
            catch (SocketException e)
            {
                // A refused connection is rethrown as an IOException that names the endpoint, with
                // the socket error kept as the inner exception.
                throw new IOException(" Server refused on " + remote, e);
            }
            stream = tcpClient.GetStream();
            Thread thread = new Thread(() => ReceiveLoop(receive)) { IsBackground = true };
            thread.Start();
        }

        public void Send(byte[] data, object state)
        {
            lock (sendLock)
            {
                // BitConverter uses the machine's byte order, which is little-endian on x86 and
                // x64 and matches the frame format.
                stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
                stream.Write(data, 0, data.Length);
                stream.Flush();
            }
        }

        private void ReceiveLoop(Action<string, byte[], Exception> receive)
        {
            string endPoint = remote.ToString();
            try
            {
                while (true)
                {
                    // Worked example: the prefix bytes 05 00 00 00 give a length of 5, so the next
                    // five bytes become one message.
                    byte[] message = ReadExactly(BitConverter.ToInt32(ReadExactly(4), 0));
                    receive(endPoint, message, null);
                }
            }
            catch (Exception e)
            {
                // A read error or a server close ends the loop. The callback then runs one last
                // time on this thread, with a null message.
                receive(endPoint, null, e);
            }
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                // Read can return fewer bytes than requested, so the loop keeps reading until
                // count is reached. A return of 0 means the peer closed the connection.
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException("Server closed the connection " + remote);
                }
                read += n;
            }
            return buffer;
        }
    }
}
