/*
 * Holds application-wide static settings. readRegistry fills the database folder and file name
 * from a subkey under HKEY_CURRENT_USER, creating the subkey if it is missing. writeRegistry
 * stores both values back. Neither method sets _DB_file.
 */
using System;

using OrnamentWord.tool;

namespace OrnamentWord {
    class constants {
        public static String _password;

        public static String _crypt_salt = "<CRYPT_SALT>";
        public static String _crypt_suger = "<CRYPT_SUGAR>";

        public static String _preference_password_key = "_preference_password_key";
        public static String _preference_password_value = "password";

        /// <summary>
        /// The default folder is OrnamentWord under the user's Documents (Personal) folder.
        /// </summary>
        public static String _DB_folder_default = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "OrnamentWord";
        public static String _DB_filename_default = "sqlite.db";

        public static String _RegistryKey = "Software\\" + "TordaZo_OrnamentWord";
        public static String _DB_folder;
        public static String _DB_filename;
        public static String _DB_file;


        public static void readRegistry() {
            Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_RegistryKey);
            // GetValue returns the given default when a value is absent, so on the first run the
            // default folder and sqlite.db are used.
            _DB_folder = hkcu.GetValue("_DB_folder", _DB_folder_default).ToString();
            _DB_filename = hkcu.GetValue("_DB_filename", _DB_filename_default).ToString();
            hkcu.Close();
        }
        public static void writeRegistry() {
            Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_RegistryKey);
            hkcu.SetValue("_DB_folder", _DB_folder);
            hkcu.SetValue("_DB_filename", _DB_filename);
            hkcu.Close();
        }
    }
}
