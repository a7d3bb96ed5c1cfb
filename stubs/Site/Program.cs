// Stand-in for the game-length site: serves it on the address given as the argument until the
// process is stopped.
using System;
using System.Threading;
using EVLETIX.Stubs;

var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
new GameSite(prefix).Start();
Console.WriteLine($"site stand-in listening on {prefix}");
Thread.Sleep(Timeout.Infinite);
