using System;

using Android.App;
using Android.Content;

namespace ClockInOut.Classes
{
    public static class Dialogs
    {
        /// <summary>
        /// Shows an alert with a single OK button, which runs okHandler when pressed.
        /// </summary>
        public static void DisplayAlertOK(string title, string message, Context context, EventHandler<DialogClickEventArgs> okHandler = null)
        {
            new AlertDialog.Builder(context)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(context.GetString(Resource.String.OK), okHandler)
                .Show();
        }
    }
}
