/*
 * Checks the plug-in's analysis run against a fresh application object from Plugin.NewApplication.
 * Most tests save a baseline with Plugin.SaveSettings, change one thing in the optical system or
 * the settings, and compare the text the run leaves in the analysis window. Each Checks row pairs
 * an expected message with such a change, so one row tests one rule. The remaining tests call
 * helpers directly: the index lookup through Plugin.Call, and the list parsers and wavelength
 * spacing in GlobalMethodsClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalMethods;
using Xunit;
using ZOSAPI;
using ZOSAPI.Common;
using ZOSAPI.Editors;
using ZOSAPI.SystemData;

namespace zmx_LswmJsonExport.Tests
{
    public class AnalysisTests
    {
        [Fact]
        public void TwoObjectsAtThreeWavelengthsAreReadyToExport()
        {
            // With the baseline settings, both objects pass every check. ExportToJson is saved as
            // false, so the run stops at the ready message instead of exporting.
            ZOSAPI_Application app = Plugin.NewApplication();
            Plugin.SaveSettings(app);

            Assert.Equal("\nReady to Export JSON", Plugin.Run(app));
            Assert.Equal("LSWM Json Export", app.UserAnalysisData.WindowTitle);
        }

        /// <summary>
        /// The leading and trailing newlines belong to the message itself, because the rows compare
        /// it exactly.
        /// </summary>
        const string OutOfBounds = "\nError: Wavelength out of material data bounds\n";

        /// <summary>
        /// Each row starts from the baseline of 0.5 to 0.6 um in three steps. For example, maxWave
        /// 2.6 in uniform mode spaces 0.5, 1.55 and 2.6, and 2.6 lies past N-BK7's 2.5 maximum. The
        /// same 2.6 passes in modes 1 and 2, because those modes do not sample between min and max.
        /// </summary>
        public static IEnumerable<object[]> Checks => new List<object[]>
        {
            Case("ERROR: System must be in NonSequential mode to run this tool.", (system, settings) => system.Mode = SystemType.Sequential),
            Case("Please run the settings", (system, settings) => settings.SetBooleanValue("HaveSettingsBeenChosen", false)),
            Case("Error: requested NSCE object#2 is not diffractive", (system, settings) => system.NCE.GetObjectAt(2).DiffractionData.IsDiffractionAvailable = false),
            Case("Error: All exported objects materials must have the same material", (system, settings) => system.NCE.GetObjectAt(2).Material = "F2"),
            Case("\nError: invalid wavelength selection", (system, settings) => settings.SetDoubleValue("minWave", 0.7)),
            Case("\nError: Material Offset solve type is not supported\n", (system, settings) => system.NCE.GetObjectAt(1).MaterialCell.GetSolveData().Type = SolveType.MaterialOffset),
            // uniform sampling reaches past N-BK7's 2.5 um
            Case(OutOfBounds, (system, settings) => settings.SetDoubleValue("maxWave", 2.6)),
            // the system's wavelengths, not min and max, are sampled
            Case(OutOfBounds, (system, settings) => { settings.SetIntegerValue("waveModeIndex", 1); system.SystemData.Wavelengths.Items.Add(new SystemWavelength { Wavelength = 2.6 }); }),
            Case("\nReady to Export JSON", (system, settings) => { settings.SetIntegerValue("waveModeIndex", 1); settings.SetDoubleValue("maxWave", 2.6); }),
            // the user's list, not min and max, is sampled
            Case(OutOfBounds, (system, settings) => { settings.SetIntegerValue("waveModeIndex", 2); settings.SetStringValue("waveList", "0.55,2.6"); }),
            Case("\nReady to Export JSON", (system, settings) => { settings.SetIntegerValue("waveModeIndex", 2); settings.SetStringValue("waveList", "0.55,0.6"); settings.SetDoubleValue("maxWave", 2.6); }),
            Case("\nError: Wavelength entry is 'List' mode, invalid entry was provided.\nPlease enter wavelengths as comma-separated decimal values, in um", (system, settings) => { settings.SetIntegerValue("waveModeIndex", 2); settings.SetStringValue("waveList", "0.5;0.6"); }),
            // model glass takes its index from the material text, whatever the wavelength
            Case("\nWarning: For Model Glass, Abbe and dPgF are Ignored\n\nReady to Export JSON", (system, settings) => { system.NCE.GetObjectAt(1).MaterialCell.GetSolveData().Type = SolveType.MaterialModel; settings.SetStringValue("matPos", "1.52,64.2,0"); settings.SetDoubleValue("maxWave", 2.6); }),
            // with the upper side air, the negative side's material is looked up, else the positive side's
            Case(OutOfBounds, (system, settings) => { settings.SetBooleanValue("matUpperAir", true); settings.SetStringValue("matPos", "-"); settings.SetStringValue("matNeg", "N-BK7"); settings.SetDoubleValue("maxWave", 2.6); }),
            Case("\nReady to Export JSON", (system, settings) => { settings.SetStringValue("matPos", "-"); settings.SetStringValue("matNeg", "N-BK7"); settings.SetDoubleValue("maxWave", 2.6); }),
            // a glass of an installed catalog that the system does not use is found too
            Case(OutOfBounds, (system, settings) => { settings.SetStringValue("matPos", "S-BSL7"); settings.SetDoubleValue("maxWave", 1.6); }),
            // a glass that no catalog holds is reported, not taken for air
            Case("\nError: Material catalog not found\n", (system, settings) => settings.SetStringValue("matPos", "F2")),
        };

        /// <summary>
        /// Packs a message and a change into the object[] form that MemberData passes as the
        /// theory's two arguments.
        /// </summary>
        static object[] Case(string text, Action<OpticalSystem, ISettingsData> change) => new object[] { text, change };

        [Theory]
        [MemberData(nameof(Checks))]
        public void EachCheckLeavesItsText(string expected, Action<OpticalSystem, ISettingsData> change)
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            // Arguments are evaluated left to right, so SaveSettings runs before the change. A
            // row's setting changes therefore overwrite the baseline and are not overwritten by
            // it.
            change((OpticalSystem)app.PrimarySystem, Plugin.SaveSettings(app));

            Assert.Equal(expected, Plugin.Run(app));
        }

        [Fact]
        public void AnObjectListThatDoesNotParseIsReported()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            // "2-1" is a descending range, which the parser refuses with a message box.
            // CloseMessageBox dismisses the box and returns its text, and the run then writes its
            // own error to the window.
            Plugin.SaveSettings(app).SetStringValue("ObjectNumbers", "2-1");

            Assert.Equal("Invalid range: 2-1", Plugin.CloseMessageBox(() => Plugin.Run(app)));
            Assert.Equal("Error: Object Number setting could not be parsed to a list of integers", ((ZOSAPI.Analysis.UserAnalysisData)app.UserAnalysisData).Text.Data);
        }

        [Fact]
        public void GetIndexTellsAMissingCatalogFromAMissingMaterial()
        {
            IOpticalSystem system = Plugin.NewApplication().PrimarySystem;

            // The last argument is the wavelength in um, and precision 4 means the index only has
            // to round to 1.5168. A result of -1 stands for an unknown catalog, and -2 for a glass
            // its catalog lacks. searchcatalog gives back a glass that no catalog holds as the
            // bare name.
            Assert.Equal(1.5168, (double)Plugin.Call("GetIndex", system, "N-BK7@SCHOTT", 0.5875618), 4);
            Assert.Equal(-1.0, Plugin.Call("GetIndex", system, "N-BK7@NOPE", 0.55));
            Assert.Equal(-2.0, Plugin.Call("GetIndex", system, "F2@SCHOTT", 0.55));
            Assert.Equal("F2", Plugin.Call("searchcatalog", system, "F2"));
        }

        [Fact]
        public void ObjectListsTakeNumbersAndRanges()
        {
            // A range is inclusive at both ends, so "3-5" gives 3, 4 and 5.
            Assert.Equal(new List<int> { 1, 3, 4, 5 }, GlobalMethodsClass.ParseStringToIntList("1,3-5"));
        }

        [Theory]
        [InlineData("1,a", "Invalid format: a")]
        [InlineData("5-3", "Invalid range: 5-3")]
        public void ABadObjectListIsRefusedWithItsMessage(string list, string message)
        {
            // The result is assigned inside the action so that it can be checked after the box
            // closes. A refused list comes back empty, not null.
            List<int> parsed = null;

            Assert.Equal(message, Plugin.CloseMessageBox(() => parsed = GlobalMethodsClass.ParseStringToIntList(list)));
            Assert.Empty(parsed);
        }

        [Fact]
        public void WavelengthListsAndSpacing()
        {
            Assert.Equal(new List<double> { 0.5, 0.65 }, GlobalMethodsClass.ParseStringToDoubleList("0.5,0.65"));
            // One bad entry empties the whole list rather than being dropped.
            Assert.Empty(GlobalMethodsClass.ParseStringToDoubleList("0.5,x"));
            // A start above the end counts down: 0.6 to 0.5 in 3 points steps by (0.5-0.6)/2 =
            // -0.05. Rounding to 9 places absorbs binary error such as 0.55000000000000004.
            Assert.Equal(new[] { 0.6, 0.55, 0.5 }, GlobalMethodsClass.linspaceList(0.6, 0.5, 3).Select(w => Math.Round(w, 9)));
            Assert.Equal(new[] { 0.5, 0.55, 0.6 }, GlobalMethodsClass.linspaceDouble(0.5, 0.6, 3).Select(w => Math.Round(w, 9)));
            // A count of one yields only the start value, never the end.
            Assert.Equal(new List<double> { 0.5 }, GlobalMethodsClass.linspaceList(0.5, 0.6, 1));
            Assert.Equal(new[] { 0.5 }, GlobalMethodsClass.linspaceDouble(0.5, 0.6, 1));
        }
    }
}
