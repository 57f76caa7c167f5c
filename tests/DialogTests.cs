/*
 * Drives the plug-in's settings dialog with Plugin.Dialog. That helper opens the form and runs
 * each test's lambda on another thread, which reads and sets controls through Plugin.Ui and
 * presses buttons with real mouse clicks through Plugin.Click. The tests check what the dialog
 * fills in from the system and from saved settings, and what each button writes back: Export and
 * OK save and ask for a run, Cancel saves nothing. Other tests cover the FSP list taken from the
 * system file, the material swap, and what leaving the object number field does.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZOSAPI;
using ZOSAPI.Common;
using ZOSAPI.SystemData;

namespace zmx_LswmJsonExport.Tests
{
    public class DialogTests
    {
        [Fact]
        public void TheDialogShowsTheSystemAndExportsWhatWasEdited()
        {
            // A 0.45 um wavelength is placed ahead of the system's existing one. The bounds shown
            // below stay at 0.55, so they come neither from the first entry nor from the smallest.
            ZOSAPI_Application app = Plugin.NewApplication();
            ((OpticalSystem)app.PrimarySystem).SystemData.Wavelengths.Items.Insert(0, new SystemWavelength { Wavelength = 0.45 });

            Plugin.Dialog(app, form =>
            {
                // The system file names grating_a.fsp twice, yet the list holds each name once, in
                // order of first appearance.
                Assert.Equal(new[] { "grating_a.fsp", "grating_b.fsp" }, Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.Items.Cast<string>().ToArray()));
                // Without saved settings the dialog proposes object 1, its material on the
                // positive side, "-" on the negative side, and a JSON name built from grating.zmx.
                Assert.Equal("1", Plugin.Ui(form, "tb_objNum", (TextBox c) => c.Text));
                Assert.Equal("N-BK7", Plugin.Ui(form, "tb_matPos", (TextBox c) => c.Text));
                Assert.Equal("-", Plugin.Ui(form, "tb_matNeg", (TextBox c) => c.Text));
                Assert.Equal(0.55m, Plugin.Ui(form, "num_minWave", (NumericUpDown c) => c.Value));
                Assert.Equal(0.55m, Plugin.Ui(form, "num_maxWave", (NumericUpDown c) => c.Value));
                Assert.Equal("LswmExport_grating.json", Plugin.Ui(form, "tb_jsonFile", (TextBox c) => c.Text));

                Plugin.Ui(form, "tb_objNum", (TextBox c) => c.Text = "1,2");
                Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.SelectedIndex = 1);
                Plugin.Ui(form, "tb_jsonFile", (TextBox c) => c.Text = "out.json");
                Plugin.Ui(form, "num_minTheta", (NumericUpDown c) => c.Value = -20);
                Plugin.Ui(form, "num_maxTheta", (NumericUpDown c) => c.Value = 30);
                Plugin.Ui(form, "num_numTheta", (NumericUpDown c) => c.Value = 6);
                Plugin.Ui(form, "num_minPhi", (NumericUpDown c) => c.Value = 10);
                Plugin.Ui(form, "num_maxPhi", (NumericUpDown c) => c.Value = 80);
                Plugin.Ui(form, "num_numPhi", (NumericUpDown c) => c.Value = 8);
                Plugin.Ui(form, "num_minWave", (NumericUpDown c) => c.Value = 0.5m);
                Plugin.Ui(form, "num_maxWave", (NumericUpDown c) => c.Value = 0.6m);
                Plugin.Ui(form, "num_numWave", (NumericUpDown c) => c.Value = 3);
                // Index 2 selects list entry, which makes the list box editable and the min and
                // max boxes read-only.
                Plugin.Ui(form, "cb_waveMode", (ComboBox c) => c.SelectedIndex = 2);
                Assert.False(Plugin.Ui(form, "tb_waveList", (TextBox c) => c.ReadOnly));
                Assert.True(Plugin.Ui(form, "num_minWave", (NumericUpDown c) => c.ReadOnly));
                Plugin.Ui(form, "tb_waveList", (TextBox c) => c.Text = "0.5,0.55");
                Plugin.Ui(form, "cb_fdtdDebug", (CheckBox c) => c.Checked = true);
                Plugin.Click(form, "b_Export");
            });

            // After Export closes the dialog, every edited value must be stored. The combo box is
            // saved both as index 1 and as its item name.
            ISettingsData settings = app.UserAnalysisData.UserSettings;
            Assert.True(app.UserAnalysisData.RunAnalysisOnSettingsClosed);
            Assert.True(settings.GetBooleanValue("ExportToJson", out bool export) && export);
            Assert.True(settings.GetBooleanValue("HaveSettingsBeenChosen", out bool chosen) && chosen);
            Assert.True(settings.GetBooleanValue("fdtdDebug", out bool debug) && debug);
            // The materials were not swapped, so the upper side is not marked as air.
            Assert.True(settings.GetBooleanValue("matUpperAir", out bool upperAir) && !upperAir);
            Assert.Equal(new[] { "1,2", "grating_b.fsp", "out.json", "N-BK7", "-", "0.5,0.55" },
                new[] { "ObjectNumbers", "FspFile", "OutputJson", "matPos", "matNeg", "waveList" }.Select(name => settings.GetStringValue(name, out string value) ? value : null));
            Assert.Equal(new[] { 1, 6, 8, 2, 3 },
                new[] { "FspFileIndex", "numTheta", "numPhi", "waveModeIndex", "numWave" }.Select(name => settings.GetIntegerValue(name, out int value) ? value : -1));
            Assert.Equal(new[] { -20, 30, 10, 80, 0.5, 0.6 },
                new[] { "minTheta", "maxTheta", "minPhi", "maxPhi", "minWave", "maxWave" }.Select(name => settings.GetDoubleValue(name, out double value) ? value : double.NaN));
        }

        [Fact]
        public void OkSavesWithoutExportAndCancelSavesNothing()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            ISettingsData settings = app.UserAnalysisData.UserSettings;

            // OK stores the defaults and asks for a run, but leaves ExportToJson false.
            Plugin.Dialog(app, form => Plugin.Click(form, "b_Ok"));
            Assert.True(app.UserAnalysisData.RunAnalysisOnSettingsClosed);
            Assert.True(settings.GetBooleanValue("HaveSettingsBeenChosen", out bool chosen) && chosen);
            Assert.True(settings.GetBooleanValue("ExportToJson", out bool export) && !export);
            Assert.True(settings.GetStringValue("ObjectNumbers", out string objects) && objects == "1");

            // Cancel drops the typed "2" and asks for no run, so the earlier "1" remains.
            Plugin.Dialog(app, form =>
            {
                Plugin.Ui(form, "tb_objNum", (TextBox c) => c.Text = "2");
                Plugin.Click(form, "b_Cancel");
            });
            Assert.False(app.UserAnalysisData.RunAnalysisOnSettingsClosed);
            Assert.True(settings.GetStringValue("ObjectNumbers", out objects) && objects == "1");
        }

        [Fact]
        public void ReopeningShowsWhatWasSaved()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            // The baseline plus a list-mode selection must come back in the controls, numbers
            // shown as decimals. FspFileIndex 1 selects grating_b.fsp even though the saved name
            // is grating.fsp.
            ISettingsData settings = Plugin.SaveSettings(app);
            settings.SetIntegerValue("waveModeIndex", 2);
            settings.SetStringValue("waveList", "0.5,0.6");
            settings.SetBooleanValue("fdtdDebug", true);

            Plugin.Dialog(app, form =>
            {
                Assert.Equal("1-2", Plugin.Ui(form, "tb_objNum", (TextBox c) => c.Text));
                Assert.Equal("grating_b.fsp", Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.SelectedItem));
                Assert.Equal("LswmExport_test.json", Plugin.Ui(form, "tb_jsonFile", (TextBox c) => c.Text));
                Assert.Equal(new[] { -10m, 10m, 5m, 0m, 90m, 2m, 0.5m, 0.6m, 3m },
                    new[] { "num_minTheta", "num_maxTheta", "num_numTheta", "num_minPhi", "num_maxPhi", "num_numPhi", "num_minWave", "num_maxWave", "num_numWave" }.Select(name => Plugin.Ui(form, name, (NumericUpDown c) => c.Value)));
                Assert.Equal(2, Plugin.Ui(form, "cb_waveMode", (ComboBox c) => c.SelectedIndex));
                Assert.Equal("0.5,0.6", Plugin.Ui(form, "tb_waveList", (TextBox c) => c.Text));
                Assert.True(Plugin.Ui(form, "cb_fdtdDebug", (CheckBox c) => c.Checked));
                Plugin.Click(form, "b_Cancel");
            });
        }

        [Fact]
        public void WithNoFspFileInTheSystemATypedNameIsSavedAndShownAgain()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            // Overwriting the system file with only its mode line leaves no FILE entries, so the
            // list starts empty. A typed name is then saved as FspFile, shown again on reopening,
            // and replaced by a newly typed one on Export.
            File.WriteAllText(app.PrimarySystem.SystemFile, "MODE NSC\r\n");
            ISettingsData settings = app.UserAnalysisData.UserSettings;

            Plugin.Dialog(app, form =>
            {
                Assert.Equal(0, Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.Items.Count));
                Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.Text = "grating_c.fsp");
                Plugin.Click(form, "b_Ok");
            });
            Assert.True(settings.GetStringValue("FspFile", out string fsp) && fsp == "grating_c.fsp");

            Plugin.Dialog(app, form =>
            {
                Assert.Equal("grating_c.fsp", Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.Text));
                Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.Text = "grating_d.fsp");
                Plugin.Click(form, "b_Export");
            });
            Assert.True(settings.GetStringValue("FspFile", out fsp) && fsp == "grating_d.fsp");
        }

        [Fact]
        public void ASavedFspIndexPastTheListShowsTheSavedName()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            // Index 2 lies past the two listed files, so the dialog falls back to the saved name
            // grating.fsp.
            Plugin.SaveSettings(app).SetIntegerValue("FspFileIndex", 2);

            Plugin.Dialog(app, form =>
            {
                Assert.Equal("grating.fsp", Plugin.Ui(form, "cb_fspFile", (ComboBox c) => c.Text));
                Plugin.Click(form, "b_Cancel");
            });
        }

        [Fact]
        public void SwapAndLeavingTheObjectNumberFieldFillTheMaterials()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            ((OpticalSystem)app.PrimarySystem).NCE.GetObjectAt(2).Material = "F2";

            Plugin.Dialog(app, form =>
            {
                // Swap exchanges the two sides and marks the upper side as air. Leaving the field
                // with object 2 keeps that orientation, so F2 lands on the negative side.
                Plugin.Click(form, "b_MatSwap");
                Assert.Equal("-", Plugin.Ui(form, "tb_matPos", (TextBox c) => c.Text));
                Assert.Equal("N-BK7", Plugin.Ui(form, "tb_matNeg", (TextBox c) => c.Text));
                LeaveObjectNumber(form, "2");
                Assert.Equal("-", Plugin.Ui(form, "tb_matPos", (TextBox c) => c.Text));
                Assert.Equal("F2", Plugin.Ui(form, "tb_matNeg", (TextBox c) => c.Text));
                Plugin.Click(form, "b_Ok");
            });

            ISettingsData settings = app.UserAnalysisData.UserSettings;
            Assert.True(settings.GetBooleanValue("matUpperAir", out bool upperAir) && upperAir);
            Assert.True(settings.GetStringValue("matPos", out string matPos) && matPos == "-");
            Assert.True(settings.GetStringValue("matNeg", out string matNeg) && matNeg == "F2");
        }

        [Fact]
        public void ABadObjectListShowsItsMessageAndChangesNothing()
        {
            ZOSAPI_Application app = Plugin.NewApplication();
            ((OpticalSystem)app.PrimarySystem).NCE.GetObjectAt(1).Material = "F2";

            Plugin.Dialog(app, form =>
            {
                // CloseMessageBox runs inside Ui because Application.Idle is raised for the thread
                // whose message loop goes idle. The handler must therefore be registered on the
                // form's thread, where the box's own loop runs while focus leaves the field.
                Assert.Equal("Invalid range: 3-1", Plugin.Ui(form, "tb_objNum", (TextBox c) => Plugin.CloseMessageBox(() => LeaveObjectNumber(form, "3-1"))));
                Assert.Equal("Invalid format: a", Plugin.Ui(form, "tb_objNum", (TextBox c) => Plugin.CloseMessageBox(() => LeaveObjectNumber(form, "a"))));
                Assert.Equal("F2", Plugin.Ui(form, "tb_matPos", (TextBox c) => c.Text));
                Assert.Equal("-", Plugin.Ui(form, "tb_matNeg", (TextBox c) => c.Text));
                Plugin.Click(form, "b_Cancel");
            });
        }

        /// <summary>
        /// Types the list, focuses the field and then moves focus to the JSON file box, so the
        /// field's leave handling runs. If the first Focus fails, &amp;&amp; skips the move.
        /// </summary>
        static void LeaveObjectNumber(Form form, string objects)
        {
            Plugin.Ui(form, "tb_objNum", (TextBox c) => { c.Text = objects; return c.Focus() && form.Controls["tb_jsonFile"].Focus(); });
        }
    }
}
