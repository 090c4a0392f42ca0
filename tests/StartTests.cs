/*
 * Runs Program.Main on scripted console input and captures what it prints. The output is split at
 * the echoed click, so the menu labels are checked before it and the first floor after it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void ExampleShowsTheMenuThenTheFirstFloorOfDungeon0()
    {
        PlayerPrefs.folder = TestGame.newPrefs();
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetIn(new StringReader("click dngn0\nshow floor\n"));
        Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            // Restoring stdout in finally keeps the console usable even when Main throws.
            Console.SetOut(stdout);
        }

        var lines = output.ToString().Split('\n');
        int click = Array.IndexOf(lines, "> click dngn0");
        Assert.Contains("dngn0.label: 草原", lines[..click]);
        Assert.Contains("dngn1.label: ???", lines[..click]);
        Assert.Contains("floor: 1F", lines[click..]);
        Assert.Contains("floorMsg: 草原 1F", lines[click..]);
        Assert.Contains(lines[click..], x => x.StartsWith("tile48.gnd: ["));
    }
}
