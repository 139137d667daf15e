// Part of the WideTrack web-service stand-in (see WideTrackService.cs): started alone, it serves on
// http://127.0.0.1:<port>/WideTrack (the port of its first argument, default 8733) and writes its client proxy and
// configuration (WideTrack.cs, WideTrack.config) into the folder of its second argument (default: the current folder)
// for the project's proxy-file import, until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace WideTrackWebService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8733") + "/WideTrack";
            string folder = args.Length > 1 ? args[1] : Environment.CurrentDirectory;
            WideTrackService.Open(new WideTrackService(), address);
            WideTrackService.WriteClientFiles(Path.Combine(folder, "WideTrack.cs"), Path.Combine(folder, "WideTrack.config"), address);
            Console.WriteLine("WideTrack web-service stand-in on {0}; client files in {1}", address, folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
