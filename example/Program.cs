// Starts the game at build index 0 (Splash); `classic` builds the classic GamePlay. Reads one
// command a line from standard input (see README). PlayerPrefs are written at the end, as
// Unity does at quit.
using System;
using System.Linq;

Host.Start(args.Contains("classic"));
string line;
bool going = true;
while (going && (line = Console.ReadLine()) != null) UnityEngine.Engine.Guard(() => going = Host.Do(line));
UnityEngine.PlayerPrefs.Save();
