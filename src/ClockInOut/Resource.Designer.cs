#pragma warning disable 1591

namespace ClockInOut
{
	// Aapt will generate this file based on your resource file

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource ()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
		}

		public class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}

		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int Icon = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int iconsmall = 2130837505;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}

		public class Id
		{
			
			// aapt resource value: 0x7f04000f
			public const int btnCheckConnection = 2130968591;
			
			// aapt resource value: 0x7f040021
			public const int btnClose = 2130968609;
			
			// aapt resource value: 0x7f040015
			public const int btnCloseAdministration = 2130968597;
			
			// aapt resource value: 0x7f040018
			public const int btnCloseLogs = 2130968600;
			
			// aapt resource value: 0x7f040010
			public const int btnSaveConfiguration = 2130968592;
			
			// aapt resource value: 0x7f040013
			public const int btnSaveLogs = 2130968595;
			
			// aapt resource value: 0x7f040012
			public const int btnViewLogs = 2130968594;
			
			// aapt resource value: 0x7f04001a
			public const int button1 = 2130968602;
			
			// aapt resource value: 0x7f04001c
			public const int imageView1 = 2130968604;
			
			// aapt resource value: 0x7f040007
			public const int lblTimeSheetTypeId = 2130968583;
			
			// aapt resource value: 0x7f04000e
			public const int linearLayout1 = 2130968590;
			
			// aapt resource value: 0x7f040011
			public const int linearLayout2 = 2130968593;
			
			// aapt resource value: 0x7f040014
			public const int linearLayout3 = 2130968596;
			
			// aapt resource value: 0x7f040005
			public const int linearLayout4 = 2130968581;
			
			// aapt resource value: 0x7f040017
			public const int linearLayout5 = 2130968599;
			
			// aapt resource value: 0x7f04000b
			public const int linearLayout6 = 2130968587;
			
			// aapt resource value: 0x7f040008
			public const int linearLayout7 = 2130968584;
			
			// aapt resource value: 0x7f040000
			public const int pnlInfo = 2130968576;
			
			// aapt resource value: 0x7f040016
			public const int pnlLogs = 2130968598;
			
			// aapt resource value: 0x7f04001b
			public const int spinner1 = 2130968603;
			
			// aapt resource value: 0x7f040009
			public const int tbEnableCamera = 2130968585;
			
			// aapt resource value: 0x7f04000c
			public const int tbForceFrontCamera = 2130968588;
			
			// aapt resource value: 0x7f040001
			public const int textView1 = 2130968577;
			
			// aapt resource value: 0x7f040006
			public const int textView2 = 2130968582;
			
			// aapt resource value: 0x7f04000d
			public const int textView3 = 2130968589;
			
			// aapt resource value: 0x7f040020
			public const int txtAndroidVersion = 2130968608;
			
			// aapt resource value: 0x7f04001d
			public const int txtAppInfo = 2130968605;
			
			// aapt resource value: 0x7f04000a
			public const int txtEnableCamera = 2130968586;
			
			// aapt resource value: 0x7f040019
			public const int txtLogs = 2130968601;
			
			// aapt resource value: 0x7f04001f
			public const int txtMail = 2130968607;
			
			// aapt resource value: 0x7f040004
			public const int txtPassword = 2130968580;
			
			// aapt resource value: 0x7f04001e
			public const int txtUrl = 2130968606;
			
			// aapt resource value: 0x7f040003
			public const int txtUsername = 2130968579;
			
			// aapt resource value: 0x7f040002
			public const int txtWebAppUrl = 2130968578;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}

		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int Administration = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int layout1 = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int Support = 2130903042;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}

		public class String
		{
			
			// aapt resource value: 0x7f050018
			public const int ActionOtherError = 2131034136;
			
			// aapt resource value: 0x7f050016
			public const int ClockActiveInfo = 2131034134;
			
			// aapt resource value: 0x7f050017
			public const int ClockInactiveInfo = 2131034135;
			
			// aapt resource value: 0x7f050008
			public const int ConnectionFailed = 2131034120;
			
			// aapt resource value: 0x7f05000b
			public const int ConnectionSucceeded = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public const int CouldNotGetRegularTimeId = 2131034124;
			
			// aapt resource value: 0x7f05001e
			public const int CouldntSendEmail = 2131034142;
			
			// aapt resource value: 0x7f050015
			public const int EmployeeNotFound = 2131034133;
			
			// aapt resource value: 0x7f05000a
			public const int Error = 2131034122;
			
			// aapt resource value: 0x7f05000e
			public const int ErrorSubmittingLog = 2131034126;
			
			// aapt resource value: 0x7f05000f
			public const int ErrorSubmittingLog2 = 2131034127;
			
			// aapt resource value: 0x7f05001c
			public const int FailedToSubmitTimeSheet = 2131034140;
			
			// aapt resource value: 0x7f05001d
			public const int FailedToSubmitTimeSheetPhoto = 2131034141;
			
			// aapt resource value: 0x7f05000d
			public const int FatalError = 2131034125;
			
			// aapt resource value: 0x7f05001f
			public const int Info = 2131034143;
			
			// aapt resource value: 0x7f050010
			public const int LogSubmitted = 2131034128;
			
			// aapt resource value: 0x7f050014
			public const int NotConfigured = 2131034132;
			
			// aapt resource value: 0x7f050006
			public const int OK = 2131034118;
			
			// aapt resource value: 0x7f050004
			public const int PasswordMissing = 2131034116;
			
			// aapt resource value: 0x7f050020
			public const int RearCameraOnly = 2131034144;
			
			// aapt resource value: 0x7f050005
			public const int ServerUrlInvalid = 2131034117;
			
			// aapt resource value: 0x7f050002
			public const int ServerUrlMissing = 2131034114;
			
			// aapt resource value: 0x7f050011
			public const int SnapshotAndClockDefault = 2131034129;
			
			// aapt resource value: 0x7f050012
			public const int SnapshotAndClockIn = 2131034130;
			
			// aapt resource value: 0x7f050013
			public const int SnapshotAndClockOut = 2131034131;
			
			// aapt resource value: 0x7f050009
			public const int Success = 2131034121;
			
			// aapt resource value: 0x7f050019
			public const int TimeSheetAndPhotoSavedIn = 2131034137;
			
			// aapt resource value: 0x7f05001a
			public const int TimeSheetAndPhotoSavedOut = 2131034138;
			
			// aapt resource value: 0x7f05001b
			public const int TotalClockStr = 2131034139;
			
			// aapt resource value: 0x7f050003
			public const int UsernameMissing = 2131034115;
			
			// aapt resource value: 0x7f050007
			public const int ValidationFailure = 2131034119;
			
			// aapt resource value: 0x7f050000
			public const int app_name = 2131034112;
			
			// aapt resource value: 0x7f050021
			public const int jp_CLOCK_IN_FOR = 2131034145;
			
			// aapt resource value: 0x7f050022
			public const int jp_CLOCK_OUT_FOR = 2131034146;
			
			// aapt resource value: 0x7f050023
			public const int jp_ERROR = 2131034147;
			
			// aapt resource value: 0x7f050024
			public const int jp_IN_OUT = 2131034148;
			
			// aapt resource value: 0x7f050025
			public const int jp_but_photo_failed = 2131034149;
			
			// aapt resource value: 0x7f050026
			public const int jp_clockin_details = 2131034150;
			
			// aapt resource value: 0x7f050027
			public const int jp_clockout_details = 2131034151;
			
			// aapt resource value: 0x7f050028
			public const int jp_current_clockin = 2131034152;
			
			// aapt resource value: 0x7f050029
			public const int jp_current_clockout = 2131034153;
			
			// aapt resource value: 0x7f05002a
			public const int jp_failed_to_clock = 2131034154;
			
			// aapt resource value: 0x7f05002b
			public const int jp_lookup_employee_failed = 2131034155;
			
			// aapt resource value: 0x7f05002c
			public const int jp_missing_timesheet_type = 2131034156;
			
			// aapt resource value: 0x7f05002d
			public const int jp_notfound = 2131034157;
			
			// aapt resource value: 0x7f05002e
			public const int jp_worked_time = 2131034158;
			
			// aapt resource value: 0x7f050001
			public const int something = 2131034113;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
