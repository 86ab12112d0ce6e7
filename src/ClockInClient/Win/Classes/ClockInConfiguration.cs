/*
 * Reads the client's settings from the running executable's appSettings on every property access,
 * so each read reflects the current file. The password is stored as Base64 ciphertext and
 * decrypted through StringEncryption when read. Save writes all five values, persists the file,
 * refreshes the cached section and only then raises OnConfigurationChanged.
 */
namespace ClockInClient.Win.Classes
{
    using System;
    using System.Configuration;

    /// <summary>
    /// The ValmeTro configuration.
    /// </summary>
    internal class ClockInConfiguration
    {
        /// <summary>
        /// Parameterless notification signature; handlers re-read the static properties themselves
        /// to get the new values.
        /// </summary>
        public delegate void ConfigurationChanged();

        /// <summary>
        /// Public field rather than event: handlers are combined with +=, and Save invokes it only
        /// after the new values are readable.
        /// </summary>
        public static ConfigurationChanged OnConfigurationChanged;

        #region Class Functions and Properties

        /// <summary>
        /// Gets ModuleName.
        /// </summary>
        private static string ModuleName => typeof(ClockInConfiguration).FullName;

        /// <summary>
        /// Gets the ServerUrl.
        /// </summary>
        public static string ServerUrl => ConfigurationManager.AppSettings["ServerUrl"];

        /// <summary>
        /// Gets the Username.
        /// </summary>
        public static string Username => ConfigurationManager.AppSettings["Username"];

        /// <summary>
        /// Gets the Password.
        /// </summary>
        public static string Password
        {
            get
            {
                // Holds the Base64 text that Save produced with StringEncryption.Encrypt.
                var pwd = ConfigurationManager.AppSettings["Password"];
                if (!string.IsNullOrEmpty(pwd))
                {
                    try
                    {
                        return StringEncryption.Decrypt(pwd);
                    }
                    catch (Exception ex)
                    {
                        // Invalid Base64 or data not produced by Encrypt throws inside Decrypt; it
                        // is logged and the getter falls through to return an empty string.
                        LoggingManager.Exception(ModuleName, "Password.get - probably incorrectly encrypted password in .config file.", ex);
                    }
                }

                // Missing, empty and undecryptable values all give "", so CheckConfig treats each
                // of them as unset.
                return "";
            }
        }

        /// <summary>
        /// Gets the RegularTimeId.
        /// </summary>
        public static string RegularTimeId => ConfigurationManager.AppSettings["RegularTimeId"];

        /// <summary>
        /// Gets the PreferredCameraName.
        /// </summary>
        public static string PreferredCameraName => ConfigurationManager.AppSettings["PreferredCameraName"];

        /// <summary>
        /// Returns true if all required configuration values are set.
        /// </summary>
        public static bool CheckConfig()
        {
            // PreferredCameraName is optional. Each property re-reads AppSettings, and Password is
            // decrypted again on every call.
            return !(
                string.IsNullOrEmpty(ServerUrl)
                || string.IsNullOrEmpty(Username)
                || string.IsNullOrEmpty(Password)
                || string.IsNullOrEmpty(RegularTimeId)
            );
        }

        /// <summary>
        /// Saves the config.
        /// </summary>
        public static void Save(string username, string password, string url, string cameraName, string regularTimeId)
        {
            // Each of the five keys must already exist in appSettings, because the Settings
            // indexer returns null for an absent key and setting Value on null throws.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["Username"].Value = username;
            // Encrypted before writing, so the file keeps only ciphertext that the Password getter
            // can reverse.
            config.AppSettings.Settings["Password"].Value = StringEncryption.Encrypt(password);
            config.AppSettings.Settings["ServerUrl"].Value = url;
            config.AppSettings.Settings["PreferredCameraName"].Value = cameraName;
            config.AppSettings.Settings["RegularTimeId"].Value = regularTimeId;

            // Save the configuration file.
            config.Save(ConfigurationSaveMode.Full, true);

            // Force a reload of a changed section.
            ConfigurationManager.RefreshSection("appSettings");

            // Runs after RefreshSection, so handlers see the saved values; the null check skips
            // the call when nothing is subscribed.
            OnConfigurationChanged?.Invoke();
        }
        #endregion
    }
}
