// Starts the scene and reads one command a line from standard input until "quit" or its end.
using System;
using System.Globalization;

var scene = new Scene();
scene.Start();
Console.WriteLine("commands: swipe X1 X2 | wait SECONDS | tap Script.Method or NAME | show | quit");
// Ends at the end of input, where ReadLine gives null, or at a line that trims to "quit";
// scene.Quit runs in both cases.
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // The invariant culture makes "0.5" parse alike in every locale; a word that is no number
    // throws FormatException, and nothing here catches it.
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    switch (words.Length > 0 ? words[0] : "")
    {
        case "swipe" when words.Length == 3: scene.Swipe(Number(1), Number(2)); break;
        case "wait" when words.Length == 2: scene.Wait(Number(1)); break;
        case "tap" when words.Length == 2: if (!scene.Tap(words[1])) Console.WriteLine("nothing to tap: " + words[1]); break;
        case "show": Console.Write(scene.Show()); break;
        case "": break;
        default: Console.WriteLine("unknown command: " + line); break;
    }
}
scene.Quit();
