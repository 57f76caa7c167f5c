/*
 * Runs the full export with ExportToJson set, after Plugin.LayOutExport has placed the Python
 * library, a lumapi module and the Lumerical scripts where the plug-in looks for them. The tests
 * then read the parameter JSON that the run writes for each object. They also read, through
 * Python.NET, the scripts and closed flag that the lumapi module records for its last session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using CSharpUserAnalysisApplication;
using Python.Runtime;
using Xunit;
using ZOSAPI;
using ZOSAPI.Common;

namespace zmx_LswmJsonExport.Tests
{
    public class ExportTests : IDisposable
    {
        // each run starts Python as a new plug-in process would
        public void Dispose() => PythonEngine.Shutdown();

        [Fact]
        public void EachObjectIsWrittenAndExportedThroughFdtd()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            ISettingsData settings = Plugin.SaveSettings(app);
            settings.SetBooleanValue("ExportToJson", true);
            Plugin.LayOutExport(app);

            string text = Plugin.Run(app);

            // The message names files with N in place of the object number, while the files on
            // disk carry 1 and 2.
            string folder = app.ZemaxDataDir + @"\ZOS-API\User Analysis\LswmExport\";
            Assert.Equal("\nCompleted LSWM JSON export to:\n" + app.ZemaxDataDir + @"\DLL\Diffractive\LswmExport_test_N.json"
                + "\n\nThe LSWM export parameter export log can be found at:\n" + folder + "RcwaGratingExportParams_objN.json", text);
            // The run clears ExportToJson, so a later run without the dialog does not export
            // again.
            Assert.True(settings.GetBooleanValue("ExportToJson", out bool export) && !export);
            List<string> scripts = new List<string>();
            for (int n = 1; n <= 2; n++)
            {
                string parameters = folder + "RcwaGratingExportParams_obj" + n + ".json";
                GratingData data = JsonSerializer.Deserialize<GratingData>(File.ReadAllText(parameters));
                // The FSP name is resolved under DLL\Diffractive, the JSON name gets _n before its
                // extension, matPos gains its catalog, and mode 0 is logged as "Uniform Sampling".
                Assert.Equal(new object[] { app.ZemaxDataDir + @"\DLL\Diffractive\grating.fsp", "LswmExport_test_" + n + ".json", n, "N-BK7@SCHOTT", "-", "Uniform Sampling" },
                    new object[] { data.fspFn, data.jsonFn, data.objNum, data.matPos, data.matNeg, data.waveMode });
                Assert.Equal(new[] { -10, 10, 5, 0, 90, 2, 0.5, 0.6, 3 }, new[] { data.minTheta, data.maxTheta, data.numTheta, data.minPhi, data.maxPhi, data.numPhi, data.minWave, data.maxWave, data.numWave });
                Assert.Equal(new[] { 0.5, 0.55, 0.6 }, data.sampleWavelengths.Select(w => Math.Round(w, 9)));
                Assert.Equal(new[] { 1.5214, 1.5185, 1.5163 }, data.nPos.Select(index => Math.Round(index, 4))); // N-BK7
                // The "-" side is given index 1 at every wavelength.
                Assert.Equal(new[] { 1.0, 1.0, 1.0 }, data.nNeg);
                // Object n's reflect parameters are 100n+i, so indices 0-3, 5-24 and 25-34 map to
                // the fields checked here. For example, object 2's periodX is 200.
                Assert.Equal(Enumerable.Range(0, 4).Select(i => 100.0 * n + i), new[] { data.periodX, data.periodY, data.maxOrderX, data.maxOrderY });
                Assert.Equal(Enumerable.Range(5, 20).Select(i => 100.0 * n + i), data.gratingParams);
                Assert.Equal(Enumerable.Range(25, 10).Select(i => 100.0 * n + i), new[] { data.layer, data.rotateGrating, data.Interpolation, data.errorLog, data.orderFilterFileNum,
                    data.stochasticMode, data.interpPreSampling, data.faster2dOutcoupling, data.hasMetalInGrating, data.latticeVectorAngle });
                // Both objects' scripts are expected in the last session opened, which must end
                // closed.
                scripts.AddRange(new[] { "clear;", "jsonFilePath = '" + parameters + "';", "rcwaParamData = jsonread(jsonFilePath);" }.Concat(Scripts(app)));
            }
            Assert.Equal(scripts, Fdtd(out bool closed));
            Assert.True(closed);
        }

        [Fact]
        public void FdtdDebugRunsTheExportScriptOnceAndLeavesFdtdOpen()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            ISettingsData settings = Plugin.SaveSettings(app);
            settings.SetBooleanValue("ExportToJson", true);
            settings.SetBooleanValue("fdtdDebug", true);
            Plugin.LayOutExport(app);

            // Debug mode stops after object 1, adds "fdtdDebug = 1;" just before the export
            // script, and leaves the session open.
            Assert.Equal("Run in FDTD Debug mode; process was killed", Plugin.Run(app));

            string[] scripts = Scripts(app);
            Assert.Equal(new[] { "clear;", "jsonFilePath = '" + app.ZemaxDataDir + @"\ZOS-API\User Analysis\LswmExport\RcwaGratingExportParams_obj1.json';",
                "rcwaParamData = jsonread(jsonFilePath);", scripts[0], scripts[1], "fdtdDebug = 1;", scripts[2] }, Fdtd(out bool closed));
            Assert.False(closed);
        }

        /// <summary>The Lumerical scripts in the order that the export evaluates them.</summary>
        static string[] Scripts(ZOSAPI_Application app) => new[] { "Rcwa_utility_functions", "RcwaExport_utility_functions", "exportLswmToJson" }
            .Select(name => File.ReadAllText(app.ZemaxDataDir + @"\ZOS-API\User Analysis\LswmExport\" + name + ".lsf")).ToArray();

        /// <summary>What the last FDTD session was given, in order.</summary>
        static string[] Fdtd(out bool closed)
        {
            // Calls into Python need the GIL, and sessions[-1] is the most recently opened
            // session.
            using (Py.GIL())
            {
                dynamic session = Py.Import("lumapi").GetAttr("sessions")[-1];
                closed = (bool)session.closed;
                return ((PyObject)session.scripts).As<string[]>();
            }
        }
    }
}
