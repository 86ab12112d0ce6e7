/*
 * Activity showing the app name with the version from FileSystem.GetVersionInfo, the Android
 * version, and contact links. Tapping the URL text opens it in a viewer after a scheme is
 * prefixed. Tapping the mail text starts a send intent addressed to that text, and the close
 * button finishes the activity. The contact targets are read from the layout's text views at tap
 * time.
 */
using System;

using Android.App;
using Android.OS;
using Plugin.SimpleLogger;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using ClockInOut.Classes;

namespace ClockInOut
{
    [Activity(Label = "Support")]
    public class Support : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Window features must be requested before SetContentView.
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Support);

            FileSystem fs = new FileSystem();
            // Argument 1 comes first in the format, giving the app name followed by the version.
            string titleVersion = string.Format("{1} {0}", fs.GetVersionInfo(), GetString(Resource.String.app_name));

            FindViewById<TextView>(Resource.Id.txtAppInfo).Text = titleVersion;
            FindViewById<TextView>(Resource.Id.txtAndroidVersion).Text = $"Android {Utilities.GetAndroidVersion()}";

            FindViewById<TextView>(Resource.Id.txtUrl).Click += WebApp_Click;
            FindViewById<TextView>(Resource.Id.txtMail).Click += Mail_Click;
            FindViewById<Button>(Resource.Id.btnClose).Click += Close_Click;
        }

        private void Close_Click(object sender, EventArgs e)
        {
            Finish();
        }

        private void Mail_Click(object sender, EventArgs e)
        {
            Intent mail = new Intent(Intent.ActionSend);
            // This MIME type asks for apps that handle RFC 822 messages, typically e-mail clients.
            mail.SetType("message/rfc822");
            mail.PutExtra(Intent.ExtraEmail, new string[] { FindViewById<TextView>(Resource.Id.txtMail).Text });
            try
            {
                // StartActivity throws when no app handles the intent; the error is logged and an
                // alert shown instead.
                StartActivity(mail);
            }
            catch(Exception ex)
            {
                CrossSimpleLogger.Current.Error("Coudn't send email.", ex);
                Dialogs.DisplayAlertOK(GetString(Resource.String.Error), GetString(Resource.String.CouldntSendEmail), this);
            }
        }

        private void WebApp_Click(object sender, EventArgs e)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("http://" + FindViewById<TextView>(Resource.Id.txtUrl).Text);
            Intent start = new Intent(Intent.ActionView, uri);
            StartActivity(start);
        }
    }
}
