/*
 * Tests the program end to end. Each test writes a config.ini into its own temporary folder,
 * launches the built dll with dotnet, and checks the exit code and the commands logged to cmd.log.
 * The log is expected to show spooler setup, then the driver install, then opening the printers
 * folder.
 */
using System.Diagnostics;
using Xunit;

// Runs the built program as its own process in a fresh folder, with stubs/ (cmd.exe) first on PATH.
public sealed class ProgramTests : IDisposable
{
    static readonly string Stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own empty folder, which
    /// Dispose deletes.
    /// </summary>
    readonly string work = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// The default config names drv\a.inf, so this file exists in every test.
    /// </summary>
    public ProgramTests() => Write("drv/a.inf", "new");

    public void Dispose() => Directory.Delete(work, true);

    void Write(string path, string text)
    {
        path = Path.Combine(work, path);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
    }

    string Read(string path) => File.ReadAllText(Path.Combine(work, path));

    (int Code, string[] Log) Run(string config = "dir=drv\ninf=drv\\a.inf\n")
    {
        Write("config.ini", config);
        var start = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "手动添加打印机.dll")]) { WorkingDirectory = work };
        // Joined with ':', the Unix path separator. The stubs come first so they are found before
        // any real command of the same name.
        start.Environment["PATH"] = Stubs + ":" + start.Environment["PATH"];
        using var p = Process.Start(start)!;
        p.WaitForExit();
        string log = Path.Combine(work, "cmd.log");
        // A missing log means no command ran, so the result is an empty array.
        return (p.ExitCode, File.Exists(log) ? File.ReadAllLines(log) : []);
    }

    [Fact]
    public void ConfigLaterKeyWinsAndOtherLinesAreIgnored()
    {
        // The later dir and inf lines win. The inf value keeps the text after its first '=', and
        // the section and name lines have no effect.
        var (code, log) = Run("[printer]\ndir=old\ndir=drv\nname=x\ninf=x.inf\ninf=drv\\a=b.inf\n");
        Assert.Equal(0, code);
        Assert.Equal(@"rundll32.exe printui.dll,PrintUIEntry /ii /f ""C:\drv\a=b.inf""", log[2]);
    }

    [Fact]
    public void CopiesDriverFolderWithSubfoldersReplacingFiles()
    {
        Write("drv/sub/b.dll", "new");
        Write("drv/kept/c.dll", "new");
        // Off Windows the backslash is part of the folder name, so this folder is where the
        // program's copy to C:\drv lands.
        Write(@"C:\drv/a.inf", "old");
        Write(@"C:\drv/kept/c.dll", "old");
        Run();
        Assert.Equal("new", Read(@"C:\drv/a.inf"));
        Assert.Equal("new", Read(@"C:\drv/sub/b.dll"));
        Assert.Equal("new", Read(@"C:\drv/kept/c.dll"));
    }

    [Fact]
    public void SetsAndStartsSpoolerBeforeInstall()
    {
        var log = Run().Log;
        Assert.Equal(["sc config Spooler start= auto", "net start Spooler"], log[..2]);
        Assert.StartsWith("rundll32.exe", log[2]);
    }

    [Fact]
    public void InstallsFromRequotedInfUnderC()
    {
        var log = Run("dir=drv\ninf=\"drv\\my printer.inf\"\n").Log;
        Assert.Equal(@"rundll32.exe printui.dll,PrintUIEntry /ii /f ""C:\drv\my printer.inf""", log[2]);
    }

    [Fact]
    public void OpensPrintersFolderLast()
    {
        var log = Run().Log;
        Assert.Equal(4, log.Length);
        Assert.Equal("control printers", log[3]);
    }

    [Fact]
    public void BareInfLineFailsBeforeAnyCommand()
    {
        // An inf line without '=' must stop the program before any stub runs.
        var (code, log) = Run("dir=drv\ninf\n");
        Assert.NotEqual(0, code);
        Assert.Empty(log);
    }
}
