/*
 * Reaches the plug-in's Program class by reflection and builds what it runs against: an
 * application with two diffractive N-BK7 objects, a baseline of saved settings, and, for export, a
 * folder laid out under Windows-style names. Run and Call invoke Program's static methods
 * directly. Dialog and CloseMessageBox hook Application.Idle so they act only once a form or box
 * waits on its message loop. NewApplication sets the static ZOSAPI_Connection.Running, which all
 * tests share, and the assembly attribute keeps tests from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using CSharpUserAnalysisApplication;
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
        static readonly Type Program = typeof(AnalysisSettingsForm).Assembly.GetType("CSharpUserAnalysisApplication.Program");

        // N-BK7 with Schott's range and Sellmeier coefficients (um), and a glass of a catalog that the system does not use
        public static readonly CatalogMaterial Bk7 = new CatalogMaterial { Name = "N-BK7", MinimumWavelength = 0.3, MaximumWavelength = 2.5, K = new[] { 1.03961212, 0.231792344, 1.01046945 }, L = new[] { 0.00600069867, 0.0200179144, 103.560653 } };
        public static readonly CatalogMaterial Bsl7 = new CatalogMaterial { Name = "S-BSL7", MinimumWavelength = 0.36, MaximumWavelength = 1.55, K = new[] { 1.1596, 0.0764, 1.0723 }, L = new[] { 0.00719, 0.0271, 102.0 } };

        public static object Call(string method, params object[] args)
        {
            try
            {
                // Public and NonPublic together let private static methods of Program be invoked.
                return Program.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps a thrown exception in TargetInvocationException. Rethrowing the
                // inner one keeps its type, message and stack trace, which StartTests compares.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                // The compiler does not treat Throw as ending the method, so this throw keeps
                // every path terminated.
                throw;
            }
        }

        /// <summary>A running OpticStudio: a non-sequential system whose objects 1 and 2 are diffractive, of N-BK7.</summary>
        public static ZOSAPI_Application NewApplication()
        {
            // A GUID-named temp folder per application keeps the system files and exports of
            // different tests apart.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            ZOSAPI_Application app = new ZOSAPI_Application { ZemaxDataDir = Path.Combine(folder, "Zemax") };
            app.Catalogs["SCHOTT"] = new List<CatalogMaterial> { Bk7 };
            // SCHOTT is added to the system's catalogs below, OHARA is not, which lets the S-BSL7
            // case show lookup outside the system's catalogs.
            app.Catalogs["OHARA"] = new List<CatalogMaterial> { Bsl7 };
            OpticalSystem system = new OpticalSystem(app, SystemType.NonSequential) { SystemFile = Path.Combine(folder, "grating.zmx") };
            // grating_a.fsp appears twice so the dialog tests can see duplicates dropped.
            File.WriteAllText(system.SystemFile, "MODE NSC\r\n  FILE grating_a.fsp\r\n  FILE grating_b.fsp\r\n  FILE grating_a.fsp\r\n");
            system.SystemData.MaterialCatalogs.AddCatalog("SCHOTT");
            for (int n = 1; n <= 2; n++)
            {
                NCERow grating = system.NCE.AddObject();
                grating.Material = "N-BK7";
                grating.DiffractionData.IsDiffractionAvailable = true;
                // Each value encodes the object and the index: 205 is object 2's parameter at
                // index 5.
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

        [DllImport("libc")]
        static extern int symlink(string target, string link);

        /// <summary>Lays out in a working folder what the export looks up on Windows: the Python DLL from the `path` variable,
        /// lumapi.py under C:\Program Files\Lumerical\ and the Lumerical scripts in the data folder, all stand-ins but Python.</summary>
        public static void LayOutExport(ZOSAPI_Application app)
        {
            // On Linux a backslash is an ordinary file-name character, so each Windows path joined
            // below becomes one name inside its parent. Because the current directory is set to
            // folder at the end, a relative name such as C:\Program Files\Lumerical\ resolves to
            // the folder made here.
            string folder = Path.GetDirectoryName(app.ZemaxDataDir);
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/"));
            string lumerical = Directory.CreateDirectory(Path.Combine(folder, @"C:\Program Files\Lumerical\", "v241")).Parent.FullName;
            symlink(stubs + "lumapi/lumapi.py", Path.Combine(lumerical, @"v241\api\python\lumapi.py"));
            symlink(stubs + "lumapi", Path.Combine(lumerical, @"v241\api\python\"));
            Directory.CreateDirectory(Path.Combine(folder, @"Python311\"));
            // Takes the first multiarch library folder that holds libpython3.11 and links it under
            // the DLL name. First throws if none exists.
            symlink(Directory.GetDirectories("/usr/lib", "*-linux-gnu").Select(d => d + "/libpython3.11.so.1.0").First(File.Exists), Path.Combine(folder, @"Python311\\python311.dll"));
            // Each script from the stubs LswmExport folder is linked under the data folder name
            // that ExportTests.Scripts reads back.
            foreach (string script in Directory.GetFiles(stubs + "LswmExport"))
                symlink(script, app.ZemaxDataDir + @"\ZOS-API\User Analysis\LswmExport\" + Path.GetFileName(script));
            Environment.SetEnvironmentVariable("path", Path.Combine(folder, "Python311"));
            Environment.CurrentDirectory = folder;
        }

        /// <summary>Runs the analysis as BeginUserAnalysis does; gives the text of the analysis window.</summary>
        public static string Run(ZOSAPI_Application app)
        {
            Call("RunUserAnalysis", app);
            // The cast exposes Text, which holds the output the run wrote to the window.
            return ((UserAnalysisData)app.UserAnalysisData).Text.Data;
        }

        /// <summary>Opens the settings dialog as BeginUserAnalysis does, and once it waits for the user, works it from another thread.</summary>
        public static void Dialog(ZOSAPI_Application app, Action<Form> drive)
        {
            Exception failure = null;
            Task driver = null;
            EventHandler idle = null;
            // ShowUserAnalysisSettings blocks in the form's modal loop, and Idle first fires once
            // that loop has nothing to process. The handler removes itself to run once and starts
            // the driver on a pool thread, because the form's thread must keep pumping messages
            // for Invoke and clicks to be handled.
            idle = (sender, e) =>
            {
                Application.Idle -= idle;
                Form form = Application.OpenForms.OfType<AnalysisSettingsForm>().Single();
                driver = Task.Run(() =>
                {
                    try
                    {
                        drive(form);
                    }
                    catch (Exception error)
                    {
                        failure = error;
                        // Closing the form lets the blocked call return, and the failure is then
                        // rethrown on the test thread.
                        form.BeginInvoke(new Action(form.Close));
                    }
                });
            };
            Application.Idle += idle;
            Call("ShowUserAnalysisSettings", app);
            // The dialog may close from a click while the driver is still finishing, so this wait
            // lets failure be set first.
            driver.Wait();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Works a control of the form on the form's thread.</summary>
        public static T Ui<T, TControl>(Form form, string control, Func<TControl, T> work) where TControl : Control
            => (T)form.Invoke(new Func<T>(() => work((TControl)form.Controls[control])));

        /// <summary>Clicks a control with the mouse.</summary>
        public static void Click(Form form, string control)
        {
            // The control's centre is converted to screen coordinates, because xdotool moves the
            // real pointer.
            Point center = Ui(form, control, (Control c) => c.PointToScreen(new Point(c.Width / 2, c.Height / 2)));
            // WaitForExit waits only for xdotool to send the click, not for the form to handle it.
            Process.Start("xdotool", $"mousemove {center.X} {center.Y} click 1").WaitForExit();
        }

        /// <summary>Does what shows a message box, closes the box once it waits for the user, and gives its message.</summary>
        public static string CloseMessageBox(Action action)
        {
            string message = null;
            EventHandler idle = null;
            // Idle is raised for the thread that calls this, so action must show its box on that
            // thread. The handler keeps firing until a form whose type is named MessageBoxForm is
            // open.
            idle = (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                Application.Idle -= idle;
                // The text is read from the box's private msgbox_text field.
                message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                box.Close();
            };
            Application.Idle += idle;
            action();
            return message;
        }
    }
}
