/*
 * One first start from an unaccepted agreement through to the app ending, then a second start in
 * the same session.
 */
using Xunit;

namespace App.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksForTheAgreementThenShowsTheMainGridInTrialAndTheDriverLicenceCheckEndsTheApp()
        {
            using (AppSession app = new AppSession(acceptAgreement: false))
            {
                app.Run("tap agreementCheckLayout", "tap agreementContinue", "wait 3000", "dialog positive");
                Assert.Contains("== AgreementActivity", app.Screens[0]);
                // The continue control appears only once the agreement box is ticked.
                Assert.DoesNotContain("agreementContinue", app.Screens[0]);
                Assert.Contains("agreementContinue", app.Screens[1]);
                Assert.Contains("== MainActivity", app.Screens[3]);
                Assert.Contains("trial", app.Screens[3]);
                Assert.Contains("[0] Job", app.Screens[3]);
                Assert.Contains("[5] About", app.Screens[3]);
                Assert.Contains("-- dialog --", app.Screens[3]);
                // Confirming the dialog over the trial main grid ends the app.
                Assert.Contains("the app has ended", app.Screen);

                // A second start skips the agreement and goes straight to the main screen.
                app.Run();
                Assert.Contains("== MainActivity", app.Screen);
            }
        }
    }
}
