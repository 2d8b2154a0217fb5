/*
 * Registers the application and its Excel add-in in the local machine registry.
 * CreateApplicationKeys writes the application's directories and version under both the native and
 * the Wow6432Node software hives. RegisterXLL looks up each Office version's Excel install root
 * and reads Excel.exe's machine type through GetDllMachineType and UnmanagedIs64Bit to pick the
 * 32- or 64-bit add-in file. It then hands that file to SetExcelRegistryEntry, which writes an
 * Excel OPEN value pointing at it. RegisterXLL and SetExcelRegistryEntry report progress and
 * failures as text in an out message instead of throwing.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.IO;

namespace galrarix.Installer
{
    public class RegistryHelper
    {
        /// <summary>
        /// Values match the 16-bit Machine field of a PE file's COFF header, hence the ushort base;
        /// a field value not listed here still casts into this type, just without a name.
        /// </summary>
        public enum MachineType : ushort
        {
            IMAGE_FILE_MACHINE_UNKNOWN = 0x0,
            IMAGE_FILE_MACHINE_AM33 = 0x1d3,
            IMAGE_FILE_MACHINE_AMD64 = 0x8664,
            IMAGE_FILE_MACHINE_ARM = 0x1c0,
            IMAGE_FILE_MACHINE_EBC = 0xebc,
            IMAGE_FILE_MACHINE_I386 = 0x14c,
            IMAGE_FILE_MACHINE_IA64 = 0x200,
            IMAGE_FILE_MACHINE_M32R = 0x9041,
            IMAGE_FILE_MACHINE_MIPS16 = 0x266,
            IMAGE_FILE_MACHINE_MIPSFPU = 0x366,
            IMAGE_FILE_MACHINE_MIPSFPU16 = 0x466,
            IMAGE_FILE_MACHINE_POWERPC = 0x1f0,
            IMAGE_FILE_MACHINE_POWERPCFP = 0x1f1,
            IMAGE_FILE_MACHINE_R4000 = 0x166,
            IMAGE_FILE_MACHINE_SH3 = 0x1a2,
            IMAGE_FILE_MACHINE_SH3DSP = 0x1a3,
            IMAGE_FILE_MACHINE_SH4 = 0x1a6,
            IMAGE_FILE_MACHINE_SH5 = 0x1a8,
            IMAGE_FILE_MACHINE_THUMB = 0x1c2,
            IMAGE_FILE_MACHINE_WCEMIPSV2 = 0x169,
        }


        public static bool CreateApplicationKeys(string TargetDir, string ProgramDataDir, string ProductVersion)
        {
            try
            {
                // The same values go to both the native and the 32-bit redirected software hives;
                // a hive for which OpenSubKey returns null is skipped.
                foreach (string subkey in new string[] { @"Software", @"Software\Wow6432Node" })
                {
                    RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey(subkey, true);
                    if (softwareKey != null)
                    {     
                        RegistryKey appKey = softwareKey.OpenSubKey("JalraNex", true);
                        if (appKey == null)
                        {
                            softwareKey.CreateSubKey("JalraNex");
                        }

                        // Reopened with full rights after the possible create, so appKey is
                        // non-null whether the key already existed or was just made.
                        appKey = softwareKey.OpenSubKey("JalraNex", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                        // Paths are joined by plain concatenation, so TargetDir and ProgramDataDir
                        // must end with a separator, e.g. C:\App\ gives C:\App\bin.
                        appKey.SetValue("AppDirectory", TargetDir + "bin");
                        appKey.SetValue("ClientSettingsDirectory", ProgramDataDir + "ClientSettings");
                        appKey.SetValue("MetaDataDirectory", ProgramDataDir + "MetaData");
                        appKey.SetValue("ServicePacketMatrixSize", "3000");
                        appKey.SetValue("ResourcesDirectory", TargetDir + @"bin\Resources");
                        // ProductVersion needs at least three dot-separated parts: "2.4.17" gives
                        // Major 2, Minor 4, Build 17, while fewer parts throw into the catch,
                        // which shows and rethrows. Revision is always written empty.
                        string[] versionParts = ProductVersion.Split('.');

                        appKey.SetValue("VersionMajor", versionParts[0].ToString());
                        appKey.SetValue("VersionMinor", versionParts[1].ToString());
                        appKey.SetValue("VersionBuild", versionParts[2].ToString());
                        appKey.SetValue("VersionRevision", "");


                        appKey.Close();
                        softwareKey.Close();
                    }

                }
                return true;
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.ToString());
                throw;
            }
        }


        public static MachineType GetDllMachineType(string dllPath)
        {
            FileStream fs = new FileStream(dllPath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            // Offset 0x3C of the DOS header holds the file offset of the PE signature.
            fs.Seek(0x3c, SeekOrigin.Begin);
            Int32 peOffset = br.ReadInt32();
            fs.Seek(peOffset, SeekOrigin.Begin);
            
            UInt32 peHead = br.ReadUInt32();
            if (peHead != 0x00004550) // "PE\0\0", little-endian
                throw new Exception("Can't find PE header");

            // The Machine field is the first two bytes of the COFF header, directly after the
            // four-byte signature just checked.
            MachineType machineUint = (MachineType)br.ReadUInt16();

            br.Close();
            fs.Close();
            return machineUint;
        }
        /// <summary>
        /// Returns null for any machine type other than I386, IA64 or AMD64, so callers must treat
        /// null as undetermined.
        /// </summary>
        public static Nullable<bool> UnmanagedIs64Bit(string dllPath)
        {
            MachineType machineUint = GetDllMachineType(dllPath);
            switch (machineUint)
            {
                case MachineType.IMAGE_FILE_MACHINE_I386:
                    return false;

                case MachineType.IMAGE_FILE_MACHINE_IA64:
                case MachineType.IMAGE_FILE_MACHINE_AMD64:
                    return true;

                default:
                    return null;
            }
        }


        public static bool RegisterXLL(string path, Microsoft.Win32.RegistryKey startKey, out string message)
        {
            message = "";
            StringBuilder sb = new StringBuilder();
            string filename = "";

            RegistryWrapper registry = new RegistryWrapper();
            try
            {
                string[] postKeys = new string[] { @"Software", @"Software\Wow6432Node" };
                // On an X86 platform only the native hive is searched; otherwise Wow6432Node is
                // tried as well.
                if (mdInstaller.GetPlatform() == mdInstaller.Platform.X86 )
                    postKeys = new string[] { @"Software" };
                sb.AppendLine("subkeys:" + string.Join(",", postKeys));
                foreach (string postKey in postKeys)
                {
                    // Once any version in one hive has produced an add-in file name, the other
                    // hive is not searched; within a hive every listed version that is installed
                    // gets registered.
                    if (filename != "")
                        break;
                    string[] versions = { "10.0", "11.0", "12.0", "14.0", "15.0", "16.0", "17.0", "18.0", "19.0", "20.0" };
                    foreach (string version in versions)
                    {
                        string excelPath = null;
                        string excelExePathKey = string.Format(postKey + @"\Microsoft\Office\{0}\Excel\InstallRoot", version);
                        // A missing or unreadable InstallRoot Path is treated as Excel not being
                        // installed for that version.
                        try { excelPath = registry.GetKeyValue64(excelExePathKey, "Path"); }
                        catch (Exception) { }
                        if (string.IsNullOrEmpty(excelPath))
                            continue;

                        sb.AppendLine("ExcelExePathKey:" + excelExePathKey);
                        sb.AppendLine("ExcelVersion:" + version);
                        excelPath += @"\Excel.exe";
                        if (mdInstaller.GetPlatform() == mdInstaller.Platform.X86)
                            filename = @"md.XLAddin.xll";
                        else
                        {
                            // A 64-bit Excel.exe gets the 64-bit add-in; a 32-bit or unrecognised
                            // machine type (false or null) gets the 32-bit one.
                            Nullable<bool> is64bit = RegistryHelper.UnmanagedIs64Bit(excelPath);
                            if (is64bit == true)
                                filename = @"md.XLAddin64.xll";
                            else
                                filename = @"md.XLAddin.xll";
                        }
                        sb.AppendLine("ExcelPath:" + excelPath);
                        string postMessage = "";
                        RegistryHelper.SetExcelRegistryEntry(path, startKey, filename, postKey, version, out postMessage);
                        sb.AppendLine(postMessage);
                    }
                }
                // Returns true even when no Excel version was found; the message then holds only
                // the searched subkeys.
                message = sb.ToString();
                return true;
            }
            catch(Exception e)
            {
                // Failures such as an Excel.exe that cannot be opened or has no PE header end
                // here, returning false with the exception text appended to the trace.
                sb.AppendLine("Exception:" + e.ToString());
                message = sb.ToString();
                return false;
            }
        }
        private static void SetExcelRegistryEntry(string path, Microsoft.Win32.RegistryKey startKey, string filename, string postKey, string v, out string message)
        {
            message = "";
            StringBuilder sb = new StringBuilder();
            try
            {
                int count = 0;
                bool found = false;
                sb.AppendLine("startKey:"+ startKey.ToString());
                RegistryKey officeKey = null;
                string officeVersionKey = string.Format(postKey + @"\Microsoft\Office\{0}", v);
                sb.AppendLine("OfficeVersionKey:" + officeVersionKey);
                
                // If the Office version key is absent or cannot be opened, officeKey stays null
                // and the next line throws, which ends in the outer catch.
                try { officeKey = startKey.OpenSubKey(officeVersionKey, RegistryKeyPermissionCheck.ReadWriteSubTree); }
                catch (Exception e) { sb.AppendLine(e.Message); }
                sb.AppendLine("OfficeKey:" + officeKey.ToString());
                sb.AppendLine("OfficeKey Sub Keys:" + string.Join(",", officeKey.GetSubKeyNames()));
                
                RegistryKey versionKeyExcel = officeKey.OpenSubKey("Excel");
                if (versionKeyExcel == null)                
                    sb.AppendLine("Excel key Not Found");                
                else
                    sb.AppendLine("Excel key Found - Yay");

                if (versionKeyExcel != null)
                {
                    sb.AppendLine("ExcelVersion Sub Keys:" + string.Join(",", versionKeyExcel.GetSubKeyNames()));
                    RegistryKey excelOptions = versionKeyExcel.OpenSubKey(@"Options", true);
                    if (excelOptions != null)
                    {
                        sb.AppendLine("ExcelVersionOptions:" + excelOptions.ToString());
                        // Excel loads add-ins listed in Options values named OPEN, OPEN1, OPEN2
                        // and so on; an existing entry naming this add-in, compared in lowercase,
                        // is overwritten so that reinstalling does not add a second entry.
                        foreach (string keyName in excelOptions.GetValueNames())
                        {
                            if (keyName.StartsWith("OPEN"))
                            {
                                count += 1;
                                if (excelOptions.GetValue(keyName).ToString().ToLower().Contains(@"md.xladdin"))
                                {
                                    found = true;
                                    excelOptions.SetValue(keyName, "\"" + path + filename + "\"");
                                    break;
                                }
                            }
                        }


                        if (!found)
                        {
                            // With no OPEN values the add-in takes the unnumbered OPEN slot.
                            // Otherwise numbering starts at the count of OPEN values and skips
                            // taken names: with OPEN and OPEN2 present, count is 2, OPEN2 is
                            // taken, so OPEN3 is written.
                            if (count == 0)
                                excelOptions.SetValue(@"OPEN", "\"" + path + filename + "\"");
                            else
                            {
                                while (excelOptions.GetValue(string.Format(@"OPEN{0}", count)) != null)
                                    count += 1;
                                excelOptions.SetValue(string.Format(@"OPEN{0}", count), "\"" + path + filename + "\"");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are not rethrown to RegisterXLL; this line in the returned message is
                // their only trace.
                sb.AppendLine("SetExcelRegistryEntryException:" + e.Message);
            }
            message = sb.ToString();
        }
    }
}
