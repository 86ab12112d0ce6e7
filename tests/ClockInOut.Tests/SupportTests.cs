/*
 * From an unconfigured kiosk without a server, leaves Administration with back and opens Support.
 * It checks the app and Android version texts, that the site link opens the browser and that the
 * mail link reports that no mail app is installed. Close then returns to the main screen.
 */
using Android;
using Xunit;

namespace ClockInOut.Tests
{
    public class SupportTests
    {
        [Fact]
        public void SupportShowsVersionsOpensTheSiteAndReportsNoMailApp()
        {
            using (var kiosk = new Kiosk(server: false).Launch())
            {
                string screen = kiosk.Do("back", "tap Support");
                Assert.Contains("#txtAppInfo \"Clock-In/Out 1.0\"", screen);
                Assert.Contains("#txtAndroidVersion \"Android 10\"", screen);

                screen = kiosk.Do("tap www.example.com/support");
                Assert.Contains("[browser] opened http://www.example.com/support", screen);

                screen = kiosk.Do("tap support@example.com");
                Assert.Contains("[dialog] Error: Couldn't send the e-mail: no e-mail app is installed. [OK]", screen);

                screen = kiosk.Do("ok", "tap Close");
                Assert.Contains("== Clock-In/Out ==", screen);
            }
        }
    }
}
