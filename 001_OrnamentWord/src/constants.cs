/*
 * Holds the application's static settings, mainly where the SQLite database lives. readRegistry
 * loads the database folder and file name from a key under the current user's registry hive, and
 * writeRegistry stores them back there.
 */
using System;
using Microsoft.Win32;

namespace OrnamentWord
{
    class constants
    {
        public static string _crypt_salt       = "CRYPT_SALT_PLACEHOLDER";
        public static string _crypt_suger      = "CRYPT_SUGER_PLACEHOLDER";
        
        public static string _preference_password_key = "_preference_password_key";
        public static string _preference_password_value  = "password";
        
        public static string   _password;
        
        /// <summary>
        /// The default is an OrnamentWord subfolder of the user's Personal (Documents) folder. Only
        /// the path is built here; no folder is created.
        /// </summary>
        public static string _DB_folder_default   = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + "OrnamentWord";
        public static string _DB_filename_default = "sqlite.db";
        
        public static string _DB_folder;
        public static string _DB_filename;
        public static string _DB_file;

        public static string _RegistryKey = @"Software\TordaZo_OrnamentWord";
        public static void readRegistry()
        {
            // CreateSubKey opens the key, or creates it when it is absent, so a first run still
            // gets a key to read the defaults through.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_RegistryKey);

            // レジストリが存在しなかったら、デフォルト値が設定される
            _DB_folder   = key.GetValue("_DB_folder",   _DB_folder_default).ToString();
            _DB_filename = key.GetValue("_DB_filename", _DB_filename_default).ToString();
            key.Close();
        }

        // グローバル変数の値をレジストリに保存する
        public static void writeRegistry()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_RegistryKey);

            // SetValue rejects a null value, so both fields must already hold strings, from
            // readRegistry or from a caller, before this runs.
            key.SetValue("_DB_folder",   _DB_folder);
            key.SetValue("_DB_filename", _DB_filename);
            key.Close();
        }
    }
}
