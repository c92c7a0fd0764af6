// The start: loads the game's first scene, then does each command of standard input until it ends.
using System;
using UnityEngine;

Host.Register();
Engine.Start("start");
for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
    Host.Run(line);
