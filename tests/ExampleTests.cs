/*
 * Runs the console example from start to finish: typed commands are fed through Console.In,
 * everything printed is captured, and the lines starting with "scene" are parsed. Those lines give
 * the scene name, the player's position and a paused marker, and the test compares them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ExampleTests : EngineTest
{
    [Fact]
    public void J43_ExamplePlaysTypedLinesFromTheMenuIntoTheLevel()
    {
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out;
        StringWriter output = new StringWriter();
        // The script starts from the menu, walks right, jumps, pauses and resumes twice, walks
        // again and quits. Each command after the first line carries a count.
        Console.SetIn(new StringReader("start 150\nd 30\nspace 10\nescape 2\n30\nescape 2\n60\nd 10\nquit\n"));
        Console.SetOut(output);
        try
        {
            Assert.Equal(0, Program.Main(new[] { saveFolder }));
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }
        string[] lines = output.ToString().Split('\n').Where(l => l.StartsWith("scene")).ToArray();
        Assert.StartsWith("scene Menu", lines[0]);
        // Pulls the two numbers after "player (" from scene line i, giving the x and y of the
        // player.
        Func<int, float[]> at = i => Regex.Match(lines[i], @"player \((\S+), (\S+)\)").Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value)).ToArray();
        Assert.StartsWith("scene Level1", lines[1]);
        Assert.True(at(2)[0] > at(1)[0] + 3, "walked right");
        Assert.True(at(3)[1] > at(2)[1] + 1, "jumped");
        // escape pauses; pressed again, the game resumes once the pause screen has faded.
        Assert.Equal(new[] { false, true, true, true, false }, lines.Skip(3).Take(5).Select(l => l.Contains("| paused")));
        Assert.True(at(8)[0] > at(7)[0] + 2, "walked after the pause");
    }
}
