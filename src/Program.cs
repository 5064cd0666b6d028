/*
 * Installs a printer from a driver folder named in config.ini. INI reads the folder and inf paths,
 * and Main copies that folder under C:\. Main then runs shell commands in order: set the print
 * spooler to start automatically, start it, install the printer from the inf under C:\, and open
 * the printers window. Cmd waits for each command's output, so each step finishes before the next
 * begins.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace 手动添加打印机
{
    class INI
    {
        private string dir = "";
        private string inf = "";

        public INI(string name)
        {
            string[] lines = File.ReadAllLines(name, Encoding.Default);
            foreach (string line in lines)
            {
                // Splitting at the first '=' only lets values contain '='. Keys must match
                // exactly, case and spaces included, and a repeated key keeps its last value.
                string[] pair = line.Split(new char[] { '=' }, 2);
                if (pair[0] == "dir")
                    Dir = pair[1];
                else if (pair[0] == "inf")
                    Inf = pair[1];
            }
        }
        public string Dir
        {
            get { return dir; }
            set { dir = value; }
        }

        public string Inf
        {
            get { return inf; }
            set { inf = value; }
        }
    }
    class Program
    {
        static void Main(string[] args)
        {
            INI ini = new INI("config.ini");          
            Copy(ini.Dir, "C:\\");
            string command = @"sc config Spooler start= auto";
            Cmd(command);
            command = @"net start Spooler";
            Cmd(command);
            // Inf is read relative to C:\, so it must include the copied folder: inf "drv\a.inf"
            // becomes /f "C:\drv\a.inf". Quotes in the value are stripped so the path is wrapped
            // exactly once.
            command = string.Format(@"rundll32.exe printui.dll,PrintUIEntry /ii /f {0}", "\"" + @"C:\" + ini.Inf.Replace("\"", "") + "\"");
            Cmd(command);
            command = @"control printers";
            Cmd(command);
        }
        private static void Cmd(string command)
        {
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            // Appending "&exit" makes cmd quit after the command, so reading stdout to the end
            // blocks until the command has finished.
            p.StandardInput.WriteLine(command+"&exit");
            p.StandardOutput.ReadToEnd();
            p.Close();
        }
        private static void Copy(string sourceDir, string targetDir)
        {
            // Target paths are plain string joins, so sourceDir must be relative: "drv" becomes
            // "C:\drv". GetDirectories returns paths prefixed with sourceDir, so subfolders map the
            // same way.
            Directory.CreateDirectory(targetDir + sourceDir);
            string[] subDirs = Directory.GetDirectories(sourceDir);
            foreach (string subDir in subDirs)
            {
                //此处的targetSubDir指的是复制文件目录下的文件夹
                string targetSubDir = targetDir + subDir;
                if (!Directory.Exists(targetSubDir))
                    Directory.CreateDirectory(targetSubDir);
                Copy(subDir, targetDir);
            }
            //获得源文件下所有文件   
            string[] files = Directory.GetFiles(sourceDir);
            foreach (string file in files)
            {
                string targetFile = targetDir + file;
                //将源文件文件全部copy到指定文件中   
                if (File.Exists(targetFile)) File.Delete(targetFile);
                File.Copy(file, targetFile);
            }
        }
    }
}
