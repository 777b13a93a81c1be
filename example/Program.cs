using System;

namespace OpalDtm.Example
{
    // The host's part: filled by the host stand-in issue.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("OpalDtm example host");
            return 0;
        }
    }
}
