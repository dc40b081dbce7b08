using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using MelnoVo;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    // 001_MelnoVo: runs the tool's Main with an InfoSampler.config and registry values written here; the
    // message boxes it asks are answered in turn. Needs MONO_IOMAP=all, as the tool does. It sets PATH and
    // the registry, so it runs alone.
    [CollectionDefinition("MelnoVo", DisableParallelization = true)]
    [Collection("MelnoVo")]
    public class MelnoVoTests : IDisposable
    {
        private const string Product = "MelnoVo Test";
        private const string Key = "SOFTWARE\\BELREREX\\" + Product;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "melnovo-" + Guid.NewGuid().ToString("N"));
        private readonly string config = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "InfoSampler.config");
        private readonly string shipped, path;
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>
        {
            { "SoftwareProduct", Product }, { "LogFileName", "melnovotest.log" }, { "SupportAddress", "support@example.com" },
            { "FilesToCollect", "2" }, { "File1", "Error.log" }, { "Location1", "AppData" }, { "MakeCopy1", "0" },
            { "File2", "Licence.dat" }, { "Location2", "Licence" }, { "MakeCopy2", "1" }, { "CopyName2", "Licence_copy.dat" },
        };

        public MelnoVoTests()
        {
            // xunit may run a shadow copy of the tool, without the config shipped beside it.
            shipped = File.Exists(config) ? File.ReadAllText(config) : null;
            foreach (string sub in new[] { "appdata", "lic", "prog", "bin" })
                Directory.CreateDirectory(Path.Combine(dir, sub));
            File.WriteAllText(Path.Combine(dir, "appdata", "Error.log"), "error at " + dir);
            File.WriteAllText(Path.Combine(dir, "lic", "Licence.dat"), "licence of " + dir);
            File.Copy(typeof(Program).Assembly.Location, Path.Combine(dir, "prog", "Tool.exe"));
            using (RegistryKey cu = Registry.CurrentUser.CreateSubKey(Key))
            {
                cu.SetValue("AppData Path", Path.Combine(dir, "appdata"));
                cu.SetValue("Licence Files Path", Path.Combine(dir, "lic"));
            }
            using (RegistryKey lm = Registry.LocalMachine.CreateSubKey(Key))
                lm.SetValue("Program Path", Path.Combine(dir, "prog"));
            // The desktop's opener records what it is asked to open.
            File.WriteAllText(Path.Combine(dir, "bin", "xdg-open"), "#!/bin/sh\nprintf '%s\\n' \"$*\" >> \"" + Path.Combine(dir, "opened") + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(dir, "bin", "xdg-open") + "\"").WaitForExit();
            path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "bin") + ":" + path);
        }

        public void Dispose()
        {
            if (shipped != null) File.WriteAllText(config, shipped); else File.Delete(config);
            Environment.SetEnvironmentVariable("PATH", path);
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", null);
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            foreach (string file in new[] { Program.sMyLogFile, Program.sMyZipFile })
                if (file != null) File.Delete(file);
            Directory.Delete(dir, true);
        }

        // Writes the config, runs Main, answers each message box in turn and returns the boxes' captions.
        private List<string> Run(params DialogResult[] answers)
        {
            File.WriteAllText(config, "<configuration><appSettings>" + string.Concat(settings.Select(s => "<add key=\"" + s.Key + "\" value=\"" + s.Value + "\" />")) + "</appSettings></configuration>");
            var captions = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.DialogResult == DialogResult.None).ToList())
                    {
                        captions.Add(box.Text);
                        box.DialogResult = captions.Count <= answers.Length ? answers[captions.Count - 1] : DialogResult.No;
                    }
                };
                timer.Start();
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            }
            return captions;
        }

        // What the tool had xdg-open open; it starts it and does not wait.
        private string[] Opened(int count)
        {
            string opened = Path.Combine(dir, "opened");
            for (int i = 0; i < 50 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < count); i++)
                Thread.Sleep(100);
            return File.ReadAllLines(opened);
        }

        [Fact]
        public void CollectWritesTheLogAndZipsItWithTheConfiguredFiles()
        {
            Assert.Equal(new[] { "Send E-Mail" }, Run(DialogResult.No));

            string[] log = File.ReadAllLines(Program.sMyLogFile);
            Assert.Contains("AppData Path : " + Path.Combine(dir, "appdata"), log);
            Assert.Contains("Licence Files Path : " + Path.Combine(dir, "lic"), log);
            Assert.Contains("Program Path : " + Path.Combine(dir, "prog"), log);
            string cpu = File.ReadAllLines("/proc/cpuinfo").First(l => l.StartsWith("model name"));
            Assert.Contains("Processor 1: " + cpu.Substring(cpu.IndexOf(':') + 1).Trim(), log);
            Assert.StartsWith("Tool.exe" + new string(' ', 62), log[Array.IndexOf(log, "PROGRAM PATH CONTENTS") + 1]);

            using (var zip = new ZipFile(Program.sMyZipFile))
            {
                Assert.Equal(new[] { "melnovotest.log", "Error.log", "Licence_copy.dat" }, zip.Cast<ZipEntry>().Select(e => e.Name));
                Assert.Equal("licence of " + dir, new StreamReader(zip.GetInputStream(zip.GetEntry("Licence_copy.dat"))).ReadToEnd());
            }
            Assert.Equal(new[] { Path.GetDirectoryName(Program.sMyZipFile) }, Opened(1));
        }

        [Fact]
        public void MailWritesTheMessageWithTheZipToTheOutbox()
        {
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", Path.Combine(dir, "outbox"));

            Assert.Equal(new[] { "Send E-Mail" }, Run(DialogResult.Yes));

            string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "outbox"), "*.eml").Single());
            Assert.Contains("To: support@example.com", mail);
            Assert.Contains("Subject: " + Product + " Support Request", mail);
            Assert.Contains("name=" + Path.GetFileName(Program.sMyZipFile), mail);
        }

        [Fact]
        public void FailedMailFallsBackToTheFolderAndAMailtoLink()
        {
            Assert.Equal(new[] { "Send E-Mail", "Send E-Mail", "Send E-Mail" }, Run(DialogResult.Yes, DialogResult.OK, DialogResult.Yes));

            string[] opened = Opened(2);
            Assert.Equal(Path.GetDirectoryName(Program.sMyZipFile), opened[0]);
            Assert.Equal("mailto:support@example.com?subject=" + Product + " Support Request&body=Please attach    " + Program.sMyZipFile + " before sending !", opened[1]);
        }

        [Fact]
        public void MissingKeyEndsInTheErrorBox()
        {
            settings.Remove("SupportAddress");

            Assert.Equal(new[] { Product + " Info Sampler" }, Run(DialogResult.OK));
            Assert.False(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BELREREX", "melnovotest.log")));
        }
    }
}
