using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Starts the game and reads commands from standard input, one a line; after each it prints what
/// changed on screen. Commands: click NAME, drag FROM TO, hold NAME SECONDS, wait SECONDS,
/// show NAME, quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var scene = GameScene.Build();
        scene.frames(GameScene.frameTime);
        var shown = scene.screen();
        print(new OrderedDictionary<string, string>(), shown);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    case "click": scene.click(words[1]); break;
                    case "drag": scene.drag(words[1], words[2]); break;
                    case "hold": scene.hold(words[1], seconds(words[2])); break;
                    case "wait": scene.frames(seconds(words[1])); break;
                    case "show":
                        print(new OrderedDictionary<string, string>(), scene.screen(scene.find(words[1]).transform));
                        continue;
                    case "quit": return;
                    default: Console.WriteLine("unknown command: " + words[0]); continue;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine(e.Message);
                continue;
            }
            var now = scene.screen();
            print(shown, now);
            shown = now;
        }
    }

    static float seconds(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // Each changed or new entry as "name: text" or "name: [sprite]"; each gone one as "name: -".
    static void print(OrderedDictionary<string, string> before, OrderedDictionary<string, string> after)
    {
        foreach (var kv in after.Where(x => !before.ContainsKey(x.Key) || before[x.Key] != x.Value))
        {
            Console.WriteLine(kv.Key + ": " + kv.Value.Replace("\n", " / "));
        }
        foreach (var key in before.Keys.Where(x => !after.ContainsKey(x)))
        {
            Console.WriteLine(key + ": -");
        }
    }
}
