/*
 * Keeps a nullable WINDOWPLACEMENT as a user-scoped application setting. The settings key is the
 * owning window's full type name, so each window class gets its own group. Reload and Save come
 * from ApplicationSettingsBase, and the explicit interface method forwards to its Reload.
 */
using System.Configuration;

namespace OrnamentWord.tool
{
    /// <summary>
    /// アプリケーション固有で設定するファイル
    /// [ユーザーアカウント.アプリケーションパス.プロダクト.バージョン毎のフォルダパス]/user.config
    /// </summary>
    public class WindowSettings : ApplicationSettingsBase, IWindowSettings
    {
        /// <summary>
        /// The window's full type name becomes the ApplicationSettingsBase settings key.
        /// </summary>
        public WindowSettings(System.Windows.Window window)
          : base(window.GetType().FullName)
        {
        }

        [UserScopedSetting]
        public WINDOWPLACEMENT? Placement
        {
            get
            {
                var value = this["Placement"];
                // A value that was never saved reads as null, so the caller skips restoring the
                // placement.
                if (value == null)
                {
                    return null;
                }
                else
                {
                    return (WINDOWPLACEMENT)value;
                }
            }
            set
            {
                // Assigning null stores null, which later reads back as no placement.
                this["Placement"] = value;
            }
        }

        void IWindowSettings.Reload()
        {
            Reload();
        }
    }
}
