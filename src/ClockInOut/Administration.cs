/*
 * Activity where the user edits the server URL, username, password and camera options, checks them
 * against the server, and saves them. It also shows, uploads and purges the local log. Saving runs
 * in a fixed order: ValidateConfig checks the fields, CheckConnection logs in with them, and
 * GetRegularTimeId looks up the timesheet type id. Only when that id is non-empty is cfg written,
 * the activity finished and OnConfigurationChanged raised. The cfg field is filled by
 * PopulateFromConfig during OnCreate and reused by the save handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ClockInOut.Classes;
using System.Threading.Tasks;
using Plugin.SimpleLogger;

namespace ClockInOut
{
    [Activity(Label = "Administration")]
    public class Administration : Activity
    {
        public delegate void ConfigurationChanged();
        /// <summary>
        /// Raised only after a successful save, once the new settings have been written; a null
        /// handler is skipped by the ?. call.
        /// </summary>
        public ConfigurationChanged OnConfigurationChanged;

        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they return views from
        /// the layout set in OnCreate.
        /// </summary>
        private EditText txtWebAppUrl { get { return FindViewById<EditText>(Resource.Id.txtWebAppUrl); } }
        private EditText txtPassword { get { return FindViewById<EditText>(Resource.Id.txtPassword); } }
        private EditText txtUsername { get { return FindViewById<EditText>(Resource.Id.txtUsername); } }
        private TextView lblTimeSheetTypeId { get { return FindViewById<TextView>(Resource.Id.lblTimeSheetTypeId); } }
        private TextView txtLogs { get { return FindViewById<EditText>(Resource.Id.txtLogs); } }
        private LinearLayout pnlLogs { get { return FindViewById<LinearLayout>(Resource.Id.pnlLogs); } }
        private ToggleButton tbForceFrontCamera { get { return FindViewById<ToggleButton>(Resource.Id.tbForceFrontCamera); } }
        private ToggleButton tbEnableCamera { get { return FindViewById<ToggleButton>(Resource.Id.tbEnableCamera); } }

        LinearLayout mainWrapper = null;
        /// <summary>
        /// Settings loaded by PopulateFromConfig; stays null when no configuration is saved, and
        /// the save handler then creates a new one.
        /// </summary>
        Configuration cfg;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Window features must be requested before SetContentView adds content, or Android
            // throws.
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Administration);
            FindViewById<Button>(Resource.Id.btnCheckConnection).Click += checkConnectionClicked;
            FindViewById<Button>(Resource.Id.btnCloseAdministration).Click += btnCloseAdministration_Click;
            FindViewById<Button>(Resource.Id.btnSaveConfiguration).Click += btnSaveConfiguration_Click;
            FindViewById<Button>(Resource.Id.btnViewLogs).Click += btnViewLogs_Click;
            FindViewById<Button>(Resource.Id.btnSaveLogs).Click += btnSaveLogs_Click;
            FindViewById<Button>(Resource.Id.btnCloseLogs).Click += btnCloseLogs_Click;

            tbEnableCamera.CheckedChange += TbEnableCamera_CheckedChange;
                        
            // Runs after the handlers are attached, so loading the camera toggle can go through
            // TbEnableCamera_CheckedChange.
            PopulateFromConfig();
        }

        private void TbEnableCamera_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Force front camera only applies while the camera is enabled: turning the camera off
            // disables that toggle and unchecks it, so a saved configuration cannot keep it on.
            bool cameraEnabled = tbEnableCamera.Checked;
            tbForceFrontCamera.Enabled = cameraEnabled;
            if (!cameraEnabled)
                tbForceFrontCamera.Checked = false;
        }

        private async void btnSaveLogs_Click(object sender, EventArgs e)
        {
            string logStr = CrossSimpleLogger.Current.GetAllLogContent();
            bool logSubmitted = false;
            try
            {
                logStr = $"Android version: {Utilities.GetAndroidVersion()}\r\n\r\n{logStr}";
                // Credentials come from the saved configuration, not the text fields. When nothing
                // is saved, LoadFromFile returns null, the property access throws and the catch
                // block reports the error.
                Configuration cfg = Configuration.LoadFromFile();
                ApiConnector apiConnector = new ApiConnector(cfg.ServerUrl, cfg.Username, cfg.Password);
                logSubmitted = await apiConnector.SubmitLog(logStr);

                if (!logSubmitted)
                    Dialogs.DisplayAlertOK(GetString(Resource.String.Error), GetString(Resource.String.ErrorSubmittingLog), this);
                else
                    Dialogs.DisplayAlertOK(GetString(Resource.String.Success), GetString(Resource.String.LogSubmitted), this);
            }
            catch(Exception ex)
            {
                CrossSimpleLogger.Current.Error("SubmitLogs_Clicked", ex);
                Dialogs.DisplayAlertOK(GetString(Resource.String.Error), string.Format(GetString(Resource.String.ErrorSubmittingLog2),ex.Message), this);
                logSubmitted = false;
            }
            // The local log is purged only after the server accepted it, so a failed upload keeps
            // it for another try.
            if (logSubmitted)
                CrossSimpleLogger.Current.PurgeLog();
        }

        private void btnCloseLogs_Click(object sender, EventArgs e)
        {
            txtLogs.Text = "";
            pnlLogs.Visibility = ViewStates.Invisible;
        }

        private void btnViewLogs_Click(object sender, EventArgs e)
        {
            txtLogs.Text = CrossSimpleLogger.Current.GetAllLogContent();
            pnlLogs.Visibility = ViewStates.Visible;
        }

        private async void btnSaveConfiguration_Click(object sender, EventArgs e)
        {
            // Each failing step shows its own alert and returns before anything is written:
            // invalid fields, then a failed login (no success popup), then a missing time id.
            if (!ValidateConfig()) return;

            bool connectionResult = await CheckConnection(false);
            if (!connectionResult) return;

            if (cfg == null)
                cfg = new Configuration();

            cfg.Username = txtUsername.Text;
            cfg.Password = txtPassword.Text;
            cfg.ServerUrl = txtWebAppUrl.Text;

            cfg.ForceFrontCamera = tbForceFrontCamera.Checked;
            cfg.EnableCamera = tbEnableCamera.Checked;
            // An empty id means the lookup failed and GetRegularTimeId already alerted. The file
            // is then not written, though cfg in memory already holds the edited values.
            cfg.TimeSheetTypeId = await GetRegularTimeId();

            if (cfg.TimeSheetTypeId != "")
            {
                cfg.Save();
                // Finish only requests closing, so the handler invoked next still runs.
                btnCloseAdministration_Click(null, null);
                OnConfigurationChanged?.Invoke();
            }
        }

        private void btnCloseAdministration_Click(object sender, EventArgs e)
        {
            base.Finish();
        }

        private async void checkConnectionClicked(object sender, EventArgs ea)
        {
            await CheckConnection(true);
        }

        /// <summary>
        /// Finds the codelist whose Identifier is "time" and, in it, the first item titled
        /// "regular", both compared after ToLower. For example, codelist "Time" with item "Regular"
        /// whose Id is "7" gives "7". A null list, no matching codelist or item, or any exception
        /// (such as a null Identifier or Title) gives an empty string and a fatal-error alert.
        /// </summary>
        private async Task<string> GetRegularTimeId()
        {
            string regularTimeId = "";
            try
            {
                // Uses the text-field values, which the save path has just validated and logged in
                // with.
                ApiConnector apiConnector = new ApiConnector(txtWebAppUrl.Text, txtUsername.Text, txtPassword.Text);
                List<DTO.Codelist> tsLists = await apiConnector.GetCodelists();
                if (tsLists != null)
                {
                    DTO.Codelist timeCodelist = tsLists.Where(cl => cl.Identifier.ToLower() == "time").FirstOrDefault();
                    if (timeCodelist != null)
                        regularTimeId = timeCodelist.Content.Where(item => item.Title.ToLower() == "regular").Select(item => item.Id).FirstOrDefault();
                }
            }
            catch(Exception e)
            {
                CrossSimpleLogger.Current.Error("GetCodelists", e);
                regularTimeId = "";
            }

            if (string.IsNullOrEmpty(regularTimeId))
                Dialogs.DisplayAlertOK(GetString(Resource.String.FatalError), GetString(Resource.String.CouldNotGetRegularTimeId), this);

            // FirstOrDefault yields null when no item matches; ?? keeps the result non-null.
            return regularTimeId ?? "";
        }

        private void PopulateFromConfig()
        {
            // A null result means no saved configuration; the fields keep their layout values and
            // the device cameras are probed instead.
            cfg = Configuration.LoadFromFile();
            if (cfg != null)
            {
                txtWebAppUrl.Text = cfg.ServerUrl;
                txtUsername.Text = cfg.Username;
                txtPassword.Text = cfg.Password;
                lblTimeSheetTypeId.Text = cfg.TimeSheetTypeId;

                // ForceFrontCamera is set before EnableCamera. If setting EnableCamera changes the
                // toggle, the CheckedChange handler disables and clears force-front when the
                // camera is off.
                tbForceFrontCamera.Checked = cfg.ForceFrontCamera;
                tbEnableCamera.Checked = cfg.EnableCamera;
            }
            else
            {
                Android.Hardware.Camera.CameraInfo info = new Android.Hardware.Camera.CameraInfo();
                bool hasFrontCamera = false;
                bool hasRearCamera = false;
                // Records whether any front or back camera exists. A device with only back cameras
                // gets an informational alert, and one with no cameras gets none.
                for (int i = 0; i < Android.Hardware.Camera.NumberOfCameras; ++i)
                {
                    Android.Hardware.Camera.GetCameraInfo(i, info);
                    if (info.Facing == Android.Hardware.CameraFacing.Front)
                        hasFrontCamera = true;
                    else if (info.Facing == Android.Hardware.CameraFacing.Back)
                        hasRearCamera = true;
                }

                if (hasRearCamera && !hasFrontCamera)
                {
                    Dialogs.DisplayAlertOK(GetString(Resource.String.Info), GetString(Resource.String.RearCameraOnly), this);
                }
            }
        }

        private bool ValidateConfig()
        {
            // Checks run in order and stop at the first failure, so only one message is shown: an
            // empty URL together with an empty username reports only the missing URL.
            // IsWellFormedUriString with UriKind.Absolute rejects a host name typed without a
            // scheme.
            string result = "";

            if (string.IsNullOrEmpty(txtWebAppUrl.Text))
                result = GetString(Resource.String.ServerUrlMissing);
            else if (!Uri.IsWellFormedUriString(txtWebAppUrl.Text, UriKind.Absolute))
                result = GetString(Resource.String.ServerUrlInvalid);
            else if(string.IsNullOrEmpty(txtUsername.Text))
                result = GetString(Resource.String.UsernameMissing);
            else if(string.IsNullOrEmpty(txtPassword.Text))
                result = GetString(Resource.String.PasswordMissing);

            if (result != "")
                Dialogs.DisplayAlertOK(GetString(Resource.String.ValidationFailure), result, this);

            return result == "";
        }

        private async Task<bool> CheckConnection(bool reportSuccess)
        {
            // Logs in with the unsaved field values. If Login throws, its message fills the
            // ConnectionFailed text; if it just returns false, that text gets an empty message.
            ApiConnector api = new ApiConnector(txtWebAppUrl.Text, txtUsername.Text, txtPassword.Text);
            string errorMessage = "";
            bool loginResult = false;
            try
            {
                loginResult = await api.Login();
            }
            catch (Exception ex)
            {
                CrossSimpleLogger.Current.Error("CheckConnection", ex);
                errorMessage = ex.Message;
                loginResult = false;
            }

            if (!loginResult)
                Dialogs.DisplayAlertOK(GetString(Resource.String.Error), string.Format(GetString(Resource.String.ConnectionFailed),errorMessage), this);
            else
            {
                if(reportSuccess)
                    Dialogs.DisplayAlertOK(GetString(Resource.String.Success), GetString(Resource.String.ConnectionSucceeded), this);
                // The session only proves the credentials, so it is closed at once; reportSuccess
                // controls only the success popup.
                api.Logout();
            }

            return loginResult;
        }
    }
}
