/*
 * Runs a touch-screen clock-in/out terminal: OnCreate builds every view in code, including an
 * on-screen digit keypad that is the only way to type an employee number. OnResume reloads the
 * configuration, which creates the ApiConnector used by the network calls, and lays the controls
 * out in rows or columns to fit the screen. Lookup asks the server for the employee and records
 * the result through SwitchStatus, which decides which buttons are enabled and holds the current
 * employee. Clock takes a front-camera picture when a camera is open, and OnPictureTaken then
 * submits a timesheet followed by a scaled photo. The camera is opened when the preview surface
 * becomes available and released when it is destroyed.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Text;
using Android.Graphics;
using Android.Hardware;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using ClockInOut.Classes;
using ClockInOut.DTO;

namespace ClockInOut
{
    /// <summary>
    /// Launcher activity that also acts as the preview surface listener and the JPEG callback of
    /// the camera, so camera lifetime follows the TextureView surface.
    /// </summary>
    [Activity(Label = "Clock-In/Out", MainLauncher = true)]
    public class Activity1 : Activity, TextureView.ISurfaceTextureListener, Android.Hardware.Camera.IPictureCallback
    {
        /// <summary>
        /// Status values passed to SwitchStatus. FailedToClockInOut has no branch there, so after a
        /// failed submission the buttons stay as Waiting left them, with only Reset enabled.
        /// </summary>
        public enum PageStatus
        {
            Initialized,
            EmployeeFoundClockActive,
            EmployeeFoundClockInactive,
            EmployeeNotFound,
            EmployeeClockedInOut,
            FailedToClockInOut,
            Waiting
        }
        /// <summary>
        /// Preview surface whose listener is this activity; the camera is opened in
        /// OnSurfaceTextureAvailable and released in OnSurfaceTextureDestroyed.
        /// </summary>
        private TextureView _textureView;
        /// <summary>
        /// Null whenever no camera is open; in that case a Clock press submits the timesheet
        /// without a photo.
        /// </summary>
        private Android.Hardware.Camera _camera = null;
        /// <summary>
        /// Holds the preview; its left padding is set in OnSurfaceTextureAvailable to centre a
        /// preview narrower than the window.
        /// </summary>
        private FrameLayout cameraContainer = null;
        /// <summary>
        /// Holds mainPanel1 (Reset, number field, Lookup) and mainPanel2 (Clock, Administration,
        /// Support), stacked or side by side.
        /// </summary>
        private LinearLayout mainPanel = null;
        private LinearLayout mainPanel1 = null;
        private LinearLayout mainPanel2 = null;
        /// <summary>
        /// Root view of the activity; its width is the budget that RearrangeControlsIfNeeded and
        /// the preview centring measure against.
        /// </summary>
        private LinearLayout mainWrapper = null;
        private LinearLayout tbViewCameraContainer = null;
        /// <summary>
        /// Two rows of digit keys built by SetupKeyboard; RearrangeControlsIfNeeded reads exactly
        /// its first two children as rows.
        /// </summary>
        private LinearLayout keyboard = null;
        private TextView lblInfo = null;
        /// <summary>
        /// Wraps lblInfo; DisplayMessage adds it to mainWrapper at index 1 when there is text and
        /// removes it when the text is empty.
        /// </summary>
        private LinearLayout pnlInfo = null;
        private ToggleButton tbViewCamera = null;
        private Button btnReset = null;
        private EditText txtEmployeeNumber = null;
        private Button btnLookup = null;
        private Button btnAdmin = null;
        private Button btnSupport = null;
        private Button btnClockInOut = null;
        /// <summary>
        /// Null when no configuration file could be loaded; every use below checks for that first.
        /// </summary>
        private Configuration theConfig = null;
        private ApiConnector apiConnector = null;
        private PageStatus pageStatus;
        /// <summary>
        /// Employee from the last successful lookup, written only through SwitchStatus;
        /// OnPictureTaken reads it to build the timesheet.
        /// </summary>
        private EmployeeClockIn currentEmployee;
        /// <summary>
        /// Set only after a successful clock in/out. Any later key, Reset, Lookup or Clock press
        /// clears it, so the delayed auto-clear does not wipe a new user's entry.
        /// </summary>
        private bool _autoClearPossible = false;
        private bool adminOpened = false;
        /// <summary>
        /// Set by the Clock button; OnPictureTaken does nothing unless it is true.
        /// </summary>
        private bool waitingForPicture = false;
        /// <summary>
        /// True only when a camera reporting front facing was opened in InitiateCamera, not when
        /// the ForceFrontCamera fallback opened camera 0.
        /// </summary>
        private bool deviceDeclaresFrontCamera = false;

        /// <summary>
        /// Chooses the colours of lblInfo: green for Success, red for Error, orange for Warning,
        /// black on white for Neutral.
        /// </summary>
        enum MessageLevel
        {
            Neutral,
            Success,
            Warning,
            Error
        }

        /// <summary>
        /// Rebuilds the two button groups and nests them in mainPanel with the given orientation.
        /// Each panel is emptied first because Android refuses to add a view that already has a
        /// parent, so re-adding the same buttons on a later call would throw.
        /// </summary>
        private void ArrangeMainPanel(Orientation orientation)
        {
            mainPanel1.RemoveAllViews();
            mainPanel1.SetGravity(GravityFlags.Center);
            mainPanel1.AddView(btnReset);
            mainPanel1.AddView(txtEmployeeNumber);
            mainPanel1.AddView(btnLookup);

            mainPanel2.RemoveAllViews();
            mainPanel2.SetGravity(GravityFlags.Center);
            mainPanel2.AddView(btnClockInOut);
            mainPanel2.AddView(btnAdmin);
            mainPanel2.AddView(btnSupport);


            mainPanel.RemoveAllViews();
            mainPanel.SetGravity(GravityFlags.Center);
            mainPanel.Orientation = orientation;
            mainPanel.AddView(mainPanel1);
            mainPanel.AddView(mainPanel2);
        }

        /// <summary>
        /// Chooses vertical layouts when the controls do not fit the window. Widths are zero until
        /// Android has laid the views out, and any zero width counts as not fitting, so a call made
        /// before layout produces vertical arrangements.
        /// </summary>
        private void RearrangeControlsIfNeeded()
        {
            // Example: button widths summing to 900 in a 1000 px wrapper give 900 < 990, so the
            // panel goes horizontal; a sum of 995 goes vertical.
            int totalWidth = btnReset.Width + txtEmployeeNumber.Width + btnLookup.Width + btnAdmin.Width + btnSupport.Width + btnClockInOut.Width;
            bool mainPanelNotFit = !(totalWidth < mainWrapper.Width - 10 &
                btnReset.Width != 0 &
                txtEmployeeNumber.Width != 0 &
                btnLookup.Width != 0 &
                btnAdmin.Width != 0 &
                btnSupport.Width != 0) |
                btnClockInOut.Width == 0;
                
            bool keyboardNotFit = false;
            bool uninitializedView = false;
            int keyboardWidth = 0;
            // Sums the widths of every key in both rows, digits and backspace, as if they stood on
            // one line.
            for (int i = 0; i <= 1; i++)
            {
                LinearLayout row = keyboard.GetChildAt(i) as LinearLayout;
                for (int j = 0; j <= row.ChildCount - 1; j++)
                {
                    int keyWidth = row.GetChildAt(j).Width;
                    uninitializedView = uninitializedView || keyWidth == 0;                    
                    keyboardWidth += keyWidth;
                }
            }
            // Same 10 px margin as the button panel; an unmeasured key forces the vertical
            // keyboard.
            keyboardNotFit = keyboardWidth >= mainWrapper.Width - 10 | uninitializedView;
            if (keyboardNotFit)
                keyboard.Orientation = Orientation.Vertical;
            else
                keyboard.Orientation = Orientation.Horizontal;

            if (mainPanelNotFit)
                this.ArrangeMainPanel(Orientation.Vertical);
            else
                this.ArrangeMainPanel(Orientation.Horizontal);
        }

        /// <summary>
        /// Shows a message in the info panel, or hides the panel when the message is empty.
        /// </summary>
        private void DisplayMessage(string message, MessageLevel lvl = MessageLevel.Neutral)
        {
            // Returns when the text is unchanged, so repeating a message with a different level
            // keeps the old colours.
            if (lblInfo.Text == message) return;

            lblInfo.Text = message;
            if (string.IsNullOrEmpty(message))
                lvl = MessageLevel.Neutral;
            // The panel is found by the id given in OnCreate, which tells whether it is already
            // attached.
            bool added = mainWrapper.FindViewById(Resource.Id.pnlInfo) != null;
            if (string.IsNullOrEmpty(message))
            {
                if (added)
                    mainWrapper.RemoveView(pnlInfo);
                return;
            }

            if (lvl == MessageLevel.Success)
            {
                lblInfo.SetBackgroundColor(Android.Graphics.Color.Green);
                lblInfo.SetTextColor(Android.Graphics.Color.White);
            }
            else if (lvl == MessageLevel.Error)
            {
                lblInfo.SetBackgroundColor(Android.Graphics.Color.Red);
                lblInfo.SetTextColor(Android.Graphics.Color.White);
            }
            else if (lvl == MessageLevel.Warning)
            {
                lblInfo.SetBackgroundColor(Android.Graphics.Color.Orange);
                lblInfo.SetTextColor(Android.Graphics.Color.White);
            }else
            {
                lblInfo.SetBackgroundColor(Android.Graphics.Color.White);
                lblInfo.SetTextColor(Android.Graphics.Color.Black);
            }

            // Index 1 places the panel between mainPanel and the keyboard.
            if (!added)
                mainWrapper.AddView(pnlInfo, 1);
        }

        /// <summary>
        /// Records the status and employee and sets the enabled state and text of Lookup, Clock and
        /// Reset. The two found statuses read employee.Title, so they need a non-null employee.
        /// </summary>
        public void SwitchStatus(PageStatus targetStatus, EmployeeClockIn employee)
        {
            pageStatus = targetStatus;
            currentEmployee = employee;

            if (targetStatus == PageStatus.Initialized)
            {
                btnLookup.Enabled = true;
                btnClockInOut.Enabled = false;
                btnClockInOut.Text = GetString(Resource.String.jp_IN_OUT);
                btnReset.Enabled = false;
            }
            else if(targetStatus == PageStatus.EmployeeFoundClockActive || targetStatus == PageStatus.EmployeeFoundClockInactive)
            {
                btnLookup.Enabled = true;
                btnClockInOut.Enabled = true;
                btnReset.Enabled = true;
                if (targetStatus == PageStatus.EmployeeFoundClockActive)
                    btnClockInOut.Text = string.Format(GetString(Resource.String.jp_CLOCK_OUT_FOR), employee.Title);
                else
                    btnClockInOut.Text = string.Format(GetString(Resource.String.jp_CLOCK_IN_FOR), employee.Title);                
            }
            else if(targetStatus == PageStatus.EmployeeNotFound)
            {
                btnLookup.Enabled = true;
                btnClockInOut.Enabled = false;
                btnReset.Enabled = true;
                btnClockInOut.Text = GetString(Resource.String.jp_IN_OUT);
            }
            else if(targetStatus == PageStatus.EmployeeClockedInOut)
            {
                btnLookup.Enabled = true;
                btnClockInOut.Enabled = false;
                btnReset.Enabled = true;
            }
            else if(targetStatus == PageStatus.Waiting)
            {
                btnLookup.Enabled = false;
                btnClockInOut.Enabled = false;
                btnReset.Enabled = true;
            }
        }

        /// <summary>
        /// Returns the form to its starting state: no employee, empty number and hidden message.
        /// </summary>
        private void ClearForm()
        {
            SwitchStatus(PageStatus.Initialized, null);
            txtEmployeeNumber.Text = "";
            DisplayMessage("", MessageLevel.Neutral);
        }

        /// <summary>
        /// Stores the configuration, creates a new ApiConnector from its server address and
        /// credentials, and shows or hides the camera toggle. When called with null it reads the
        /// file itself. It does not open the camera; that happens when the preview surface becomes
        /// available.
        /// </summary>
        private void ApplyConfiguration(Configuration cfg = null)
        {
            if (cfg == null)
                cfg = Configuration.LoadFromFile();
            theConfig = cfg;
           

            if (theConfig != null)
            {
                this.apiConnector = new ApiConnector(theConfig.ServerUrl, theConfig.Username, theConfig.Password);
                this.tbViewCameraContainer.Visibility = theConfig.EnableCamera ? ViewStates.Visible : ViewStates.Invisible;
                this.tbViewCamera.Enabled = theConfig.EnableCamera;
                // With the camera disabled, an open camera is released here so another app can use
                // it.
                if (!this.tbViewCamera.Enabled)
                {
                    this.tbViewCamera.Checked = false;
                    if (this._camera != null)
                    {
                        this._camera.Release();
                        _camera = null;
                    }
                }
                else
                    this.tbViewCamera.Checked = true;
            }
            else
            {
                // Without a configuration the camera toggle is hidden and any open camera is
                // released.
                this.tbViewCameraContainer.Visibility =  ViewStates.Invisible;
                this.tbViewCamera.Checked = false;
                if (this._camera != null)
                {
                    this._camera.Release();
                    _camera = null;
                }
            }
                // Brings the preview container's visibility in line with the toggle state set
                // above.
                TbViewCamera_Click(null, null);
            // Applying a configuration always resets the form, which happens on every resume.
            ClearForm();
        }
        /// <summary>
        /// Builds the digit keypad: keys 0 to 5 in the first row, 6 to 9 and a backspace key in the
        /// second. Sizes are in pixels. All keys share KeyboardBtn_Click, which tells them apart by
        /// their text.
        /// </summary>
        private void SetupKeyboard()
        {
            var keyboardRow1 = new LinearLayout(this.ApplicationContext);
            var keyboardRow2 = new LinearLayout(this.ApplicationContext);
            keyboard = new LinearLayout(this.ApplicationContext);
            keyboard.AddView(keyboardRow1);
            keyboard.AddView(keyboardRow2);
            keyboard.SetGravity(GravityFlags.Center);

            for (int i = 0; i <= 9; i++)
            {
                var btnKeyboard = new Button(this.ApplicationContext);
                btnKeyboard.Text = i.ToString();
                btnKeyboard.LayoutParameters = new LinearLayout.LayoutParams(70, 70);

                if (i<=5) keyboardRow1.AddView(btnKeyboard);
                else keyboardRow2.AddView(btnKeyboard);

                btnKeyboard.Click += KeyboardBtn_Click;
            }
            var backspaceButton = new Button(this.ApplicationContext);
            backspaceButton.Text = "Bck";
            backspaceButton.LayoutParameters = new LinearLayout.LayoutParams(90, 70);
            backspaceButton.Click += KeyboardBtn_Click;
            keyboardRow2.AddView(backspaceButton);
        }

        /// <summary>
        /// Edits the employee number from keypad presses. A digit key appends its text; the
        /// backspace key drops the last character and does nothing when the field is empty, so
        /// "123" becomes "12".
        /// </summary>
        private void KeyboardBtn_Click(object sender, EventArgs e)
        {
            this._autoClearPossible = false;
            var txt = this.txtEmployeeNumber.Text;
            if (sender is Button)
            {
                Button btn = sender as Button;
                if (btn.Text == "Bck")
                {
                    if (txt.Length > 0)
                    {
                        if (txt.Length > 1)
                            txt = txt.Substring(0, txt.Length - 1);
                        else
                            txt = "";
                    }                    
                }
                else
                    txt = txt + btn.Text;

                txtEmployeeNumber.Text = txt;
            }
        }

        /// <summary>
        /// Records the current UTC time in ticks before opening Administration; LoadConfiguration
        /// reads this value to avoid reopening the screen within five minutes. Commit writes the
        /// preference synchronously.
        /// </summary>
        private void ShowAdmin()
        {
            var prefs = Application.Context.GetSharedPreferences("ClockInOutPrefs", FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.PutLong("adminLastDisplayed", DateTime.UtcNow.Ticks);
            prefEditor.Commit();

            StartActivity(typeof(Administration));
            adminOpened = true;
        }

        /// <summary>
        /// Loads and applies the configuration and, when none exists, opens Administration unless
        /// it was shown less than five minutes ago. Example: shown at 10:00, a resume at 10:03
        /// gives 3 elapsed minutes and no reopen; a resume at 10:06 reopens it.
        /// </summary>
        private void LoadConfiguration()
        {
            long adminLastDisplayed = 0;
            var prefs = Application.Context.GetSharedPreferences("ClockInOutPrefs", FileCreationMode.Private);
            if (prefs.Contains("adminLastDisplayed"))
                adminLastDisplayed = prefs.GetLong("adminLastDisplayed", 0);

            theConfig = Configuration.LoadFromFile();
            ApplyConfiguration(theConfig);

            if (theConfig == null)
            {
                // Zero means Administration has never been shown, so it opens immediately.
                bool readyToDisplay = adminLastDisplayed == 0;
                if (!readyToDisplay)
                {
                    TimeSpan elapsed = new TimeSpan(DateTime.UtcNow.Ticks - adminLastDisplayed);
                    readyToDisplay = (elapsed.TotalMinutes > 5);
                }
                if (readyToDisplay)
                    this.ShowAdmin();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Runs on first start and on every return, for example from Administration, so
        /// configuration changes take effect when the user comes back.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            LoadConfiguration();
            RearrangeControlsIfNeeded();
        }



        /// <summary>
        /// Builds the whole interface in code. The children of mainWrapper are, in order, the
        /// button panel, the keypad, the camera toggle row and the preview container;
        /// DisplayMessage later inserts the info panel at index 1.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // Android only accepts window features before any content is added, so this must come
            // before SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            // Keeps the terminal screen from sleeping while this activity is shown.
            Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

            base.OnCreate(bundle);

            this.mainWrapper = new LinearLayout(this.ApplicationContext);
            this.mainWrapper.Orientation = Orientation.Vertical;
            this.mainWrapper.SetGravity(GravityFlags.Center);

            mainPanel = new LinearLayout(this.ApplicationContext);
            mainPanel1 = new LinearLayout(this.ApplicationContext);
            mainPanel2 = new LinearLayout(this.ApplicationContext);

            btnReset = new Button(this.ApplicationContext) { Text = "Reset" };
            btnReset.SetPadding(12, 1, 12, 1);
            btnReset.Click += BtnReset_Click;

            txtEmployeeNumber = new EditText(this.ApplicationContext) { Hint = "Employee Number" };
            // The field cannot take focus, so the soft keyboard never appears and input comes only
            // from the keypad.
            txtEmployeeNumber.Focusable = false;
            txtEmployeeNumber.FocusableInTouchMode = false;

            btnLookup = new Button(this.ApplicationContext) { Text = "Lookup Employee" };
            btnLookup.SetPadding(12, 1, 12, 1);
            btnLookup.Click += BtnLookup_Click;

            btnClockInOut = new Button(this.ApplicationContext) { Text = "Clock IN/OUT" };
            btnClockInOut.SetPadding(12, 1, 12, 1);
            btnClockInOut.Click += BtnClockInOut_Click;

            btnAdmin = new Button(this.ApplicationContext) { Text = "Administration" };
            btnAdmin.SetPadding(12, 1, 12, 1);
            btnAdmin.Click += BtnAdmin_Click;

            btnSupport = new Button(this.ApplicationContext) { Text = "Support" };
            btnSupport.SetPadding(12, 1, 12, 1);
            btnSupport.Click += BtnSupport_Click;

            ArrangeMainPanel(Orientation.Horizontal);

            SetupKeyboard();

            pnlInfo = new LinearLayout(this.ApplicationContext);
            pnlInfo.Id = Resource.Id.pnlInfo;
            pnlInfo.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            pnlInfo.SetGravity(GravityFlags.CenterHorizontal);
            lblInfo = new TextView(this.ApplicationContext);
            lblInfo.Text = "";
            lblInfo.TextAlignment = TextAlignment.Center;
            lblInfo.SetTextSize(Android.Util.ComplexUnitType.Sp, 22);
            lblInfo.SetPadding(8, 8, 8, 8);
            pnlInfo.AddView(lblInfo);

            this.tbViewCameraContainer = new LinearLayout(this.ApplicationContext);
            this.tbViewCameraContainer.SetGravity(GravityFlags.Center);
      
            this.tbViewCameraContainer.Orientation = Orientation.Horizontal;
            this.tbViewCamera = new ToggleButton(this.ApplicationContext);
            this.tbViewCamera.Checked = true;
            this.tbViewCamera.Click += TbViewCamera_Click;
            var tbLabel = new TextView(this.ApplicationContext);
            tbLabel.Text = "View Camera";
            this.tbViewCameraContainer.AddView(tbViewCamera);
            this.tbViewCameraContainer.AddView(tbLabel);

            this.cameraContainer = new FrameLayout(this.ApplicationContext);
            // Invisible rather than Gone, so the preview keeps its space in the layout while
            // hidden.
            this.cameraContainer.Visibility = ViewStates.Invisible;            

            // Creating the TextureView triggers OnSurfaceTextureAvailable once it is attached and
            // drawn, which is where the camera opens.
            _textureView = new TextureView(this);
            _textureView.SurfaceTextureListener = this;
            cameraContainer.AddView(_textureView);

            mainWrapper.AddView(mainPanel);
            mainWrapper.AddView(keyboard);            
            mainWrapper.AddView(tbViewCameraContainer);
            mainWrapper.AddView(cameraContainer);            

            SetContentView(mainWrapper);
            // Puts the buttons in the Initialized state before the first lookup.
            ClearForm();
        }

        /// <summary>
        /// Shows or hides only the preview; the camera stays open and can still take pictures.
        /// </summary>
        private void TbViewCamera_Click(object sender, EventArgs e)
        {
            if (this.tbViewCamera.Checked)
                cameraContainer.Visibility = ViewStates.Visible;
            else
                cameraContainer.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Starts a clock in or clock out. The submission happens in OnPictureTaken, which the
        /// camera calls with the JPEG bytes, or which is called directly with nulls when no camera
        /// is open or the capture throws.
        /// </summary>
        private void BtnClockInOut_Click(object sender, EventArgs e)
        {
            this._autoClearPossible = false;
            Plugin.SimpleLogger.CrossSimpleLogger.Current.Info("Taking snapshot...");
            // Ignored until a lookup has found an employee.
            if (currentEmployee == null) return;
            waitingForPicture = true;
            // Disables Lookup and Clock so the employee cannot change or be submitted twice while
            // the picture is pending.
            SwitchStatus(PageStatus.Waiting, this.currentEmployee);            
            try
            {
                if (this._camera != null)
                    this._camera.TakePicture(null, null, this);
                else
                {
                    this.OnPictureTaken(null, null);
                }
            }
            catch(Exception ex)
            {
                Plugin.SimpleLogger.CrossSimpleLogger.Current.Error("TakePicture", ex);
                // After the user dismisses the alert, the timesheet is still submitted, without a
                // photo.
                Dialogs.DisplayAlertOK(this.GetString(Resource.String.jp_ERROR), "Failed to get image from camera", this, (s, evt)=> {
                    this.OnPictureTaken(null, null);
                });
                
            }
        }

        private void BtnSupport_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(Support));
        }

        private void BtnAdmin_Click(object sender, EventArgs e)
        {
            this.ShowAdmin();
        }

        /// <summary>
        /// Looks up the typed employee number and shows whether their clock is running. A time
        /// sheet type is required first because a clock in later converts it to a number.
        /// </summary>
        private async void BtnLookup_Click(object sender, EventArgs e)
        {
            if (this.theConfig == null || string.IsNullOrEmpty(this.theConfig.TimeSheetTypeId) )
            {
                //If TimeSheetType is missing, notify the user and stop
                Dialogs.DisplayAlertOK(this.GetString(Resource.String.jp_ERROR), this.GetString(Resource.String.jp_missing_timesheet_type), this, null);
                return;
            }

            this._autoClearPossible = false;
            if (string.IsNullOrEmpty(txtEmployeeNumber.Text))
                return;

            try
            {
                // A null result means the server did not find the number.
                EmployeeClockIn employee = await apiConnector.SubmitEmployeeNumber(txtEmployeeNumber.Text);
                
                if (employee == null)
                {
                    Plugin.SimpleLogger.CrossSimpleLogger.Current.Info($"Employee number {txtEmployeeNumber.Text} not found.");

                    DisplayMessage(this.GetString(Resource.String.jp_notfound), MessageLevel.Error);
                    SwitchStatus(PageStatus.EmployeeNotFound, null);
                }
                else
                {
                    string txt = "";
                    if (employee.ClockIsRunning)
                    {
                        TimeSpan timeElapsed = DateTime.Now -  Utilities.ConvertIsoDateTimeToDateTime(employee.ClockInStartDateIso);
                        // Hours are not wrapped at 24. Example: started 26 h 5 min 9 s ago gives
                        // "26:05:09".
                        string timeElapsedString = $"{((int)timeElapsed.TotalHours).ToString().PadLeft(2,'0')}:{timeElapsed.Minutes.ToString().PadLeft(2, '0')}:{timeElapsed.Seconds.ToString().PadLeft(2, '0')}";
                        txt = string.Format(this.GetString(Resource.String.jp_current_clockin), employee.Title, employee.EmployeeNumber, timeElapsedString);
                        SwitchStatus(PageStatus.EmployeeFoundClockActive, employee);
                    }
                    else
                    {
                        txt = string.Format(this.GetString(Resource.String.jp_current_clockout), employee.Title, employee.EmployeeNumber);
                        SwitchStatus(PageStatus.EmployeeFoundClockInactive, employee);
                    }
                    DisplayMessage(txt, MessageLevel.Neutral);
                }
            }
            catch (Exception ex)
            {
                Plugin.SimpleLogger.CrossSimpleLogger.Current.Error("LookupEmployee exception.", ex);

                // A failed request drops any previous employee, so the Clock button is disabled
                // again.
                SwitchStatus(PageStatus.Initialized, null);
                Dialogs.DisplayAlertOK(this.GetString(Resource.String.jp_ERROR), string.Format(this.GetString(Resource.String.jp_lookup_employee_failed), ex.Message), this, null);
            }            
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            this._autoClearPossible = false;
            ClearForm();
        }

        /// <summary>
        /// Opens the first camera that reports front facing and opens without error; a camera that
        /// throws is logged and the scan moves to the next one. The loop stops as soon as a camera
        /// is open, and does not start at all if one is already open.
        /// </summary>
        private void InitiateCamera()
        {
            var ci = new Android.Hardware.Camera.CameraInfo();
            deviceDeclaresFrontCamera = false;
            int cameraCount = Android.Hardware.Camera.NumberOfCameras;
            for (int cam = 0; cam < cameraCount && _camera == null; cam++)
            {
                Android.Hardware.Camera.GetCameraInfo(cam, ci);
                if (ci.Facing == Android.Hardware.CameraFacing.Front)
                {
                    try
                    {
                        _camera = Android.Hardware.Camera.Open(cam);
                    }
                    catch (Exception ex)
                    {
                        Plugin.SimpleLogger.CrossSimpleLogger.Current.Error("Couldn't initialize camera.", ex);
                    }
                }
            }
            deviceDeclaresFrontCamera = _camera != null;
            // Fallback when no front camera opened: with ForceFrontCamera set, camera 0 is opened
            // whatever way it faces.
            if (_camera == null && theConfig != null && theConfig.ForceFrontCamera && cameraCount > 0)
            {
                try
                {
                    _camera = Android.Hardware.Camera.Open(0);
                }
                catch (Exception ex)
                {
                    Plugin.SimpleLogger.CrossSimpleLogger.Current.Error("Couldn't initialize camera.", ex);
                    _camera = null;
                }
            }
        }

        /// <summary>
        /// Opens the camera once the preview surface exists, if the configuration enables it. It
        /// sets preview rotation and width, centres the preview, and starts it.
        /// </summary>
        public void OnSurfaceTextureAvailable(Android.Graphics.SurfaceTexture surface, int w, int h)
        {            
            // Runs each time the surface is created; OnSurfaceTextureDestroyed releases the
            // camera, so it is opened again here.
            if (theConfig != null && theConfig.EnableCamera)
                this.InitiateCamera();
            if (_camera != null)
            {
                // Read before any resizing, to centre the preview inside the full wrapper width.
                int containerWidth = mainWrapper.Width;
                var rotation = this.WindowManager.DefaultDisplay.Rotation;
                int degrees = 0;
                bool portrait = false;
                // Rotation0 and Rotation180 are portrait, which selects the narrower 4:3
                // width cap below.
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        degrees = 90;
                        portrait = true;
                        break;
                    case SurfaceOrientation.Rotation180:
                        degrees = 180;
                        portrait = true;
                        break;
                    case SurfaceOrientation.Rotation270:
                        degrees = 180;
                        break;
                    case SurfaceOrientation.Rotation90:
                        degrees = 0;
                        break;
                }

                // Degrees per display rotation: 0 gives 90, 180 gives 180, 270 gives 180 and 90
                // gives 0.
                _camera.SetDisplayOrientation(degrees);

                if (portrait)
                {                    
                    // Example: a 1080 by 600 surface has a ratio of 1.8, above 1.3334, so w
                    // becomes round(600 * 1.3334) = 800.
                    double arHw = (double)w / h;
                    if(arHw > 1.3334)
                        w = Convert.ToInt32(Math.Round(h * 1.3334));
                }
                else
                {
                    // Example: a 1200 by 600 surface has a ratio of 2, above 1.6667, so w becomes
                    // round(600 * 1.6667) = 1000.
                    double arHw = (double)w / h;
                    if (arHw > 1.6667)
                        w = Convert.ToInt32(Math.Round(h * 1.6667));
                }

                // Example: a 1280 px wrapper and a 1000 px preview give (1280 - 1000) / 2 = 140 px
                // of left padding.
                int containerPaddingLeftRight = Convert.ToInt32(Math.Round((double)(containerWidth - w) / 2));
                cameraContainer.SetPadding(containerPaddingLeftRight, 0, 0, 0);

                _textureView.LayoutParameters = new FrameLayout.LayoutParams(w, h);

                // Only an IOException from attaching the texture is caught here; the user sees its
                // message in an alert.
                try
                {                    
                    _camera.SetPreviewTexture(surface);
                    _camera.StartPreview();
                }
                catch (Java.IO.IOException ex)
                {
                    System.Console.WriteLine(ex.Message);
                    Dialogs.DisplayAlertOK("Exception", ex.Message, this, null);
                }
            }
            else
            {
                // No camera is open, either because the camera is disabled or because none could
                // be opened, so the preview cannot be switched on.
                this.tbViewCamera.Checked = false;
                this.tbViewCamera.Enabled = false;
            }
        }

        /// <summary>
        /// Stops and releases the camera together with its surface. Returning true tells the
        /// TextureView it may release the surface texture itself.
        /// </summary>
        public bool OnSurfaceTextureDestroyed(Android.Graphics.SurfaceTexture surface)
        {
            if (_camera != null)
            {
                _camera.StopPreview();
                _camera.Release();
                _camera = null;
            }
            
            return true;
        }

        public void OnSurfaceTextureSizeChanged(Android.Graphics.SurfaceTexture surface, int width, int height)
        {
        }

        public void OnSurfaceTextureUpdated(Android.Graphics.SurfaceTexture surface)
        {
        }

        /// <summary>
        /// Camera callback, also called directly with nulls when there is no picture. It shrinks
        /// and rotates the picture, submits the timesheet, submits the photo only if the timesheet
        /// was saved, and shows the outcome. Because it is async void, exceptions outside the try
        /// blocks are not caught by any caller.
        /// </summary>
        public async void OnPictureTaken(byte[] image, Android.Hardware.Camera camera)
        {
            if (waitingForPicture)
            {
                Plugin.SimpleLogger.CrossSimpleLogger.Current.Info("Picture taken, going to submit timesheet and photo...");
                if (image != null && image.Length > 0)
                {
                    using (var bitmap = BitmapFactory.DecodeByteArray(image, 0, image.Length))
                    {
                        int requiredWidth;
                        int requiredHeight;
                        // The longer side is scaled to 200 px and the shorter keeps the ratio.
                        // Example: 1600 by 1200 becomes 200 by 150; 1200 by 1600 becomes 150 by
                        // 200.
                        if (bitmap.Width > bitmap.Height)
                        {
                            requiredWidth = 200;
                            requiredHeight = Convert.ToInt32(Math.Round(200.0 * bitmap.Height / bitmap.Width));
                        }
                        else
                        { 
                            requiredHeight = 200;
                            requiredWidth = Convert.ToInt32(Math.Round(200.0 * bitmap.Width / bitmap.Height));
                        }

                        using (Bitmap bitmapScaled = Bitmap.CreateScaledBitmap(bitmap, requiredWidth, requiredHeight, true))
                        using (var ms = new System.IO.MemoryStream())
                        {
                            var rotation = this.WindowManager.DefaultDisplay.Rotation;
                            int degrees = 0;
                            // Rotation0 turns the image by -90 degrees and Rotation270 by 180;
                            // other rotations leave it as is. Both paths write JPEG at quality 90.
                            if (rotation == SurfaceOrientation.Rotation0) degrees = -90;
                            else if (rotation == SurfaceOrientation.Rotation270) degrees = 180;

                            if (degrees != 0)
                            {
                                Matrix matrix = new Matrix();
                                matrix.PostRotate(degrees);
                                Bitmap rotatedBitmap = Bitmap.CreateBitmap(bitmapScaled, 0, 0, bitmapScaled.Width, bitmapScaled.Height, matrix, true);
                                rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, ms);
                            }
                            else
                            {                            
                                bitmapScaled.Compress(Bitmap.CompressFormat.Jpeg, 90, ms);
                            }
                            // The raw camera bytes are replaced by the compressed JPEG, which is
                            // what gets uploaded.
                            image = ms.ToArray();
                        }
                    }
                }                        
                Plugin.SimpleLogger.CrossSimpleLogger.Current.Info("Image has been successfully compressed to 200x200 px.");

                TimeSheet ts;
                // A running clock is closed by updating the existing entry through its ClockInId
                // with an end time. Otherwise a new entry is created with a start time, and the
                // configured time sheet type must convert to a long.
                if (this.currentEmployee.ClockIsRunning)
                    ts = new TimeSheet()
                    {
                        Id = this.currentEmployee.ClockInId,
                        EmployeeId = this.currentEmployee.LoginUserID,                        
                        OrganizationId = this.currentEmployee.DefaultOrganizationID,
                        IsClockOut = true,
                        EndDateTimeIso = Utilities.ConvertDateTimeToIsoDateTime(DateTime.Now),
                    };
                else
                    ts = new TimeSheet()
                    {
                        Id = null,
                        EmployeeId = this.currentEmployee.LoginUserID,
                        StartDateTimeIso = Utilities.ConvertDateTimeToIsoDateTime(DateTime.Now),
                        EndDateTimeIso = null,
                        TimeHours = 0,
                        TimeTypeId = Convert.ToInt64(this.theConfig.TimeSheetTypeId),
                        OrganizationId = this.currentEmployee.DefaultOrganizationID,
                        SearchTerms = null, 
                        TimeReportHeaderId = null,
                        IsActive = true,
                        IsClockOut = false
                    };

                Plugin.SimpleLogger.CrossSimpleLogger.Current.Info($"Submitting SetTimeSheet request for employee {this.currentEmployee}.");
                
                bool tsSaved = false;
                bool tsPhotoSaved = false;

                TimeSheet savedTimeSheet = null;
                try
                {
                    savedTimeSheet = await this.apiConnector.SubmitTimeSheet(ts);
                    tsSaved = true;
                    Plugin.SimpleLogger.CrossSimpleLogger.Current.Info("TimeSheet submitted.");
                }
                catch (Exception ex)
                {
                    Plugin.SimpleLogger.CrossSimpleLogger.Current.Error("Exception in SubmitTimesheet", ex);
                }

                // The photo needs the id of the saved timesheet, so it is sent only after a
                // successful timesheet submission.
                if (tsSaved && image != null && image.Length > 0)
                {
                    try
                    {
                        TimeSheetPhoto setPhoto = new DTO.TimeSheetPhoto
                        {
                            Id = null,
                            EmployeeUserId = Convert.ToInt64(this.currentEmployee.LoginUserID),
                            IsActive = true,
                            Photo = image,
                            PhotoExtension = "jpg",
                            PhotoName = "",
                            TimeSheetId = Convert.ToInt64(savedTimeSheet.Id),
                            UpdatedDateIso = Utilities.ConvertDateTimeToIsoDateTime(DateTime.Now)
                        };
                        Plugin.SimpleLogger.CrossSimpleLogger.Current.Info($"Submitting SetTimeSheetPhoto for employee {this.currentEmployee}");
                        await this.apiConnector.SubmitTimeSheetPhoto(setPhoto);
                        tsPhotoSaved = true;
                        Plugin.SimpleLogger.CrossSimpleLogger.Current.Info("TimeSheetPhoto submitted.");
                    }
                    catch (Exception ex)
                    {
                        Plugin.SimpleLogger.CrossSimpleLogger.Current.Error("Exception in SubmitTimesheetPhoto", ex);
                    }
                }

                string txt = "";
                MessageLevel msgLevel = MessageLevel.Success;
                if (tsSaved)
                {
                    if (this.currentEmployee.ClockIsRunning)
                    {
                        // Example: TimeHours 7.75 gives 7 hours and round(0.75 * 60) = 45 minutes.
                        string totalTimeStr = string.Format(this.GetString(Resource.String.jp_worked_time), Math.Truncate(savedTimeSheet.TimeHours), Math.Round((savedTimeSheet.TimeHours - Math.Truncate(savedTimeSheet.TimeHours)) * 60));
                        string clockStartStr = Utilities.ConvertDateTimeToString_YYYYMMDDHHMM(Utilities.ConvertIsoDateTimeToDateTime(savedTimeSheet.StartDateTimeIso));
                        string clockEndStr = Utilities.ConvertDateTimeToString_YYYYMMDDHHMM(Utilities.ConvertIsoDateTimeToDateTime(savedTimeSheet.EndDateTimeIso));
                        txt = string.Format(this.GetString(Resource.String.jp_clockout_details), currentEmployee.Title, currentEmployee.EmployeeNumber, totalTimeStr, clockStartStr, clockEndStr);
                    }
                    else
                        txt = string.Format(this.GetString(Resource.String.jp_clockin_details), currentEmployee.Title, currentEmployee.EmployeeNumber);
                    // With the camera enabled, a missing photo, whether the upload failed or no
                    // picture was taken, turns the success into a warning.
                    if (!tsPhotoSaved && theConfig.EnableCamera)
                    {
                        txt += " " + this.GetString(Resource.String.jp_but_photo_failed);
                        msgLevel = MessageLevel.Warning;
                    }
                    SwitchStatus(PageStatus.EmployeeClockedInOut, null);

                    // ClearForm resets the status to Initialized and empties the number; the
                    // result message is shown after this, at the end of the method, so it stays
                    // visible.
                    this.ClearForm();
                    this._autoClearPossible = true;
                    // One-shot timer: due after 10000 ms, with period 0 so it does not repeat. It
                    // fires on a thread pool thread, so the form is cleared through RunOnUiThread,
                    // and only if no key or button was pressed in the meantime.
                    new System.Threading.Timer((o) => {
                        RunOnUiThread(
                            () =>
                            {
                                if (this._autoClearPossible)
                                    ClearForm();
                            }
                        );
                    }, null, 10000, 0);
                }
                else
                {                    
                    txt = this.GetString(Resource.String.jp_failed_to_clock);
                    msgLevel = MessageLevel.Error;
                    // The employee is kept, but the Clock and Lookup buttons stay disabled from
                    // Waiting, so only Reset can be used to start again.
                    SwitchStatus(PageStatus.FailedToClockInOut, this.currentEmployee);
                }
                DisplayMessage(txt, msgLevel);
                // Android stops the preview after a picture is taken, so it is restarted here;
                // camera is null when no picture was taken.
                if (camera != null)
                    camera.StartPreview();
            }            
        }
    }
}
