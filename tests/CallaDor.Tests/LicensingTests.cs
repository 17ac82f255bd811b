using System;
using com.softwarekey.Client.Gui;
using Renledex.Core;
using Renledex.Interface;
using Xunit;

namespace CallaDor.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void RunDrmAgainstTheRefusingLibraryGivesThePresetDemoOutputs()
        {
            // winLicensing's key, XML file and return key.
            var drm = new SoftwareKeyDRM("YOUR_RSA_PRIVATE_KEY", "CallaDor.xml", 44630);

            // The test only holds while the library refuses to open.
            Assert.False(drm.OpenSoftwareKeyAPI());

            bool opened = drm.RunDRM(out bool justActivated, out int licenseID, out string companyName, out bool demoMode, out int upgradeOption, out string errorMessages);

            // The API does not open, so RunDRM returns false with the outputs it presets.
            Assert.False(opened);
            Assert.False(justActivated);
            Assert.Equal(0, licenseID);
            Assert.Equal("not found", companyName);
            Assert.True(demoMode);
            Assert.Equal(0, upgradeOption);
            Assert.Equal("Could not open DRM license.", errorMessages);
        }

        [Fact]
        public void SelfSignedLicenseReportsInvalid()
        {
            var gui = new LicensingGui();
            var license = new SelfSignedLicense(gui);

            Assert.False(license.InitializeLicense());
            Assert.NotEqual(0, license.LastError.ErrorNumber);
            Assert.False(license.Validate());
            Assert.False(license.IsWritable);
            Assert.NotEqual(com.softwarekey.Client.Licensing.LicenseProductOption.ProductOptionType.Demo, license.ProductOption.OptionType);
            Assert.Equal(0, license.LicenseID);

            license.InitializeLicenseStatusEntries(false, gui);
            Assert.Equal(new[] { "License ID: 0", "Status: not valid (error 1)" }, gui.StatusEntries);

            // The dialog's action is refused; the post-processing reloads the licence, points the
            // dialog at it, and it is still invalid.
            bool? valid = null;
            gui.LicenseManagementActionComplete += (s, e) =>
            {
                Assert.NotEqual(0, e.LastError.ErrorNumber);
                // PostProcessingUpdates may replace license and gui through ref. The later
                // Assert.Same checks that the dialog ends up pointing at the current license.
                SelfSignedLicense.PostProcessingUpdates(ref license, ref gui, ref e, out bool isValid);
                valid = isValid;
            };
            // The handler must run before ShowDialog returns. If it never runs, valid stays null
            // and Assert.False fails.
            gui.ShowDialog(LicensingGuiDialog.WebLicenseManagement);
            Assert.False(valid);
            Assert.Same(license, gui.ApplicationLicense);
        }

        [Fact]
        public void NetworkFloatingLicenseReportsInvalid()
        {
            var gui = new LicensingGui();
            var license = new NetworkFloatingLicense(gui);

            Assert.False(license.InitializeLicense());
            Assert.NotEqual(0, license.LastError.ErrorNumber);
            Assert.False(license.Validate());

            // An error number of 0 means post-processing starts from no error, yet the licence
            // still reports invalid.
            var e = new LicenseManagementActionCompleteEventArgs(new com.softwarekey.Client.Licensing.LicenseError(0));
            NetworkFloatingLicense.PostProcessingUpdates(ref license, ref gui, ref e, out bool isValid);
            Assert.False(isValid);
            Assert.Same(license, gui.ApplicationLicense);
        }

        [Fact]
        public void ClockIsBackdatedOnlyWhenItReadsEarlierThanTheLastValidation()
        {
            // The argument is the last validation time. One hour ahead of now counts as backdated,
            // and one hour before does not.
            Assert.True(SelfSignedLicense.IsClockBackdatedAtRuntime(DateTime.UtcNow.AddHours(1)));
            Assert.False(SelfSignedLicense.IsClockBackdatedAtRuntime(DateTime.UtcNow.AddHours(-1)));
            Assert.True(NetworkFloatingLicense.IsClockBackdatedAtRuntime(DateTime.UtcNow.AddHours(1)));
            Assert.False(NetworkFloatingLicense.IsClockBackdatedAtRuntime(DateTime.UtcNow.AddHours(-1)));
        }

        [Fact]
        public void EmptyEmailIsRefusedWhenAReplyIsWanted()
        {
            var vm = new ErrorReportViewModel();

            // No reply wanted: the address is not checked.
            vm.EmailCustomer = false;
            vm.Email = "";
            // CanExecute is queried directly, so the test does not depend on CanExecuteChanged
            // being raised.
            Assert.True(vm.TransmitReport.CanExecute(null));

            // A reply wanted: an empty address is refused, a well-formed one accepted.
            vm.EmailCustomer = true;
            Assert.False(vm.TransmitReport.CanExecute(null));
            vm.Email = "jane.doe@example.com";
            Assert.True(vm.TransmitReport.CanExecute(null));
        }

        /// <summary>
        /// The help window is opened on the manual the program ships in its resources.
        /// </summary>
        [Fact]
        public void TheShippedManualIsAPdf()
        {
            // The assembly is located through a type it contains.
            var resources = new System.Resources.ResourceManager("CallaDor.Properties.Resources", typeof(CallaDor.MRUList).Assembly);
            var manual = (byte[])resources.GetObject("CallaDor_User_Manual");
            // A PDF file begins with the bytes "%PDF".
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(manual, 0, 4));
        }
    }
}
