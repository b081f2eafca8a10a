// Stand-in for the viewer that the launcher installs and starts (a renderer, not rebuilt): it only records that it ran, and with which arguments.
using System;
using System.IO;

namespace Viewer
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            var record = "viewer ran with: " + string.Join(" ", args);
            Console.WriteLine(record);
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "viewer-ran.txt"), record);
        }
    }
}
