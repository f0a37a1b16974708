/*
 * Runs the server and stub client as separate mono processes and checks the copied bytes and the
 * server's console messages.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class NotifyServerTests
{
  static string Run(string file, string outFile)
  {
    string dir = AppContext.BaseDirectory;
    ProcessStartInfo si = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "notifyserver.exe") + "\"");
    si.WorkingDirectory = Path.GetDirectoryName(outFile);
    si.UseShellExecute = false;
    si.RedirectStandardInput = true;
    si.RedirectStandardOutput = true;
    Process server = Process.Start(si);
    while(!server.StandardOutput.ReadLine().Contains("Hit <enter> to exit")) ;
    Process client = Process.Start("mono", "\"" + Path.Combine(dir, "client.exe") + "\" 9101 \"" + file + "\" \"" + outFile + "\"");
    Assert.True(client.WaitForExit(60000));
    server.StandardInput.WriteLine();
    // Drained before WaitForExit so a full redirected pipe can't stall the server's exit.
    string output = server.StandardOutput.ReadToEnd();
    Assert.True(server.WaitForExit(10000));
    return output;
  }

  [Fact]
  public void GetFileSendsTheWholeFileInChunks()
  {
    string file = Path.GetTempFileName(), outFile = file + ".out";
    byte[] data = new byte[1300];
    new Random().NextBytes(data);
    File.WriteAllBytes(file, data);
    string output = Run(file, outFile);
    Assert.Equal(data, File.ReadAllBytes(outFile));
    Assert.Contains("File successfully sent", output);
    Assert.Contains("client on localhost disconnected", output);
  }

  [Fact]
  public void GetFileOfAMissingOrOutsideFileSendsNothing()
  {
    string file = Path.GetTempFileName(), outFile = file + ".out";
    string output = Run(file + ".missing", outFile);
    // The stub client creates outFile only on its first appended chunk, so its absence means no
    // chunk arrived.
    Assert.False(File.Exists(outFile));
    Assert.DoesNotContain("File successfully sent", output);
    // Second run's outFile lies in the build folder, which becomes the server's working directory,
    // leaving the existing temp file outside it.
    output = Run(file, Path.Combine(AppContext.BaseDirectory, Path.GetRandomFileName()));
    Assert.DoesNotContain("File successfully sent", output);
  }
}
