/*
 * Gathers support diagnostics for a configured product into one zip and offers to mail it. Main
 * loads a config file beside the executable, then runs fixed steps that share static state.
 * Registry paths are read into RegkeysCU and RegkeysLM. A text log under the user's documents
 * folder is rebuilt from scratch and filled with system and processor details and a listing of the
 * program folder. Configured files are then gathered and compressed with SharpZipLib. The user
 * then chooses a MAPI mail with the zip attached, a mailto fallback, or just a file manager window
 * showing the zip.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Windows.Forms;
using Microsoft;
using System.Globalization;
using System.Management;
using Microsoft.Win32;
using System.Security.Principal;

// For ZipOutputStream
using ICSharpCode.SharpZipLib.Zip;

// For Mapi
using Win32Mapi;
using System.Runtime.InteropServices;

namespace MelnoVo
{
    /// <summary>
    /// Holds every step as a static method sharing the static fields below; nothing is
    /// instantiated, and each field is set by one step before later steps read it.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Product name from the SoftwareProduct setting; it names the registry subkey that
        /// readRegistryKeys opens and appears in dialog titles and the mail subject.
        /// </summary>
        public static string sMyProduct;
        /// <summary>
        /// Full path of the text log, set by getLogFile; writeLog and getWriter append to it, and
        /// collectFiles puts it first in the zip.
        /// </summary>
        public static string sMyLogFile;
        /// <summary>
        /// Configuration opened from InfoSampler.config; Main reads three settings from it and
        /// collectFiles later reads the file list.
        /// </summary>
        public static Configuration sMyConfig;
        /// <summary>
        /// Log file name from the LogFileName setting; getLogFile drops its last three characters
        /// to build the zip name, so it is expected to end in a three-letter extension.
        /// </summary>
        public static string sMyLogFileName;
        /// <summary>
        /// Timestamped zip path set by getLogFile, written by createZip and handed to sendEMail as
        /// the attachment.
        /// </summary>
        public static string sMyZipFile;
        /// <summary>
        /// Recipient from the SupportAddress setting, used both for the MAPI recipient and in the
        /// mailto fallback.
        /// </summary>
        public static string sMyEmailAddress;

        /// <summary>
        /// Runs the steps in a fixed order. The config must load first because the product name
        /// builds the registry path, and getLogFile must set the log path before deleteExistingLog
        /// and any writeLog. The registry values must be read before the log lists them, the
        /// program folder is scanned and files are collected. STAThread gives the main thread the
        /// single-threaded apartment that Windows Forms dialogs use.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                // The config is looked up beside the executable under this fixed name rather than
                // as the default application config, so it must be shipped next to it.
                string sConfigFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\InfoSampler.config";
                ExeConfigurationFileMap ecfm = new ExeConfigurationFileMap();
                ecfm.ExeConfigFilename = sConfigFile;
                sMyConfig = ConfigurationManager.OpenMappedExeConfiguration(ecfm, ConfigurationUserLevel.None);

                // If any of these three keys is missing, the lookup fails and the run stops in the
                // catch below before anything is written.
                sMyProduct = sMyConfig.AppSettings.Settings["SoftwareProduct"].Value;
                sMyLogFileName = sMyConfig.AppSettings.Settings["LogFileName"].Value;
                sMyEmailAddress = sMyConfig.AppSettings.Settings["SupportAddress"].Value;

                Console.WriteLine("Get registry keys");
                // Fills the RegkeysCU and RegkeysLM value fields; values that are absent leave
                // them as empty strings.
                readRegistryKeys();

                getLogFile();
                // writeLog only appends, so deleting the old log here is what makes each run start
                // a fresh file.
                deleteExistingLog();
                writeRegValuesToLog();

                Console.WriteLine("Get system information");
                getSystemInfo();

                Console.WriteLine("Scan program path");
                ScanProgramPath();

                Console.WriteLine("collect log files and compress");
                collectFiles();

                Console.WriteLine(sMyLogFileName + " written to: " + sMyZipFile);

                // The body is empty; the zip carries everything.
                sendEMail(sMyProduct + " Support Request", "", sMyZipFile);
            }
            catch (Exception e)
            {
                // Any exception not handled inside a step ends the run here with one dialog; if
                // the config never loaded, sMyProduct is still null and concatenates as an empty
                // string.
                System.Windows.Forms.MessageBox.Show("Error in " + sMyProduct + " Info Sampler: " + e.Message, sMyProduct + " Info Sampler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Offers three outcomes: No shows the zip in the file manager and stops, and Yes tries a
        /// MAPI message with the zip attached. If that reports failure or throws, the user may fall
        /// back to a mailto link plus a file manager window, so the zip can be attached by hand.
        /// </summary>
        private static void sendEMail(string sSubj, string sBody, string sAtt)
        {
            if (System.Windows.Forms.MessageBox.Show("Would you like to send the log files by e-mail to BELREREX?", "Send E-Mail", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                OpenFileInWindowsExplorer(sAtt);
                return;
            }
            try
            {
                // Logon, AddRecip, Attach and Send run in this order on one session, and Logoff
                // follows Send whether it succeeded or not.
                Mapi oMapi = new Mapi();
                string sEmail = sMyEmailAddress;

                // Create a new session
                oMapi.Logon(IntPtr.Zero);

                // Recipients
                oMapi.AddRecip(sEmail, null, false);

                // Add the additional attachment
                oMapi.Attach(sAtt);

                // Send mail using the Mapi setup/control
                int errorCode = -1;
                // Send reports success as its return value; false leads to the fallback offer
                // below.
                bool bResult = oMapi.Send(sSubj, sBody, errorCode);
                oMapi.Logoff();
                if (!bResult)
                {
                    System.Windows.Forms.MessageBox.Show("E-mail could not be created! " + oMapi.Error(), "Send E-Mail", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // try another mailer
                    if (System.Windows.Forms.MessageBox.Show("Try simplified mailing method?", "Send E-Mail", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        OpenFileInWindowsExplorer(sAtt);
                        StartDefaultClient(sMyProduct + " Support Request", sAtt);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when any of the MAPI calls throws; the fallback offered is the same as
                // for a false result from Send.
                System.Windows.Forms.MessageBox.Show("E-mail could not be created!" + ex.Message, "Send E-Mail", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // try another mailer
                if (System.Windows.Forms.MessageBox.Show("Try simplified mailing method?", "Send E-Mail", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    OpenFileInWindowsExplorer(sAtt);
                    StartDefaultClient(sMyProduct + " Support Request", sAtt);
                }
            }
        }
        /// <summary>
        /// Builds a mailto link with the support address, the subject, and a body that tells the
        /// user to attach the zip by its path, since a mailto link has no field for attachments.
        /// The link is then opened with the system's default handler.
        /// </summary>
        private static void StartDefaultClient(string sSubj, string sAtt)
        {
            string sDefaultStart = "mailto:" + sMyEmailAddress + "?subject=" + sSubj + "&body=" + "Please attach    " + sAtt + " before sending !" ;
            Process proc = new Process();
            proc.StartInfo.FileName = sDefaultStart;
            // Mono's shell execution opens no URL: there xdg-open hands it to the default mail client.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                proc.StartInfo.FileName = "xdg-open";
                proc.StartInfo.Arguments = "\"" + sDefaultStart + "\"";
            }
            // Shell execution is what lets a mailto URL start the registered mail handler instead
            // of being treated as the path of a program.
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.RedirectStandardOutput = false;
            proc.Start();            
        }

        /// <summary>
        /// Opens a file manager on the zip so the user can find it; on Windows the /e,/select,
        /// switches show its folder with the file highlighted.
        /// </summary>
        private static void OpenFileInWindowsExplorer(string fileName)
        {
            // Mono has no explorer.exe: there xdg-open opens the zip's folder in the file manager.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start("xdg-open", "\"" + Path.GetDirectoryName(fileName) + "\"");
                return;
            }
            Process.Start("explorer.exe", "/e,/select," + fileName);
        }

        /// <summary>
        /// Reads two UAC policy values from HKLM and logs each as Yes only when it equals 1; any
        /// other number, 0 included, logs No. getSystemInfo calls this only when the OS major
        /// version exceeds 5.
        /// </summary>
        private static void detectUAC()
        {
            RegistryKey regkeyPolicies = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Policies\\System");
            // The casts assume both values exist as DWORDs. A missing value gives null, the cast
            // throws, and the error ends the run through the catch in Main.
            // Mono has no UAC and no policy key: there both read as off.
            int iEnableLUA = regkeyPolicies == null ? 0 : (int) regkeyPolicies.GetValue("EnableLUA");
            int iEnableVirtualization = regkeyPolicies == null ? 0 : (int) regkeyPolicies.GetValue("EnableVirtualization");

            string flag = "No";
            if (iEnableLUA == 1)
                flag = "Yes";
            writeLog("UAC on: " + flag);

            flag = "No";
            if (iEnableVirtualization == 1)
                flag = "Yes";
            writeLog("Virtualization on: " + flag);
        }
        /// <summary>
        /// Appends a SYSTEM section: OS, processor count, system folder, culture, admin state,
        /// processor details and, on newer versions, the UAC flags, ending with a blank separator
        /// line.
        /// </summary>
        private static void getSystemInfo()
        {
            writeLog("SYSTEM");
            writeLog("OSVersion: " + Environment.OSVersion.ToString());
            writeLog("Processor Count: " + Environment.ProcessorCount.ToString());
            writeLog("System Directory: " + Environment.SystemDirectory.ToString());
            writeLog("Culture: " + CultureInfo.CurrentCulture.ToString());
            string flag = "No";
            if (IsAnAdministrator()) {flag = "Yes";}
            writeLog("Is Admin: " + flag);
            getProcessorInfo();

            // Windows major version 6 is where UAC and its policy values begin; 5 and below skip
            // the check.
            if (Environment.OSVersion.Version.Major > 5)
            {
                detectUAC();
            }

            writeLog("");
        }
        /// <summary>
        /// Logs one line per Win32_Processor instance returned by WMI, numbered from 1, then one
        /// bitness line for the operating system.
        /// </summary>
        private static void getProcessorInfo()
        {            
            string Query = "Win32_Processor";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + Query);
            ManagementObjectCollection information = searcher.Get();
            int iCount = 1;
            foreach (ManagementObject obj in information)
            {
                // With two processors this writes Processor 1: followed by the first name, then
                // Processor 2: followed by the second.
                writeLog("Processor " + iCount.ToString() + ": " + obj["Name"].ToString());
                iCount += 1;
            }

            // Mono keeps no machine-level variables: it answers what Windows sets for this machine.
            string input = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine) ?? (Environment.Is64BitOperatingSystem ? "AMD64" : "x86");
            // Any architecture text not starting with x86 is logged as 64bit: AMD64 gives (64bit),
            // x86 gives (32bit).
            writeLog(input.StartsWith("x86") ? "(32bit)" : "(64bit)");
        }
        /// <summary>
        /// Checks the current process token for the built-in Administrators role; under UAC an
        /// unelevated token has that role filtered out, so the log then shows No.
        /// </summary>
        private static bool IsAnAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        /// <summary>
        /// Opens the product's subkey read-only under both HKCU and HKLM; a missing subkey is
        /// skipped, leaving the matching fields empty.
        /// </summary>
        private static void readRegistryKeys()
        {
            RegistryKey regkeyCU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\BELREREX\\" + sMyProduct);
            if (regkeyCU != null) ReadValuesCU(regkeyCU);

            RegistryKey regkeyLM = Registry.LocalMachine.OpenSubKey("SOFTWARE\\BELREREX\\" + sMyProduct);
            if (regkeyLM != null) ReadValuesLM(regkeyLM);
        }
        /// <summary>
        /// Ensures a fixed subfolder of the user's documents folder exists and derives both output
        /// paths from it. Example: LogFileName Sampler.log gives the log Sampler.log in that folder
        /// and, beside it, a zip named with a yyyy-MM-dd_HH-mm timestamp, an underscore and
        /// Sampler.zip, the trailing log being replaced by zip.
        /// </summary>
        private static void getLogFile()
        {
            string AppPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\BELREREX";
            if (!Directory.Exists(AppPath))
            {
                Directory.CreateDirectory(AppPath);
            }
            sMyLogFile = AppPath + "\\" + sMyLogFileName;

            // Minutes are the finest unit, so two runs within the same minute produce the same zip
            // name, and createZip's File.Create replaces the earlier zip.
            string sTimeStamp = String.Format("{0:yyyy-MM-dd_HH-mm}", DateTime.Now);
            sMyZipFile = AppPath + "\\" + sTimeStamp + "_" + sMyLogFileName.Substring(0, sMyLogFileName.Length - 3) + "zip";
        }
        /// <summary>
        /// Scans the value names of the HKCU key and stores the three known ones in RegkeysCU.
        /// Names are matched case-insensitively, unknown names are ignored, and each value is
        /// stored through ToString, so a non-string value is kept as its text form.
        /// </summary>
        private static void ReadValuesCU(RegistryKey regkey)
        {
            string[] keyValueNames = regkey.GetValueNames();
            if (keyValueNames.Length > 0)
            {
                for (int i = 0; i < keyValueNames.Length; ++i)
                {
                    if (keyValueNames[i].ToLower() == RegkeysCU.AppDataPath.ToLower())
                    {
                        RegkeysCU.AppDataPathValue = regkey.GetValue(RegkeysCU.AppDataPath).ToString();
                    }
                    if (keyValueNames[i].ToLower() == RegkeysCU.UserDataPath.ToLower())
                    {
                        RegkeysCU.UserDataPathValue = regkey.GetValue(RegkeysCU.UserDataPath).ToString();
                    }
                    if (keyValueNames[i].ToLower() == RegkeysCU.LicFilesPath.ToLower())
                    {
                        RegkeysCU.LicPathValue = regkey.GetValue(RegkeysCU.LicFilesPath).ToString();
                    }
                }
            }
        }
        /// <summary>
        /// Works like ReadValuesCU for the HKLM key, with two more values: the program folder and
        /// the licensing DLL path.
        /// </summary>
        private static void ReadValuesLM(RegistryKey regkey)
        {
            string[] keyValueNames = regkey.GetValueNames();
            if (keyValueNames.Length > 0)
            {
                for (int i = 0; i < keyValueNames.Length; ++i)
                {
                    if (keyValueNames[i].ToLower() == RegkeysLM.ProgPath.ToLower())
                    {
                        RegkeysLM.ProgPathValue = regkey.GetValue(RegkeysLM.ProgPath).ToString();
                    }
                    if (keyValueNames[i].ToLower() == RegkeysLM.AppDataPath.ToLower())
                    {
                        RegkeysLM.AppDataPathValue = regkey.GetValue(RegkeysLM.AppDataPath).ToString();
                    }
                    if (keyValueNames[i].ToLower() == RegkeysLM.UserDataPath.ToLower())
                    {
                        RegkeysLM.UserDataPathValue = regkey.GetValue(RegkeysLM.UserDataPath).ToString();
                    }
                    if (keyValueNames[i].ToLower() == RegkeysLM.LicFilesPath.ToLower())
                    {
                        RegkeysLM.LicPathValue = regkey.GetValue(RegkeysLM.LicFilesPath).ToString();
                    }
                    if (keyValueNames[i].ToLower() == RegkeysLM.LicDLLPath.ToLower())
                    {
                        RegkeysLM.LicDLLPathValue = regkey.GetValue(RegkeysLM.LicDLLPath).ToString();
                    }
                }
            }
        }
        private static void deleteExistingLog()
        {
            if (System.IO.File.Exists(sMyLogFile))
            {
                System.IO.File.Delete(sMyLogFile);
            }
        }
        /// <summary>
        /// Writes each registry value name with what was found, one per line; a value that was not
        /// found shows nothing after the colon, and a blank line closes each hive's section.
        /// </summary>
        private static void writeRegValuesToLog()
        {
            writeLog("Registry keys HKCU");
            writeLog(RegkeysCU.AppDataPath + " : " + RegkeysCU.AppDataPathValue);
            writeLog(RegkeysCU.UserDataPath + " : " + RegkeysCU.UserDataPathValue);
            writeLog(RegkeysCU.LicFilesPath + " : " + RegkeysCU.LicPathValue);
            writeLog("");
            writeLog("Registry keys HKLM");
            writeLog(RegkeysLM.ProgPath + " : " + RegkeysLM.ProgPathValue);
            writeLog(RegkeysLM.AppDataPath + " : " + RegkeysLM.AppDataPathValue);
            writeLog(RegkeysLM.UserDataPath + " : " + RegkeysLM.UserDataPathValue);
            writeLog(RegkeysLM.LicFilesPath + " : " + RegkeysLM.LicPathValue);
            writeLog(RegkeysLM.LicDLLPath + " : " + RegkeysLM.LicDLLPathValue);
            writeLog("");
        }
        /// <summary>
        /// Opens the log in append mode, writes one line and closes it again, so no handle stays
        /// open when createZip later reads the log. A write failure shows a dialog and the run
        /// continues.
        /// </summary>
        private static void writeLog(string sText)
        {
            try
            {
                TextWriter tr = new StreamWriter(sMyLogFile, true);
                tr.WriteLine(sText);
                tr.Close();
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Lists each file directly inside the HKLM program folder, not its subfolders, as three
        /// columns: name, last write time and file version, the first two padded to 70 characters.
        /// Example: app.exe has 7 characters, so 63 spaces follow it. An exception ends the listing
        /// and is logged instead of stopping the run.
        /// </summary>
        private static void ScanProgramPath()
        {
            try
            {
                writeLog("PROGRAM PATH CONTENTS");
                string sFile = "";
                string sLine = "";
                int iLen = 0;
                // An empty or unset program path fails this check and is logged with the not found
                // text.
                if (System.IO.Directory.Exists(RegkeysLM.ProgPathValue))
                {
                    string[] FilesDir = System.IO.Directory.GetFiles(RegkeysLM.ProgPathValue);
                    if (FilesDir.Length > 0)
                    {
                        for (int i = 0; i < FilesDir.Length; ++i)
                        {
                            sFile = Path.GetFileName(FilesDir[i]);
                            DateTime datum = System.IO.File.GetLastWriteTime(FilesDir[i]);
                            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(FilesDir[i]);
                            TextWriter tr = getWriter();
                            iLen = sFile.Length;
                            sLine = sFile + new string(' ', 70 - iLen);
                            tr.Write(sLine);
                            iLen = datum.ToString().Length;
                            sLine = datum.ToString() + new string(' ', 70 - iLen);
                            tr.Write(sLine);
                            // FileVersion is null for files without a version resource, and
                            // writing null writes nothing, so that column stays blank.
                            tr.Write(myFileVersionInfo.FileVersion);
                            tr.WriteLine();
                            tr.Close();
                        }
                    }
                }
                else
                {
                    writeLog(RegkeysLM.ProgPathValue + " not found!");
                }
                writeLog("");
            }
            catch (Exception e)
            {
                writeLog("Error in ScanProgramPath: " + e.Message);
            }
        }
        /// <summary>
        /// Returns an append-mode writer on the log for callers that write one line in several
        /// pieces; the caller must close it. On failure it shows the error and returns null.
        /// </summary>
        private static System.IO.TextWriter getWriter()
        {
            try
            {
                return new System.IO.StreamWriter(sMyLogFile, true);
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        /// <summary>
        /// Builds the list of files to zip from the config: FilesToCollect gives N, and for each i
        /// from 1 to N the keys File&lt;i&gt;, Location&lt;i&gt; and MakeCopy&lt;i&gt; describe one
        /// file, plus CopyName&lt;i&gt; when MakeCopy is 1. Location picks which pair of registry
        /// folders the file is looked up in.
        /// </summary>
        private static void collectFiles()
        {
            try
            {
                // Collect log files
                string sFiles = sMyConfig.AppSettings.Settings["FilesToCollect"].Value;
                // Slot 0 is reserved for the log itself, hence the extra one; a non-numeric
                // setting throws and is reported by the catch below.
                int count = System.Convert.ToInt32(sFiles) + 1;
                string[] a_file = new string[count];
                string[] a_cpy = new string[count];
                string[] a_loc = new string[count];
                a_file[0] = sMyLogFile;
                string sKey = "";
                string sMakeCopy = "";
                int i;
                for (i = 1; i < count; ++i)
                {
                    sKey = "File" + i.ToString();
                    a_file[i] = sMyConfig.AppSettings.Settings[sKey].Value;
                    sKey = "Location" + i.ToString();
                    a_loc[i] = sMyConfig.AppSettings.Settings[sKey].Value;
                    sKey = "MakeCopy" + i.ToString();
                    sMakeCopy = sMyConfig.AppSettings.Settings[sKey].Value;
                    // Only the exact text 1 asks for a copy; any other value, empty included, zips
                    // the file under its own name.
                    if (sMakeCopy == "1")
                    {
                        sKey = "CopyName" + i.ToString();
                        a_cpy[i] = sMyConfig.AppSettings.Settings[sKey].Value;
                    }
                    else
                    {
                        a_cpy[i] = "";
                    }
                }

                // The zip list has one slot for the log, then N slots for paths in HKLM folders
                // and N for paths in HKCU folders. Example: FilesToCollect 3 gives count 4 and 7
                // slots; file 2 uses slot 2 for HKLM and slot 2 + 4 - 1 = 5 for HKCU.
                int zip_count = 2 * a_file.Length - 1;
                string[] zip_file = new string[zip_count];
                zip_file[0] = a_file[0];
                for (int ii = 1; ii < count; ++ii)
                {
                    // A slot stays null when the registry folder is empty or when a copy is wanted
                    // but the source does not exist; createZip skips null slots and paths that do
                    // not exist.
                    switch (a_loc[ii])
                    {
                        case "AppData":
                            {
                                if (RegkeysLM.AppDataPathValue != "")
                                {
                                    if (a_cpy[ii] != "")
                                    {
                                        if (System.IO.File.Exists(RegkeysLM.AppDataPathValue + "\\" + a_file[ii]))
                                        {
                                            // With a copy name set, the file is copied beside
                                            // itself under that name, overwriting any earlier
                                            // copy, and the copy is what gets zipped.
                                            System.IO.File.Copy(RegkeysLM.AppDataPathValue + "\\" + a_file[ii], RegkeysLM.AppDataPathValue + "\\" + a_cpy[ii], true);
                                            zip_file[ii] = RegkeysLM.AppDataPathValue + "\\" + a_cpy[ii];
                                        }
                                    }
                                    else
                                    {
                                        zip_file[ii] = RegkeysLM.AppDataPathValue + "\\" + a_file[ii];
                                    }
                                }
                                // HKCU is checked independently of HKLM, so a file found under
                                // both hives is zipped twice, once from each folder.
                                if (RegkeysCU.AppDataPathValue != "")
                                {
                                    if (a_cpy[ii] != "")
                                    {
                                        if (System.IO.File.Exists(RegkeysCU.AppDataPathValue + "\\" + a_file[ii]))
                                        {
                                            System.IO.File.Copy(RegkeysCU.AppDataPathValue + "\\" + a_file[ii], RegkeysCU.AppDataPathValue + "\\" + a_cpy[ii], true);
                                            zip_file[ii + count - 1] = RegkeysCU.AppDataPathValue + "\\" + a_cpy[ii];
                                        }
                                    }
                                    else
                                    {
                                        zip_file[ii + count - 1] = RegkeysCU.AppDataPathValue + "\\" + a_file[ii];
                                    }
                                }
                                break;
                            }
                        // Same rule as AppData, using the UserData folders.
                        case "UserData":
                            {
                                if (RegkeysLM.UserDataPathValue != "")
                                {
                                    if (a_cpy[ii] != "")
                                    {
                                        if (System.IO.File.Exists(RegkeysLM.UserDataPathValue + "\\" + a_file[ii]))
                                        {
                                            System.IO.File.Copy(RegkeysLM.UserDataPathValue + "\\" + a_file[ii], RegkeysLM.UserDataPathValue + "\\" + a_cpy[ii], true);
                                            zip_file[ii] = RegkeysLM.UserDataPathValue + "\\" + a_cpy[ii];
                                        }
                                    }
                                    else
                                    {
                                        zip_file[ii] = RegkeysLM.UserDataPathValue + "\\" + a_file[ii];
                                    }
                                }
                                if (RegkeysCU.UserDataPathValue != "")
                                {
                                    if (a_cpy[ii] != "")
                                    {
                                        if (System.IO.File.Exists(RegkeysCU.UserDataPathValue + "\\" + a_file[ii]))
                                        {
                                            System.IO.File.Copy(RegkeysCU.UserDataPathValue + "\\" + a_file[ii], RegkeysCU.UserDataPathValue + "\\" + a_cpy[ii], true);
                                            zip_file[ii + count - 1] = RegkeysCU.UserDataPathValue + "\\" + a_cpy[ii];
                                        }
                                    }
                                    else
                                    {
                                        zip_file[ii + count - 1] = RegkeysCU.UserDataPathValue + "\\" + a_file[ii];
                                    }
                                }
                                break;
                            }
                        // Same rule with the licence folders; the location text must be spelled
                        // Licence to match.
                        case "Licence":
                            {
                                if (RegkeysLM.LicPathValue != "")
                                {
                                    if (a_cpy[ii] != "")
                                    {
                                        if (System.IO.File.Exists(RegkeysLM.LicPathValue + "\\" + a_file[ii]))
                                        {
                                            System.IO.File.Copy(RegkeysLM.LicPathValue + "\\" + a_file[ii], RegkeysLM.LicPathValue + "\\" + a_cpy[ii], true);
                                            zip_file[ii] = RegkeysLM.LicPathValue + "\\" + a_cpy[ii];
                                        }
                                    }
                                    else
                                    {
                                        zip_file[ii] = RegkeysLM.LicPathValue + "\\" + a_file[ii];
                                    }
                                }
                                if (RegkeysCU.LicPathValue != "")
                                {
                                    if (a_cpy[ii] != "")
                                    {
                                        if (System.IO.File.Exists(RegkeysCU.LicPathValue + "\\" + a_file[ii]))
                                        {
                                            System.IO.File.Copy(RegkeysCU.LicPathValue + "\\" + a_file[ii], RegkeysCU.LicPathValue + "\\" + a_cpy[ii], true);
                                            zip_file[ii + count - 1] = RegkeysCU.LicPathValue + "\\" + a_cpy[ii];
                                        }
                                    }
                                    else
                                    {
                                        zip_file[ii + count - 1] = RegkeysCU.LicPathValue + "\\" + a_file[ii];
                                    }
                                }
                                break;
                            }
                        // Any other location text leaves both slots null, so the file is not
                        // zipped.
                        default:
                            {
                                break;
                            }
                    }
                }
                // This call creates the Zip file
                createZip(zip_file);
            }
            catch (Exception e)
            {
                writeLog("Error in collectFiles: " + e.Message);
                System.Windows.Forms.MessageBox.Show("Error in collectFiles: " + e.Message, "Collect Files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Writes a new zip at sMyZipFile, replacing any earlier one, with one entry per existing
        /// file in the list. Entries are named by file name only, so folder structure is dropped.
        /// Each file is read whole into memory before being written to its entry.
        /// </summary>
        public static void createZip(string[] aFilenames)
        {
            // get output folder
            try
            {
                // Zip output file
                // Check whether one of the folders exists. If not take the folder where .exe resides    
                string AppPath = RegkeysLM.UserDataPathValue;
                string AppPathCU = RegkeysCU.UserDataPathValue;
                if (!Directory.Exists(AppPath))
                {
                    AppPath = AppPathCU;
                    if (!Directory.Exists(AppPath))
                    {
                        AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    }
                }

                // Just write zip file (so overwrite!)
                ZipOutputStream zipOut = new ZipOutputStream(File.Create(sMyZipFile));
                // 9 is the highest compression level SharpZipLib accepts.
                zipOut.SetLevel(9); // Compression level
                for (int i = 0; i < aFilenames.Length; ++i)
                {
                    // Null slots come from collectFiles for files it could not place.
                    if (aFilenames[i] != null)
                    {
                        if (System.IO.File.Exists(aFilenames[i]))
                        {
                            FileStream fi = System.IO.File.OpenRead(aFilenames[i]);
                            byte[] buffer = new byte[fi.Length];
                            fi.Read(buffer, 0, buffer.Length);
                            ZipEntry zipEntry = new ZipEntry(Path.GetFileName(aFilenames[i]));
                            zipEntry.ZipFileIndex = i;
                            zipEntry.Size = fi.Length;
                            zipOut.PutNextEntry(zipEntry);
                            zipOut.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
                // Finish writes the archive's closing directory before the underlying file is
                // closed.
                zipOut.Finish();
                zipOut.Close();
            }
            catch (Exception e)
            {
                // Errors are both logged and shown, and Main still goes on to sendEMail
                // afterwards.
                writeLog("Error in createZip: " + e.Message);
                System.Windows.Forms.MessageBox.Show("Error in createZip: " + e.Message, "Create Zip", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    // Registry keys under HKEY_CURRENT_USER
    class RegkeysCU
    {
        // Path to application files (i.e. user files).
        public const string AppDataPath = "AppData Path";
        /// <summary>
        /// Empty until ReadValuesCU finds the value; collectFiles treats empty as not set for
        /// AppData entries.
        /// </summary>
        public static string AppDataPathValue = "";

        // Path to user files for read/write access (i.e. can be a different folder than AppData).
        public const string UserDataPath = "UserData Path";
        /// <summary>
        /// Read by collectFiles for UserData entries and by createZip; empty means not set.
        /// </summary>
        public static string UserDataPathValue = "";

        // Path to license files (can be a different path than AppData or UserData)
        public const string LicFilesPath = "Licence Files Path";
        /// <summary>
        /// Read by collectFiles for Licence entries; empty means not set.
        /// </summary>
        public static string LicPathValue = "";
    }
    // Registry keys under HKEY_LOCAL_MACHINE
    class RegkeysLM
    {
        // Path to program folder (where application was installed)
        public const string ProgPath = "Program Path";
        /// <summary>
        /// Folder that ScanProgramPath lists; empty makes it log the not found line.
        /// </summary>
        public static string ProgPathValue = "";

        // Path to application files (i.e. user files).
        public const string AppDataPath = "AppData Path";
        /// <summary>
        /// Filled by ReadValuesLM; used for AppData entries in collectFiles, which zips it into the
        /// HKLM half of the list.
        /// </summary>
        public static string AppDataPathValue = "";

        // Path to user files for read/write access (i.e. can be a different folder than AppData).
        public const string UserDataPath = "UserData Path";
        /// <summary>
        /// Used for UserData entries in collectFiles and checked first by createZip.
        /// </summary>
        public static string UserDataPathValue = "";

        // Path to license files (can be a different path than AppData or UserData)
        public const string LicFilesPath = "Licence Files Path";
        /// <summary>
        /// Used for Licence entries in collectFiles.
        /// </summary>
        public static string LicPathValue = "";

        // Licencing DLL path
        public const string LicDLLPath = "Licencing DLL";
        /// <summary>
        /// Only written to the log by writeRegValuesToLog; no other step reads it.
        /// </summary>
        public static string LicDLLPathValue = "";
    }
}
