/*
 * Loads the game scene, then runs each typed line as a command and prints help for bad input.
 */
using System;
using Example;

GameScene.Load();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (string.IsNullOrWhiteSpace(line)) continue;
    try
    {
        if (!Commands.Run(line))
            Console.WriteLine(Commands.Help);
    }
    catch (FormatException)
    {
        Console.WriteLine(Commands.Help);
    }
}
