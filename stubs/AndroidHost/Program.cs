// The start: launches the app on the device stand-in and reads one command a line.
using System;
using AndroidHost;

string assets = null;
string link = null;
for (int i = 0; i < args.Length - 1; i++)
{
    if (args[i] == "--assets") assets = args[++i];
    else if (args[i] == "--link") link = args[++i];
}

var launcher = new Launcher(assets);
launcher.Launch(link);
Console.WriteLine(launcher.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    string output = launcher.Run(line);
    if (output == null)
    {
        break;
    }
    Console.WriteLine(output);
}
