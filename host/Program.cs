// The start: does the engine's part. Starts WordCrow on the data folder DIR through the driver, then
// reads the driver's commands from standard input, one a line, until quit, the end of the input or
// the app quitting. What the app logs goes to standard error.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Driver driver = new Driver(args.Length > 0 ? args[0] : "WordCrowData", Console.Out);
        string line;
        while (!driver.Quit && (line = Console.ReadLine()) != null)
        {
            if (!driver.Run(line)) break;
        }
        return 0;
    }
}
