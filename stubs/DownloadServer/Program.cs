// Stand-in for the download server: answers ZipFile.bin with the address of release.zip, a zip of FOLDER made at each request.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace DownloadServer
{
    class Program
    {
        static void Main(string[] args)
        {
            string Folder = args[0];
            string Port = args.Length > 1 ? args[1] : "8080";
            HttpListener Listener = new HttpListener();
            Listener.Prefixes.Add("http://localhost:" + Port + "/");
            Listener.Start();
            Console.WriteLine("Serving " + Folder + " on http://localhost:" + Port + "/");
            while (true)
            {
                HttpListenerContext Context = Listener.GetContext();
                byte[] Body;
                switch (Context.Request.Url.AbsolutePath)
                {
                    case "/ZipFile.bin":
                        Context.Response.ContentType = "text/plain";
                        Body = Encoding.UTF8.GetBytes("http://" + Context.Request.Url.Authority + "/release.zip");
                        break;
                    case "/release.zip":
                        string ZipPath = Path.GetTempFileName();
                        File.Delete(ZipPath);
                        ZipFile.CreateFromDirectory(Folder, ZipPath);
                        Body = File.ReadAllBytes(ZipPath);
                        File.Delete(ZipPath);
                        Context.Response.ContentType = "application/zip";
                        break;
                    default:
                        Context.Response.StatusCode = 404;
                        Body = new byte[0];
                        break;
                }
                Context.Response.OutputStream.Write(Body, 0, Body.Length);
                Context.Response.Close();
            }
        }
    }
}
