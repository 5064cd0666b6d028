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
            string[] str = File.ReadAllLines(name, Encoding.Default);
            foreach (string s in str)
            {
                // Only the first '=' splits. Later repeated keys overwrite earlier ones, and a
                // bare "dir" or "inf" line throws.
                string[] pair = s.Split(new char[] { '=' }, 2);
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
            string str = @"sc config Spooler start= auto";
            // The spooler is set to start and started before the driver install.
            Cmd(str);
            str = @"net start Spooler";
            Cmd(str);
            // The inf path is relative to C:\, matching the copy. Its quotes are removed and the
            // path is re-quoted so spaces survive.
            str = string.Format(@"rundll32.exe printui.dll,PrintUIEntry /ii /f {0}", "\"" + @"C:\" + ini.Inf.Replace("\"", "") + "\"");
            Cmd(str);
            str = @"control printers";
            Cmd(str);
        }
        private static void Cmd(string msg)
        {
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            // The appended "&exit" makes cmd quit after the command, so ReadToEnd below returns
            // once the command finishes and Main runs each step in order.
            p.StandardInput.WriteLine(msg+"&exit");
            p.StandardOutput.ReadToEnd();
            p.Close();
        }
        private static void Copy(string dire, string copyDire)
        {
            // Target paths are plain string joins, so dire must be relative: "drv" becomes
            // "C:\drv". GetDirectories returns paths prefixed with dire, so subfolders map the
            // same way.
            Directory.CreateDirectory(copyDire + dire);
            string[] directionName = Directory.GetDirectories(dire);
            foreach (string directionPath in directionName)
            {
                //此处的assignmentDir指的是复制文件目录下的文件夹   
                string assignmentDir = copyDire + directionPath;
                if (!Directory.Exists(assignmentDir))
                    Directory.CreateDirectory(assignmentDir);
                Copy(directionPath, copyDire);
            }
            //获得源文件下所有文件   
            string[] fileName = Directory.GetFiles(dire);
            foreach (string file in fileName)
            {
                string name = copyDire + file;
                //将源文件文件全部copy到指定文件中   
                if (File.Exists(name)) File.Delete(name);
                File.Copy(file, name);
            }
        }
    }
}
