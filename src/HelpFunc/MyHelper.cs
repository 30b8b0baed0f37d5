/*
 * Static helpers for reading system information, shrinking images and keeping settings in the
 * registry. CurrentCPUusage queries WMI for the total processor load, and ResizeImage writes a
 * reduced copy of an image into a temp folder beside the entry assembly. Most registry helpers
 * open one fixed subkey under HKEY_LOCAL_MACHINE, creating it if missing, and use it for plain
 * values and multi-string lists; the Add, Set, Remove and Get OEM methods build on each other to
 * keep such a list free of duplicates. GetColorSetting reads a different subkey and maps raw
 * values to color names and code strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Microsoft.Win32;

namespace Run.HelpFunc
{
    internal class MyHelper
    {
        public static string CurrentCPUusage
        {
            get
            {
                using ManagementObjectSearcher MOS = new ManagementObjectSearcher("select * from Win32_PerfFormattedData_PerfOS_Processor");
                using ManagementObjectCollection processors = MOS.Get();
                // Projects each WMI processor row to its Name and PercentProcessorTime; per-core
                // rows are read too, but only the "_Total" row is kept below.
                var CPUTime = processors.Cast<ManagementObject>().Select(mo => new
                {
                    Name = mo["Name"],
                    Usage = mo["PercentProcessorTime"]
                }).ToList();

                var query = from p in CPUTime
                            where p.Name.ToString() == "_Total"
                            select p.Usage;

                // SingleOrDefault throws if several "_Total" rows come back. With none, usage is
                // null and the ToString below throws NullReferenceException.
                object usage = query.SingleOrDefault();

                // The result is the formatted percentage plus a suffix, e.g. a usage of 12 gives
                // "12 %".
                return usage.ToString() + " %";
            }
        }
        /// resize picture
        public static string ResizeImage(string strFilePath, int longSide)
        {
            string appendName = "_s";

            // Every rejection returns an empty string instead of a path: a missing file, an
            // extension other than jpg, png, bmp or gif (case-insensitive), or an image that
            // already fits.
            if (!System.IO.File.Exists(strFilePath)) { return ""; }
            if (System.IO.Path.GetExtension(strFilePath).ToLower() != ".jpg" &&
                System.IO.Path.GetExtension(strFilePath).ToLower() != ".png" &&
                System.IO.Path.GetExtension(strFilePath).ToLower() != ".bmp" &&
                System.IO.Path.GetExtension(strFilePath).ToLower() != ".gif")
            {
                return "";
            }
            using System.Drawing.Image oriBmp = System.Drawing.Image.FromFile(strFilePath);
            // An image is shrunk only if at least one side exceeds longSide; 800x600 with longSide
            // 800 is left alone.
            if (oriBmp.Width <= longSide && oriBmp.Height <= longSide) { return ""; }

            float scale;
            // The scale comes from the longer side so that side lands on longSide; a square image
            // uses the height, which is equal.
            if (oriBmp.Width > oriBmp.Height)
            {
                scale = (float)longSide / (float)oriBmp.Width;
            }
            else
            {
                scale = (float)longSide / (float)oriBmp.Height;
            }
            // Casting truncates, e.g. 1600x1200 with longSide 800 gives scale 0.5 and 800x600,
            // while 1000x333 gives scale 0.8 and 800x266.
            int newWidth = (int)(oriBmp.Width * scale);
            int newHeight = (int)(oriBmp.Height * scale);

            using System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(oriBmp, new System.Drawing.Size(newWidth, newHeight));

            // The output goes beside the entry assembly's executable, not into the source file's
            // folder.
            string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            dir = @System.IO.Path.Combine(dir, "temp");
            string path;
            // The copy is named after the source plus "_s", e.g. photo.jpg becomes
            // temp\photo_s.jpg, in the source's own format. The temp folder is not created here, so
            // it must already exist.
            path = string.Format("{0}\\{1}{2}{3}", dir, System.IO.Path.GetFileNameWithoutExtension(strFilePath), appendName, System.IO.Path.GetExtension(strFilePath));
            // Saving with RawFormat keeps the source's encoding, so a png copy stays png.
            bmp.Save(path, oriBmp.RawFormat);
            return path;
        }
        public static void Add_to_Own_List(string Owner)
        {
            //--- List ownership -------------
            string[] list = Get_OEM_Key("Owner");
            // Get_OEM_Key returns {"N/A"} when the value is missing, so the lookup misses and the
            // name is added; Set_OEM_Key checks for duplicates again itself.
            if (Array.IndexOf(list, Owner) == -1)
            {
                Set_OEM_Key(Owner, "Owner");
            }
        }
        public static void Set_OEM_Key(string Program_name, string Key_name)
        {
            string[] value;
            RegistryKey val_base;

            // CreateSubKey opens the key or creates it if absent, so this works on a first run,
            // provided the process may write to HKEY_LOCAL_MACHINE.
            val_base = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GIGABYTE\AppCenter\ApInfo\Cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (val_base.GetValue(Key_name) != null)
            {
                // The cast assumes the stored value is a multi-string; a value of another kind
                // throws InvalidCastException.
                value = (string[])val_base.GetValue(Key_name);
                // The name is appended only when absent, e.g. {"A"} plus "B" becomes {"A","B"},
                // and adding "A" again leaves it unchanged.
                if (Array.IndexOf(value, Program_name) == -1)
                {
                    Array.Resize(ref value, value.Length + 1);
                    value[value.Length - 1] = Program_name;
                }
            }
            else
            {
                value = new string[1];
                value[0] = Program_name;
            }
            val_base.SetValue(Key_name, value, RegistryValueKind.MultiString);//REG_MULTI_SZ = 7
            val_base.Close();
        }

        public static void Remove_OEM_Key(string Program_name, string Key_name)
        {
            string[] value;
            RegistryKey val_base;

            val_base = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GIGABYTE\AppCenter\ApInfo\Cloudstation_PC");
            if (val_base.GetValue(Key_name) != null)
            {
                value = (string[])val_base.GetValue(Key_name);
                // The value is deleted first, then rebuilt one entry at a time through
                // Set_OEM_Key, which reopens the key for each kept entry; if no entry survives,
                // the value stays deleted.
                val_base.DeleteValue(Key_name);
                foreach (string entry in value)
                {
                    // IndexOf matches substrings, so an entry is dropped whenever it contains
                    // Program_name anywhere, e.g. removing "App" also drops "MyApp".
                    if (entry.IndexOf(Program_name) == -1)
                    {
                        Set_OEM_Key(entry, Key_name);
                    }
                }
            }
            else
            {
                value = new string[1];
                value[0] = "N/A";
            }
            val_base.Close();
        }

        public static string[] Get_OEM_Key(string Key_name)
        {
            string[] value;
            RegistryKey val_base;

            val_base = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GIGABYTE\AppCenter\ApInfo\Cloudstation_PC");
            if (val_base.GetValue(Key_name) != null)
            {
                value = (string[])val_base.GetValue(Key_name);
            }
            else
            {
                // A missing value yields a one-element array holding "N/A" instead of null, so
                // callers get a non-null array.
                value = new string[1];
                value[0] = "N/A";
            }
            val_base.Close();
            return value;
        }

        /// get color setting
        public static string GetColorSetting(string key_name)
        {
            // "Green" survives only for an unrecognised "color" number; every other path assigns
            // its own value.
            string value="Green";
            RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\norrano\appcenter", RegistryKeyPermissionCheck.ReadSubTree);

            if (key_name.Equals("color"))
            {
                // Each branch returns early when the subkey is missing, so reg is not null by the
                // time Close runs.
                if (reg == null)
                    return "Blue";
                if (reg.GetValue(key_name) != null)
                {
                    // The value must be a DWORD, since unboxing to int throws on any other type; 0
                    // to 3 map to Blue, Orange, Green and Red, e.g. 1 gives "Orange".
                    switch ((int)reg.GetValue(key_name))
                    {

                        case 0:
                            value = "Blue";
                            break;
                        case 1:
                            value = "Orange";
                            break;
                        case 2:
                            value = "Green";
                            break;
                        case 3:
                            value = "Red";
                            break;
                        default:
                            break;
                    }
                }
                else
                    value = "Blue";
            }
            else if (key_name.Equals("Type"))
            {
                if (reg == null)
                    return "0";
                if (reg.GetValue(key_name) != null)
                {
                    // Stored text "AOR" maps to "1" and "NRM" to "2", case-sensitively; any other
                    // text or a missing value gives "0".
                    if (((string)reg.GetValue(key_name)).Equals("AOR"))
                    {
                        value = "1";
                    }
                    else if (((string)reg.GetValue(key_name)).Equals("NRM"))
                    {
                        value = "2";
                    }
                    else
                        value = "0";
                }
                  
                else
                  value = "0";

            }
            else if (key_name.Equals("Lang"))
            {
                if (reg == null)
                    return "0";
                if (reg.GetValue(key_name) != null)
                {
                    // Lang is returned as stored, or as an empty string when the value is absent,
                    // while a missing subkey gives "0".
                    value = (string)reg.GetValue(key_name);
                }
                else
                {
                        value = "";  
                }


            }
            else
            {
                if (reg == null)
                    return "0";
                if (reg.GetValue(key_name) != null)
                {
                    // Any other key name is read as an on/off DWORD: 0 gives "0" and any nonzero
                    // value gives "1".
                    if ((int)reg.GetValue(key_name) == 0)
                        value = "0";
                    else
                        value = "1";
                }
                else
                    value = "0";
            }
            reg.Close();
            return value;
        }

        /// read register value
        public static object Get_Reg_KeyValue(string KeyName)
        {
            object value;
            // Returns the raw object, or null when the value does not exist; opening with
            // ReadWriteSubTree needs write access even for this read.
            RegistryKey key = Registry.LocalMachine.CreateSubKey("software\\gigabyte\\appcenter\\apinfo\\cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);

            value = key.GetValue(KeyName);
            key.Close();
            return value;
        }

        /// set register value
        public static void Set_Reg_KeyValue(string KeyName, string KeyValue)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey("software\\gigabyte\\appcenter\\apinfo\\cloudstation_PC", RegistryKeyPermissionCheck.ReadWriteSubTree);
            // Always writes REG_SZ, replacing a value of any earlier kind under the same name.
            key.SetValue(KeyName, KeyValue, RegistryValueKind.String);
            key.Close();

        }

        /// check ie info
        public static bool CheckIE_Version()
        {
            object ieInfo;
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"software\Microsoft\Internet Explorer", RegistryKeyPermissionCheck.ReadSubTree);
            ieInfo = key.GetValue("Version");
            key.Close();

            string version = (string)ieInfo;
            // Keeps only the first character of the version string, e.g. "8.0.7600" becomes "8",
            // which is what the comparison below tests.
            version = version.Remove(1, version.Length - 1);

            if (version.Equals("8"))
                return false;

            return true;
        }

    }
}
