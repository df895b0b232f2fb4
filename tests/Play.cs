/*
 * Helpers that run the example as its own dotnet process and read what it prints. Run feeds it a
 * script and returns the whole of stdout, and After searches that text for a timestamped line at
 * or after a given game time.
 */
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// runs the example as a user starts it: its own process, HOME in a temp folder, a script on stdin
static class Play
{
    /// <summary>
    /// Four directory levels above the test output folder.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../.."));

    public static string Run(string script, string home = null, string scene = null)
    {
        // Only stdin and stdout are redirected; stderr is not captured, so the Exception check
        // below sees only stdout.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "Example.dll"));
        if (scene != null)
        {
            start.ArgumentList.Add("--scene");
            start.ArgumentList.Add(scene);
        }
        // A fresh temp HOME is used unless one is passed in, so each run starts with no saved data
        // from earlier runs.
        start.Environment["HOME"] = home ?? Directory.CreateTempSubdirectory().FullName;
        using Process p = Process.Start(start);
        // Scripts are written on one line with "; " between commands, and each separator becomes a
        // newline.
        p.StandardInput.Write(script.Replace("; ", "\n"));
        // Closing stdin gives the example end of input, so it can finish and ReadToEnd can return.
        p.StandardInput.Close();
        // Stdout is read to the end before WaitForExit, so a full output pipe cannot block the
        // child while the test waits.
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    // the first line after the game time `from` that matches
    public static Match After(this string output, double from, string pattern)
    {
        // Each line must be optional spaces, a number, a space, then text; the pattern is matched
        // against that text only. For example, "  3.5 hit 4" with from 3 tests "hit 4".
        foreach (Match m in Regex.Matches(output, @"^ *([\d.]+) (.*)$", RegexOptions.Multiline))
        {
            // Invariant culture makes "." the decimal point whatever the machine's locale.
            if (double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) < from) continue;
            Match found = Regex.Match(m.Groups[2].Value, pattern);
            if (found.Success) return found;
        }
        // Match.Empty has Success false, so callers can test Success when nothing matches.
        return Match.Empty;
    }
}
