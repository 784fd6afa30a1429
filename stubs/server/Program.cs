// Stand-in for the program's web services, which can't be had here: one command starts the HTTP
// server on 127.0.0.1 (service list, ASMX methods, pictures) and the FTP server for uploads.
//   mono StubServer.exe [port [ftpPort [dataDir]]]     (defaults from StubServer.exe.config)
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Threading;

namespace StubServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : Setting("port"));
            int ftpPort = int.Parse(args.Length > 1 ? args[1] : Setting("ftpPort"));
            string data = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args.Length > 2 ? args[2] : Setting("dataDir")));
            string www = Path.Combine(data, "www");
            foreach (string dir in new[] { "head", "result", "CombinationResult" })
                Directory.CreateDirectory(Path.Combine(www, dir));

            Db db = new Db(Path.Combine(data, "stub.db"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.sql"));
            // blank placeholder pictures for the system heads
            foreach (var head in db.Rows("SELECT Id, Ext, Color FROM head WHERE UserId IS NULL"))
            {
                string file = Path.Combine(www, "head", head["Id"] + "." + head["Ext"]);
                if (File.Exists(file))
                    continue;
                Pictures.Placeholder(file, ColorTranslator.FromHtml(Convert.ToString(head["Color"])));
                Pictures.Thumbnails(file);
            }

            FtpServer ftp = new FtpServer();
            ftp.Start(Setting("python"), ftpPort, www, Setting("ftpUser"), Setting("ftpPass"));
            HttpServer http = new HttpServer(port, new Services(db, www, port), www, Setting("pingIP"));
            http.Start();
            Console.WriteLine("StubServer listening on http://127.0.0.1:{0}/ (FTP 127.0.0.1:{1}), data in {2}; Ctrl+C stops it", port, ftpPort, data);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            http.Stop();
            ftp.Stop();
            return 0;
        }

        /// <summary>The file under www for a URL path, or null when it points outside.</summary>
        public static string LocalFile(string www, string urlPath)
        {
            string root = Path.GetFullPath(www) + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(urlPath).TrimStart('/')));
            return file.StartsWith(root) ? file : null;
        }

        private static string Setting(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (value == null)
                throw new ConfigurationErrorsException("setting " + key + " missing in StubServer.exe.config");
            return value;
        }
    }
}
