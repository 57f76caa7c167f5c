/*
 * Starts the plug-in through BeginUserAnalysis in both modes and expects an exception whose
 * message carries the licence status, with no window text, no title and no open form left behind.
 */
using System;
using System.Windows.Forms;
using Xunit;
using ZOSAPI;
using ZOSAPI.Analysis;

namespace zmx_LswmJsonExport.Tests
{
    public class StartTests
    {
        [Theory]
        [InlineData(ZOSAPI_Mode.UserAnalysis)]
        [InlineData(ZOSAPI_Mode.UserAnalysisSettings)]
        public void StartStopsAtTheApiLicenceInEitherMode(ZOSAPI_Mode mode)
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            app.Mode = mode;

            Exception error = Assert.ThrowsAny<Exception>(() => Plugin.Call("BeginUserAnalysis"));

            Assert.Equal("Failed to connect to OpticStudio: " + app.LicenseStatus, error.Message);
            UserAnalysisData data = (UserAnalysisData)app.UserAnalysisData;
            Assert.Null(data.Text);
            Assert.Null(data.WindowTitle);
            Assert.Empty(Application.OpenForms);
        }
    }
}
