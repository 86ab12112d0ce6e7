using System.IO;

using Android.App;

using ClockInClient.Win.Classes;
using Newtonsoft.Json;

namespace ClockInOut.Classes
{
    /// <summary>
    /// The kiosk's settings, kept as JSON in the app's files folder. The password is stored
    /// encrypted, as the Windows client stores it.
    /// </summary>
    public class Configuration
    {
        public string ServerUrl { get; set; }
        public string Username { get; set; }
        [JsonIgnore]
        public string Password { get; set; }
        public string EncryptedPassword
        {
            get { return StringEncryption.Encrypt(Password ?? ""); }
            set { Password = StringEncryption.Decrypt(value); }
        }
        public string TimeSheetTypeId { get; set; }
        public bool EnableCamera { get; set; }
        public bool ForceFrontCamera { get; set; }

        private static string FileName => Path.Combine(Application.Context.FilesDir.AbsolutePath, "Configuration.json");

        /// <summary>
        /// Returns null when no configuration has been saved yet.
        /// </summary>
        public static Configuration LoadFromFile()
        {
            if (!File.Exists(FileName))
                return null;
            return JsonConvert.DeserializeObject<Configuration>(File.ReadAllText(FileName));
        }

        public void Save()
        {
            File.WriteAllText(FileName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
