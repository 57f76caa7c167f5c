using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZOSAPI;
using ZOSAPI.Analysis;
using ZOSAPI.Common;
using ZOSAPI.Editors.NCE;
using ZOSAPI.SystemData;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zmx_LswmJsonExport.Tests
{
    /// <summary>Calls the plug-in's Program the way its Main does, against a stand-in OpticStudio.</summary>
    static class Plugin
    {
        static readonly Type Program = typeof(CSharpUserAnalysisApplication.AnalysisSettingsForm).Assembly.GetType("CSharpUserAnalysisApplication.Program");

        // N-BK7 with Schott's range and Sellmeier coefficients (um), and a glass of a catalog that the system does not use
        public static readonly CatalogMaterial Bk7 = new CatalogMaterial { Name = "N-BK7", MinimumWavelength = 0.3, MaximumWavelength = 2.5, K = new[] { 1.03961212, 0.231792344, 1.01046945 }, L = new[] { 0.00600069867, 0.0200179144, 103.560653 } };
        public static readonly CatalogMaterial Bsl7 = new CatalogMaterial { Name = "S-BSL7", MinimumWavelength = 0.36, MaximumWavelength = 1.55, K = new[] { 1.1596, 0.0764, 1.0723 }, L = new[] { 0.00719, 0.0271, 102.0 } };

        public static object Call(string method, params object[] args)
        {
            try
            {
                return Program.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A running OpticStudio: a non-sequential system whose objects 1 and 2 are diffractive, of N-BK7.</summary>
        public static ZOSAPI_Application NewApplication()
        {
            ZOSAPI_Application app = new ZOSAPI_Application { ZemaxDataDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Zemax") };
            app.Catalogs["SCHOTT"] = new List<CatalogMaterial> { Bk7 };
            app.Catalogs["OHARA"] = new List<CatalogMaterial> { Bsl7 };
            OpticalSystem system = new OpticalSystem(app, SystemType.NonSequential);
            system.SystemData.MaterialCatalogs.AddCatalog("SCHOTT");
            for (int n = 1; n <= 2; n++)
            {
                NCERow grating = system.NCE.AddObject();
                grating.Material = "N-BK7";
                grating.DiffractionData.IsDiffractionAvailable = true;
                grating.DiffractionData.ReflectParameters = Enumerable.Range(0, 35).Select(i => 100.0 * n + i).ToArray();
            }
            app.PrimarySystem = system;
            ZOSAPI_Connection.Running = app;
            return app;
        }

        /// <summary>Saves settings the way ShowUserAnalysisSettings does: objects 1-2, 0.5 to 0.6 um in three steps.</summary>
        public static ISettingsData SaveSettings(ZOSAPI_Application app)
        {
            ISettingsData settings = app.UserAnalysisData.UserSettings;
            settings.SetBooleanValue("HaveSettingsBeenChosen", true);
            settings.SetStringValue("ObjectNumbers", "1-2");
            settings.SetIntegerValue("FspFileIndex", 1);
            settings.SetStringValue("FspFile", "grating.fsp");
            settings.SetStringValue("OutputJson", "LswmExport_test.json");
            settings.SetStringValue("matPos", "N-BK7");
            settings.SetStringValue("matNeg", "-");
            settings.SetBooleanValue("matUpperAir", false);
            settings.SetDoubleValue("minTheta", -10);
            settings.SetDoubleValue("maxTheta", 10);
            settings.SetIntegerValue("numTheta", 5);
            settings.SetDoubleValue("minPhi", 0);
            settings.SetDoubleValue("maxPhi", 90);
            settings.SetIntegerValue("numPhi", 2);
            settings.SetIntegerValue("waveModeIndex", 0);
            settings.SetStringValue("waveList", "");
            settings.SetDoubleValue("minWave", 0.5);
            settings.SetDoubleValue("maxWave", 0.6);
            settings.SetIntegerValue("numWave", 3);
            settings.SetBooleanValue("fdtdDebug", false);
            settings.SetBooleanValue("ExportToJson", false);
            return settings;
        }

        /// <summary>Runs the analysis as BeginUserAnalysis does; gives the text of the analysis window.</summary>
        public static string Run(ZOSAPI_Application app)
        {
            Call("RunUserAnalysis", app);
            return ((UserAnalysisData)app.UserAnalysisData).Text.Data;
        }

        /// <summary>Does what shows a message box, closes the box, and gives its message.</summary>
        public static string CloseMessageBox(Action action)
        {
            string message = null;
            Task closer = Task.Run(() =>
            {
                while (message == null)
                {
                    Thread.Sleep(100);
                    Form box = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box == null)
                        continue;
                    message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                    box.BeginInvoke(new Action(box.Close));
                }
            });
            action();
            closer.Wait();
            return message;
        }
    }
}
