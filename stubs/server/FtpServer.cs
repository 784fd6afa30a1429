// Stand-in for the program's FTP upload server (CombinationBll.SaveImageAndUpload): Debian's
// python3-pyftpdlib, run as a child process on 127.0.0.1. The child watches its stdin, which this
// server holds open, so it ends with the server however the server ends.
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace StubServer
{
    public class FtpServer
    {
        private const string Script =
            "import os, sys, threading\n" +
            "from pyftpdlib.authorizers import DummyAuthorizer\n" +
            "from pyftpdlib.handlers import FTPHandler\n" +
            "from pyftpdlib.servers import FTPServer\n" +
            "port, root, user, password = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4]\n" +
            "auth = DummyAuthorizer()\n" +
            "auth.add_user(user, password, root, perm='elradfmw')\n" +
            "FTPHandler.authorizer = auth\n" +
            "server = FTPServer(('127.0.0.1', port), FTPHandler)\n" +
            "threading.Thread(target=lambda: (sys.stdin.read(), os._exit(0)), daemon=True).start()\n" +
            "server.serve_forever()\n";

        private Process process;

        public void Start(string python, int port, string root, string user, string password)
        {
            ProcessStartInfo info = new ProcessStartInfo(python,
                "-c " + Quote(Script) + " " + port + " " + Quote(root) + " " + Quote(user) + " " + Quote(password));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            process = Process.Start(info);
            for (int i = 0; i < 100; i++)
            {
                if (process.HasExited)
                    throw new Exception("FTP server (" + python + " with pyftpdlib) ended at start, code " + process.ExitCode);
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new Exception("FTP server did not answer on port " + port);
        }

        public void Stop()
        {
            if (process == null || process.HasExited)
                return;
            process.StandardInput.Close();
            if (!process.WaitForExit(3000))
                process.Kill();
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
