using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZOSAPI;
using ZOSAPI.Common;


namespace CSharpUserAnalysisApplication
{
	/// <summary>
	/// Dialog that collects the LSWM JSON export settings. The caller reads the chosen values
	/// through the public properties once the dialog closes with OK or Yes.
	/// </summary>
	public class AnalysisSettingsForm : System.Windows.Forms.Form
	{
		private string _objNums;
		private int _fspFileIndex;
		private string _fspFile;
		private string _outJson;
		private string _matPos;
		private string _matNeg;
		private double _minTheta;  /* stated in degrees [plus optionally the fractional part of a degree] */
		private double _maxTheta;
        private int _numTheta;
		private double _minPhi;  /* stated in degrees [plus optionally the fractional part of a degree] */
		private double _maxPhi;
        private int _numPhi;
		private double _minWave;
		private double _maxWave;
        private int _numWave;
        private int _waveModeIndex;
        private string _waveList;
		private bool _fdtdDebug;
		private bool _matUpperAir;

		public AnalysisSettingsForm()
		{
			InitializeComponent();
		}

		#region User Analysis
		/// <summary>
		/// In the load event, we check to see if we have application settings saved.
		/// If so, we load them up into the form and set initial values.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AnalysisSettingsForm_Load(object sender, EventArgs e)
		{
            // Connects to the running application. The primary system supplies the defaults, and
            // UserSettings holds the values saved from an earlier run.
            IZOSAPI_Application app = new ZOSAPI_Connection().ConnectToApplication();
            IOpticalSystem systemUnderAnalysis = app.PrimarySystem;
            ISettingsData dataUnderConstruction = app.UserAnalysisData.UserSettings;

			// collect the .fsp file entries named in the system file
            string[] files = System.Array.FindAll(System.IO.File.ReadAllText(systemUnderAnalysis.SystemFile).Split(' '), element => element.IndexOf(".fsp\r\n", StringComparison.OrdinalIgnoreCase) >= 0);

            // Fill combo boxes
			foreach(string line in files.Distinct() )
            {
                var segmentFsp = line;
                // A token matches only when ".fsp" is directly followed by CRLF, so only names
                // that end a line are listed. The CRLF is stripped for display.
                if (line.EndsWith("\r\n"))
                {
                    segmentFsp = line.Remove(line.Length - 2);
                }
                cb_fspFile.Items.Add(segmentFsp);
            }
            cb_waveMode.Items.Add("Uniform Sampling");
            cb_waveMode.Items.Add("System Wavelengths");
            cb_waveMode.Items.Add("List");

            // compute defaults
            int primeWavelengthNumber = 1; // a intended default to discern from the [inactive value = 0] case
			// Wavelength numbers are 1-based. When none is marked primary, wavelength 1 stays the
			// default.
			for (int j = 1; j <= systemUnderAnalysis.SystemData.Wavelengths.NumberOfWavelengths; j++)
			{
				if (systemUnderAnalysis.SystemData.Wavelengths.GetWavelength(j).IsPrimary) 
				{
					primeWavelengthNumber = j;
                    break;
				}
			}
            _objNums       =  "1";
            _fspFileIndex  =   0;  // initial item chosen from list
            // Taken from the unfiltered token array, not the distinct, stripped combo items.
            // ElementAtOrDefault yields null when the system file names no .fsp entry.
            _fspFile       =   files.ElementAtOrDefault(_fspFileIndex);
            // For a system file named lens.zmx this gives "LswmExport_lens.json", written relative
            // to the working directory unless the user edits it.
            _outJson       =   "LswmExport_" + System.IO.Path.GetFileNameWithoutExtension(systemUnderAnalysis.SystemFile) + ".json";
            _minTheta      =   0;  /* in degrees [plus optionally the fractional part of a degree] */
            _maxTheta      =   0;  /* in degrees [plus optionally the fractional part of a degree] */
            _numTheta      =   1; // default to a single aligned ray 
            _minPhi        =   0;  /* in degrees [plus optionally the fractional part of a degree] */
            _maxPhi        =   0;  /* in degrees [plus optionally the fractional part of a degree] */
            _numPhi        =   1; // default to a single aligned ray
            _waveModeIndex =   0; // default to minmax mode for wavelengths
            // Min and max both start at the primary wavelength. With one point, this yields a
            // single wavelength.
            _minWave       = systemUnderAnalysis.SystemData.Wavelengths.GetWavelength(primeWavelengthNumber).Wavelength;
            _maxWave       = systemUnderAnalysis.SystemData.Wavelengths.GetWavelength(primeWavelengthNumber).Wavelength;
            _numWave       =   1; // default to a single wavelength
            _fdtdDebug     = false;
            // look for material nomenclature for object 1
            _matPos = "-";
            // Object 1 must exist in the non-sequential editor. An empty material leaves the "-"
            // placeholder.
            if (systemUnderAnalysis.NCE.GetObjectAt(1).Material != "") 
            {
                _matPos = systemUnderAnalysis.NCE.GetObjectAt(1).Material;
            }
            _matNeg = "-";
            // False means the object's material fills the positive side and "-" the negative.
            _matUpperAir = false;
            dataUnderConstruction.GetBooleanValue("HaveSettingsBeenChosen", out bool haveSettings);

			// ------------------- application-specific code begins here --------------------------
			// instead of using defaults defined above, try reading in saved settings
			// if these don't exist, it will leave the default values defined above.
            if (haveSettings == true)
			{
				// The key names here must match those under which the settings are stored, or the
				// defaults above are kept. Any key that is read replaces its default entirely.
				dataUnderConstruction.GetStringValue("ObjectNumbers", out _objNums);
				dataUnderConstruction.GetIntegerValue("FspFileIndex", out _fspFileIndex);
				dataUnderConstruction.GetStringValue("FspFile", out _fspFile);
				dataUnderConstruction.GetStringValue("OutputJson", out _outJson);
				dataUnderConstruction.GetStringValue("matPos", out _matPos);
				dataUnderConstruction.GetStringValue("matNeg", out _matNeg);
				dataUnderConstruction.GetBooleanValue("matUpperAir", out _matUpperAir);
				dataUnderConstruction.GetDoubleValue("minTheta", out _minTheta);
				dataUnderConstruction.GetDoubleValue("maxTheta", out _maxTheta);
				dataUnderConstruction.GetIntegerValue("numTheta", out _numTheta);
				dataUnderConstruction.GetIntegerValue("waveModeIndex", out _waveModeIndex);
				dataUnderConstruction.GetStringValue("waveList", out _waveList);
				dataUnderConstruction.GetDoubleValue("minPhi", out _minPhi);
				dataUnderConstruction.GetDoubleValue("maxPhi", out _maxPhi);
				dataUnderConstruction.GetIntegerValue("numPhi", out _numPhi);
				dataUnderConstruction.GetDoubleValue("minWave", out _minWave);
				dataUnderConstruction.GetDoubleValue("maxWave", out _maxWave);
                dataUnderConstruction.GetIntegerValue("numWave", out _numWave);
                dataUnderConstruction.GetBooleanValue("fdtdDebug", out _fdtdDebug);
			}

            // write defaults for so recorded
            tb_objNum.Text      = _objNums;
            // A saved index can exceed the current list when the system file has changed since
            // saving. In that case, and for -1 from a typed name, the saved text is shown instead.
            if (_fspFileIndex >= 0 && _fspFileIndex < cb_fspFile.Items.Count)
                cb_fspFile.SelectedIndex = _fspFileIndex;
            else
                cb_fspFile.Text = _fspFile; // a typed name, or a saved one past the current list
            tb_jsonFile.Text      = _outJson;
            tb_matPos.Text           = _matPos;
            tb_matNeg.Text           = _matNeg;
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside the control's
            // Minimum..Maximum. Examples are theta at -90..90, phi at 0..360 and counts at 1 or
            // more. A saved or primary-wavelength value past these limits stops the load here.
            num_minTheta.Value      = (decimal)_minTheta;
            num_maxTheta.Value      = (decimal)_maxTheta;
            num_numTheta.Value      = _numTheta;
            num_minPhi.Value        = (decimal)_minPhi;
            num_maxPhi.Value        = (decimal)_maxPhi;
            num_numPhi.Value        = _numPhi;
            // _waveModeIndex must lie in 0..2, the three items added above, or SelectedIndex
            // throws ArgumentOutOfRangeException.
            cb_waveMode.SelectedIndex = _waveModeIndex;
            // _waveList has no default, so without saved settings it is null and the box shows
            // empty.
            tb_waveList.Text          = _waveList;
            num_minWave.Value       = (decimal)_minWave;
            num_maxWave.Value       = (decimal)_maxWave;
            num_numWave.Value       = _numWave;
            cb_fdtdDebug.Checked    = _fdtdDebug;

            // Stepping through 0 and 1 guarantees SelectedIndexChanged fires so the read-only
            // states match the final mode. Setting an index the box already holds raises no event.
            // When the final index is 1, the event from the second step has already applied it.
            cb_waveMode.SelectedIndex = 0; // bc we are forcing items view update
            cb_waveMode.SelectedIndex = 1;
            cb_waveMode.SelectedIndex = _waveModeIndex;

            return;
		}

        /// <summary>
        /// This handler is bound to MouseClick, so only a mouse click runs it. Pressing the button
        /// from the keyboard does not.
        /// </summary>
        private void b_ok_click(object sender, MouseEventArgs e)
        {
            // temporarily save the user input
            _objNums = tb_objNum.Text;
            // SelectedIndex is -1 when the user typed a name not in the list. Load then falls back
            // to _fspFile.
            _fspFileIndex = cb_fspFile.SelectedIndex;
            _fspFile = cb_fspFile.Text;
            _outJson = tb_jsonFile.Text;
            _matPos = tb_matPos.Text;
            _matNeg = tb_matNeg.Text;
            _minTheta = (double)num_minTheta.Value; 
            _maxTheta = (double)num_maxTheta.Value;
            _numTheta = (int)num_numTheta.Value;
            _minPhi = (double)  num_minPhi.Value;
            _maxPhi = (double)num_maxPhi.Value;
            _numPhi = (int)num_numPhi.Value;
            _waveModeIndex =  cb_waveMode.SelectedIndex;
            _waveList = tb_waveList.Text;
            _minWave = (double)           num_minWave.Value;
            _maxWave = (double)           num_maxWave.Value;
            _numWave = (int)num_numWave.Value;
            _fdtdDebug = cb_fdtdDebug.Checked;
            // this will close the dialog and return a value of ok
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void b_Cancel_Click(object sender, EventArgs e)
        {
            // this will close the dialog and return a value of cancel
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Stores the same fields as OK but returns DialogResult.Yes, so the caller can tell an
        /// export request from a plain OK.
        /// </summary>
        private void b_Export_Click(object sender, EventArgs e)
        {
            _objNums       = tb_objNum.Text;
            _fspFileIndex  = cb_fspFile.SelectedIndex;
            _fspFile       = cb_fspFile.Text;
            _outJson       = tb_jsonFile.Text;
            _matPos        = tb_matPos.Text;
            _matNeg        = tb_matNeg.Text;
            _minTheta      = (double)num_minTheta.Value; 
            _maxTheta      = (double)num_maxTheta.Value;
            _numTheta      = (int)num_numTheta.Value;
            _minPhi        =   (double)num_minPhi.Value;
            _maxPhi        =     (double)num_maxPhi.Value;
            _numPhi        =   (int)num_numPhi.Value;
            _waveModeIndex = cb_waveMode.SelectedIndex;
            _waveList = tb_waveList.Text;
            _minWave       =           (double)num_minWave.Value;
            _maxWave       =           (double)num_maxWave.Value;
            _numWave       = (int)num_numWave.Value;
            _fdtdDebug     = cb_fdtdDebug.Checked;
            // this will close the dialog and return a value of yes
            this.DialogResult = DialogResult.Yes;
            Close();
        }

        private void b_MatSwap_Click(object sender, EventArgs e)
        {
            string matPosHold = tb_matNeg.Text;
            string matNegHold = tb_matPos.Text;
            _matPos             = matPosHold;
            _matNeg             = matNegHold;
            tb_matPos.Text      = matPosHold;
            tb_matNeg.Text      = matNegHold;
            // _matUpperAir decides which box Update_Material_Textboxes fills. Toggling it with
            // each swap keeps the object's material on the side it was moved to.
            if (_matUpperAir)
                _matUpperAir = false;
            else
                _matUpperAir = true;
            return;
        }

        // get material names upon textbox change 
        private void Update_Material_Textboxes(object sender, EventArgs e)
        {
            // Reconnects on each call. The handler runs every time the object-number box loses
            // focus.
            IOpticalSystem systemUnderAnalysis = new ZOSAPI_Connection().ConnectToApplication().PrimarySystem;
            List<int> objNumList = GlobalMethods.GlobalMethodsClass.ParseStringToIntList(tb_objNum.Text);
            // Only the first listed object number decides the material. An empty list leaves both
            // boxes unchanged.
            if (objNumList.Any())
            {
                var material = systemUnderAnalysis.NCE.GetObjectAt(objNumList[0]).Material;
                // An empty material name keeps the previous box contents. It does not clear them.
                if (material != "")
                    if (_matUpperAir)
                    {
                        tb_matNeg.Text = material;
                        _matNeg = material;
                    }
                    else
				    {
                        tb_matPos.Text = material;
                        _matPos = material;
                    }
            }
        }

        /// <summary>
        /// Index 0 means uniform sampling, with min, max and count editable. Index 1 uses the
        /// system wavelengths, so nothing is editable. Any other index, including -1, enables only
        /// the list box.
        /// </summary>
        private void Update_Wavelength_Entry_Options(object sender, EventArgs e)
        {
            if (cb_waveMode.SelectedIndex == 0)
            {
                tb_waveList.ReadOnly = true;
                num_minWave.ReadOnly = false;
                num_maxWave.ReadOnly = false;
                num_numWave.ReadOnly = false;
                return;
            }
            else if (cb_waveMode.SelectedIndex == 1)
            {
                tb_waveList.ReadOnly = true;
                num_minWave.ReadOnly = true;
                num_maxWave.ReadOnly = true;
                num_numWave.ReadOnly = true;
                return;
            }
            else
            {
                tb_waveList.ReadOnly = false;
                num_minWave.ReadOnly = true;
                num_maxWave.ReadOnly = true;
                num_numWave.ReadOnly = true;
                return;
            }
        }

        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public string objNums
		{
			get { return _objNums; }
			set { _objNums = value; }
		}
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public string fspFile
		{
			get { return _fspFile; }
			set { _fspFile = value; }
		}
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public int fspFileIndex
		{
			get { return _fspFileIndex; }
			set { _fspFileIndex = value; }
		}
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public string outJson
		{
			get { return _outJson; }
			set { _outJson = value; }
		}
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public string matPos
		{
			get { return _matPos; }
			set { _matPos = value; }
		}
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public string matNeg
		{
			get { return _matNeg; }
			set { _matNeg = value; }
		}
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public bool matUpperAir
		{
			get { return _matUpperAir; }
			set { _matUpperAir = value; }
		}
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public double minTheta
        {
            get { return _minTheta; }
            set { _minTheta = value; }
        }
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public double maxTheta
        {
            get { return _maxTheta; }
            set { _maxTheta = value; }
        }
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public int numTheta
        {
            get { return _numTheta; }
            set { _numTheta = value; }
        }
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public double minPhi
		{
			get { return _minPhi; }
			set { _minPhi = value; }
		}
		/// <summary>
		/// Provides a way to publish the property up to the containing class so that
		/// the caller has access to the current property setting.
		/// </summary>
		public double maxPhi
		{
			get { return _maxPhi; }
			set { _maxPhi = value; }
		}
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public int numPhi
        {
            get
            { return _numPhi; }
            set
            { _numPhi = value; }
        }
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public int waveModeIndex
        {
            get
            { return _waveModeIndex; }
            set
            { _waveModeIndex = value; }
        }
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public string waveList
        {
            get
            { return _waveList; }
            set
            { _waveList = value; }
        }
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public double minWave
		{
			get { return _minWave; }
			set { _minWave = value; }
		}
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public double maxWave
        {
            get { return _maxWave; }
            set { _maxWave = value; }
        }
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public int numWave
        {
            get { return _numWave; }
            set { _numWave = value; }
        }
        /// <summary>
        /// Provides a way to publish the property up to the containing class so that
        /// the caller has access to the current property setting.
        /// </summary>
        public bool fdtdDebug
        {
            get
            { return _fdtdDebug; }
            set
            { _fdtdDebug = value; }
        }
        private void NumericUpDown_TextSelect(object sender, EventArgs e)
        {
            var upDown = sender as NumericUpDown;

            // Select the control's entire contents.
            // https://learn.microsoft.com/en-us/dotnet/api/system.windows.forms.control.select?view=net-6.0
            upDown.Select();
            // Run from the Enter event, so typing replaces the whole value rather than inserting
            // into it.
            upDown.Select(0, upDown.Text.Length);
        }

        private void num_minTheta_TextSelect(object sender, EventArgs e)
        {
            num_minTheta.Select(0, num_minTheta.Text.Length);
        }

        private void num_maxTheta_TextSelect(object sender, EventArgs e)
        {
            num_maxTheta.Select(0, num_maxTheta.Text.Length);
        }
        private void num_numTheta_TextSelect(object sender, EventArgs e)
        {
            num_numTheta.Select(0, num_numTheta.Text.Length);
        }
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label objNum_Label;
        private System.Windows.Forms.TextBox tb_objNum;
        private System.Windows.Forms.Label nPos_Label;
		private System.Windows.Forms.Label nNeg_Label;
        private System.Windows.Forms.Button b_Ok;
        private System.Windows.Forms.Button b_Cancel;
        private System.Windows.Forms.Label label_minTheta;
        private System.Windows.Forms.Label label_maxTheta;
        private System.Windows.Forms.Label label_numTheta;
        private System.Windows.Forms.Label label_minPhi;
		private System.Windows.Forms.Label label_maxPhi;
        private System.Windows.Forms.Label label_numPhi;
        private System.Windows.Forms.Label label_minWave;
		private System.Windows.Forms.Label label_maxWave;
        private System.Windows.Forms.Label label_numWave;
        private System.Windows.Forms.NumericUpDown num_minTheta;
        private System.Windows.Forms.NumericUpDown num_maxTheta;
        private System.Windows.Forms.NumericUpDown num_numTheta;
        private System.Windows.Forms.NumericUpDown num_minWave;
        private System.Windows.Forms.NumericUpDown num_maxWave;
        private System.Windows.Forms.NumericUpDown num_numWave;
        private System.Windows.Forms.NumericUpDown num_numPhi;
        private System.Windows.Forms.NumericUpDown num_minPhi;
        private System.Windows.Forms.NumericUpDown num_maxPhi;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tb_jsonFile;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cb_fspFile;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.CheckBox cb_fdtdDebug;
        private System.Windows.Forms.Button b_Export;
        private System.Windows.Forms.TextBox tb_matPos;
        private System.Windows.Forms.TextBox tb_matNeg;
        private System.Windows.Forms.Button b_MatSwap;
        private System.Windows.Forms.ComboBox cb_waveMode;
        private System.Windows.Forms.Label label_waveMode;
        private System.Windows.Forms.Label label_waveList;
        private System.Windows.Forms.TextBox tb_waveList;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            objNum_Label = new Label();
            tb_objNum = new TextBox();
            nPos_Label = new Label();
            nNeg_Label = new Label();
            b_Ok = new Button();
            b_Cancel = new Button();
            label_minTheta = new Label();
            label_maxTheta = new Label();
            label_numTheta = new Label();
            label_minPhi = new Label();
            label_maxPhi = new Label();
            label_numPhi = new Label();
            label_minWave = new Label();
            label_maxWave = new Label();
            label_numWave = new Label();
            num_minTheta = new NumericUpDown();
            num_maxTheta = new NumericUpDown();
            num_numTheta = new NumericUpDown();
            num_minWave = new NumericUpDown();
            num_maxWave = new NumericUpDown();
            num_numWave = new NumericUpDown();
            num_numPhi = new NumericUpDown();
            num_minPhi = new NumericUpDown();
            num_maxPhi = new NumericUpDown();
            label10 = new Label();
            tb_jsonFile = new TextBox();
            label11 = new Label();
            cb_fspFile = new ComboBox();
            label12 = new Label();
            label13 = new Label();
            cb_fdtdDebug = new CheckBox();
            b_Export = new Button();
            tb_matPos = new TextBox();
            tb_matNeg = new TextBox();
            b_MatSwap = new Button();
            cb_waveMode = new ComboBox();
            label_waveMode = new Label();
            label_waveList = new Label();
            tb_waveList = new TextBox();
            ((System.ComponentModel.ISupportInitialize)num_minTheta).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_maxTheta).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_numTheta).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_minWave).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_maxWave).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_numWave).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_numPhi).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_minPhi).BeginInit();
            ((System.ComponentModel.ISupportInitialize)num_maxPhi).BeginInit();
            SuspendLayout();
            // 
            // objNum_Label
            // 
            objNum_Label.AccessibleDescription = "";
            objNum_Label.AccessibleName = "";
            objNum_Label.AutoSize = true;
            objNum_Label.Location = new System.Drawing.Point(28, 58);
            objNum_Label.Name = "objNum_Label";
            objNum_Label.Size = new System.Drawing.Size(98, 17);
            objNum_Label.TabIndex = 0;
            objNum_Label.Text = "object number";
            // 
            // tb_objNum
            // 
            tb_objNum.Location = new System.Drawing.Point(173, 58);
            tb_objNum.Name = "tb_objNum";
            tb_objNum.Size = new System.Drawing.Size(421, 22);
            tb_objNum.TabIndex = 1;
            tb_objNum.Leave += Update_Material_Textboxes;
            // 
            // nPos_Label
            // 
            nPos_Label.AutoSize = true;
            nPos_Label.Location = new System.Drawing.Point(28, 177);
            nPos_Label.Name = "nPos_Label";
            nPos_Label.Size = new System.Drawing.Size(65, 17);
            nPos_Label.TabIndex = 2;
            nPos_Label.Text = "nPositive";
            // 
            // nNeg_Label
            // 
            nNeg_Label.AutoSize = true;
            nNeg_Label.Location = new System.Drawing.Point(28, 214);
            nNeg_Label.Name = "nNeg_Label";
            nNeg_Label.Size = new System.Drawing.Size(72, 17);
            nNeg_Label.TabIndex = 4;
            nNeg_Label.Text = "nNegative";
            // 
            // b_Ok
            // 
            b_Ok.Location = new System.Drawing.Point(31, 633);
            b_Ok.Name = "b_Ok";
            b_Ok.Size = new System.Drawing.Size(100, 40);
            b_Ok.TabIndex = 17;
            b_Ok.Text = "OK";
            b_Ok.UseVisualStyleBackColor = true;
            b_Ok.MouseClick += b_ok_click;
            // 
            // b_Cancel
            // 
            b_Cancel.Location = new System.Drawing.Point(173, 633);
            b_Cancel.Name = "b_Cancel";
            b_Cancel.Size = new System.Drawing.Size(100, 40);
            b_Cancel.TabIndex = 18;
            b_Cancel.Text = "Cancel";
            b_Cancel.UseVisualStyleBackColor = true;
            b_Cancel.Click += b_Cancel_Click;
            // 
            // label_minTheta
            // 
            label_minTheta.AutoSize = true;
            label_minTheta.Location = new System.Drawing.Point(28, 300);
            label_minTheta.Name = "label_minTheta";
            label_minTheta.Size = new System.Drawing.Size(104, 17);
            label_minTheta.TabIndex = 8;
            label_minTheta.Text = "min theta (deg)";
            // 
            // label_maxTheta
            // 
            label_maxTheta.AutoSize = true;
            label_maxTheta.Location = new System.Drawing.Point(28, 336);
            label_maxTheta.Name = "label_maxTheta";
            label_maxTheta.Size = new System.Drawing.Size(107, 17);
            label_maxTheta.TabIndex = 9;
            label_maxTheta.Text = "max theta (deg)";
            // 
            // label_numTheta
            // 
            label_numTheta.AutoSize = true;
            label_numTheta.Location = new System.Drawing.Point(28, 374);
            label_numTheta.Name = "label_numTheta";
            label_numTheta.Size = new System.Drawing.Size(82, 17);
            label_numTheta.TabIndex = 10;
            label_numTheta.Text = "theta points";
            // 
            // label_minPhi
            // 
            label_minPhi.AutoSize = true;
            label_minPhi.Location = new System.Drawing.Point(372, 300);
            label_minPhi.Name = "label_minPhi";
            label_minPhi.Size = new System.Drawing.Size(91, 17);
            label_minPhi.TabIndex = 11;
            label_minPhi.Text = "min phi (deg)";
            // 
            // label_maxPhi
            // 
            label_maxPhi.AutoSize = true;
            label_maxPhi.Location = new System.Drawing.Point(372, 336);
            label_maxPhi.Name = "label_maxPhi";
            label_maxPhi.Size = new System.Drawing.Size(94, 17);
            label_maxPhi.TabIndex = 12;
            label_maxPhi.Text = "max phi (deg)";
            // 
            // label_numPhi
            // 
            label_numPhi.AutoSize = true;
            label_numPhi.Location = new System.Drawing.Point(372, 374);
            label_numPhi.Name = "label_numPhi";
            label_numPhi.Size = new System.Drawing.Size(69, 17);
            label_numPhi.TabIndex = 13;
            label_numPhi.Text = "phi points";
            // 
            // label_minWave
            // 
            label_minWave.AutoSize = true;
            label_minWave.Location = new System.Drawing.Point(28, 496);
            label_minWave.Name = "label_minWave";
            label_minWave.Size = new System.Drawing.Size(138, 17);
            label_minWave.TabIndex = 14;
            label_minWave.Text = "min wavelength (um)";
            // 
            // label_maxWave
            // 
            label_maxWave.AutoSize = true;
            label_maxWave.Location = new System.Drawing.Point(28, 533);
            label_maxWave.Name = "label_maxWave";
            label_maxWave.Size = new System.Drawing.Size(141, 17);
            label_maxWave.TabIndex = 15;
            label_maxWave.Text = "max wavelength (um)";
            // 
            // label_numWave
            // 
            label_numWave.AutoSize = true;
            label_numWave.Location = new System.Drawing.Point(28, 569);
            label_numWave.Name = "label_numWave";
            label_numWave.Size = new System.Drawing.Size(121, 17);
            label_numWave.TabIndex = 16;
            label_numWave.Text = "wavelength points";
            // 
            // num_minTheta
            // 
            num_minTheta.DecimalPlaces = 2;
            num_minTheta.Location = new System.Drawing.Point(173, 298);
            num_minTheta.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            num_minTheta.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
            num_minTheta.Name = "num_minTheta";
            num_minTheta.Size = new System.Drawing.Size(100, 22);
            num_minTheta.TabIndex = 6;
            num_minTheta.Enter += NumericUpDown_TextSelect;
            // 
            // num_maxTheta
            // 
            num_maxTheta.DecimalPlaces = 2;
            num_maxTheta.Location = new System.Drawing.Point(173, 334);
            num_maxTheta.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            num_maxTheta.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
            num_maxTheta.Name = "num_maxTheta";
            num_maxTheta.Size = new System.Drawing.Size(100, 22);
            num_maxTheta.TabIndex = 7;
            num_maxTheta.Enter += NumericUpDown_TextSelect;
            // 
            // num_numTheta
            // 
            num_numTheta.Location = new System.Drawing.Point(173, 372);
            num_numTheta.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            num_numTheta.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            num_numTheta.Name = "num_numTheta";
            num_numTheta.Size = new System.Drawing.Size(100, 22);
            num_numTheta.TabIndex = 8;
            num_numTheta.Value = new decimal(new int[] { 1, 0, 0, 0 });
            num_numTheta.Enter += NumericUpDown_TextSelect;
            // 
            // num_minWave
            // 
            num_minWave.DecimalPlaces = 6;
            num_minWave.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            num_minWave.Location = new System.Drawing.Point(173, 494);
            num_minWave.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            num_minWave.Minimum = new decimal(new int[] { 1, 0, 0, 393216 });
            num_minWave.Name = "num_minWave";
            num_minWave.Size = new System.Drawing.Size(100, 22);
            num_minWave.TabIndex = 14;
            num_minWave.Value = new decimal(new int[] { 55, 0, 0, 131072 });
            num_minWave.Enter += NumericUpDown_TextSelect;
            // 
            // num_maxWave
            // 
            num_maxWave.DecimalPlaces = 6;
            num_maxWave.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            num_maxWave.Location = new System.Drawing.Point(173, 531);
            num_maxWave.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            num_maxWave.Minimum = new decimal(new int[] { 1, 0, 0, 393216 });
            num_maxWave.Name = "num_maxWave";
            num_maxWave.Size = new System.Drawing.Size(100, 22);
            num_maxWave.TabIndex = 15;
            num_maxWave.Value = new decimal(new int[] { 55, 0, 0, 131072 });
            num_maxWave.Enter += NumericUpDown_TextSelect;
            // 
            // num_numWave
            // 
            num_numWave.Location = new System.Drawing.Point(173, 567);
            num_numWave.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            num_numWave.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            num_numWave.Name = "num_numWave";
            num_numWave.Size = new System.Drawing.Size(100, 22);
            num_numWave.TabIndex = 16;
            num_numWave.Value = new decimal(new int[] { 1, 0, 0, 0 });
            num_numWave.Enter += NumericUpDown_TextSelect;
            // 
            // num_numPhi
            // 
            num_numPhi.Location = new System.Drawing.Point(494, 372);
            num_numPhi.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            num_numPhi.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            num_numPhi.Name = "num_numPhi";
            num_numPhi.Size = new System.Drawing.Size(100, 22);
            num_numPhi.TabIndex = 11;
            num_numPhi.Value = new decimal(new int[] { 1, 0, 0, 0 });
            num_numPhi.Enter += NumericUpDown_TextSelect;
            // 
            // num_minPhi
            // 
            num_minPhi.DecimalPlaces = 2;
            num_minPhi.Location = new System.Drawing.Point(494, 298);
            num_minPhi.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            num_minPhi.Name = "num_minPhi";
            num_minPhi.Size = new System.Drawing.Size(100, 22);
            num_minPhi.TabIndex = 9;
            num_minPhi.Enter += NumericUpDown_TextSelect;
            // 
            // num_maxPhi
            // 
            num_maxPhi.DecimalPlaces = 2;
            num_maxPhi.Location = new System.Drawing.Point(494, 334);
            num_maxPhi.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            num_maxPhi.Name = "num_maxPhi";
            num_maxPhi.Size = new System.Drawing.Size(100, 22);
            num_maxPhi.TabIndex = 10;
            num_maxPhi.Enter += NumericUpDown_TextSelect;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(28, 135);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(100, 17);
            label10.TabIndex = 26;
            label10.Text = "output json file";
            // 
            // tb_jsonFile
            // 
            tb_jsonFile.Location = new System.Drawing.Point(173, 135);
            tb_jsonFile.Name = "tb_jsonFile";
            tb_jsonFile.Size = new System.Drawing.Size(421, 22);
            tb_jsonFile.TabIndex = 3;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(28, 98);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(49, 17);
            label11.TabIndex = 28;
            label11.Text = "fsp file";
            // 
            // cb_fspFile
            // 
            cb_fspFile.FormattingEnabled = true;
            cb_fspFile.Location = new System.Drawing.Point(173, 95);
            cb_fspFile.Name = "cb_fspFile";
            cb_fspFile.Size = new System.Drawing.Size(421, 24);
            cb_fspFile.TabIndex = 2;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label12.Location = new System.Drawing.Point(28, 264);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(192, 17);
            label12.TabIndex = 29;
            label12.Text = "RCWA Excitation Settings";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label13.Location = new System.Drawing.Point(28, 24);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(66, 17);
            label13.TabIndex = 30;
            label13.Text = "General";
            // 
            // cb_fdtdDebug
            // 
            cb_fdtdDebug.AutoSize = true;
            cb_fdtdDebug.Location = new System.Drawing.Point(481, 591);
            cb_fdtdDebug.Name = "cb_fdtdDebug";
            cb_fdtdDebug.Size = new System.Drawing.Size(113, 21);
            cb_fdtdDebug.TabIndex = 31;
            cb_fdtdDebug.TabStop = false;
            cb_fdtdDebug.Text = "FDTD Debug";
            cb_fdtdDebug.UseVisualStyleBackColor = true;
            // 
            // b_Export
            // 
            b_Export.Location = new System.Drawing.Point(375, 633);
            b_Export.Name = "b_Export";
            b_Export.Size = new System.Drawing.Size(219, 40);
            b_Export.TabIndex = 19;
            b_Export.Text = "Export to JSON";
            b_Export.UseVisualStyleBackColor = true;
            b_Export.Click += b_Export_Click;
            // 
            // tb_matPos
            // 
            tb_matPos.Location = new System.Drawing.Point(173, 174);
            tb_matPos.Name = "tb_matPos";
            tb_matPos.ReadOnly = true;
            tb_matPos.Size = new System.Drawing.Size(234, 22);
            tb_matPos.TabIndex = 33;
            tb_matPos.TabStop = false;
            // 
            // tb_matNeg
            // 
            tb_matNeg.Location = new System.Drawing.Point(173, 211);
            tb_matNeg.Name = "tb_matNeg";
            tb_matNeg.ReadOnly = true;
            tb_matNeg.Size = new System.Drawing.Size(234, 22);
            tb_matNeg.TabIndex = 34;
            tb_matNeg.TabStop = false;
            // 
            // b_MatSwap
            // 
            b_MatSwap.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            b_MatSwap.Location = new System.Drawing.Point(420, 184);
            b_MatSwap.Name = "b_MatSwap";
            b_MatSwap.Size = new System.Drawing.Size(72, 38);
            b_MatSwap.TabIndex = 35;
            b_MatSwap.TabStop = false;
            b_MatSwap.Text = "swap";
            b_MatSwap.UseVisualStyleBackColor = true;
            b_MatSwap.Click += b_MatSwap_Click;
            // 
            // cb_waveMode
            // 
            cb_waveMode.FormattingEnabled = true;
            cb_waveMode.Location = new System.Drawing.Point(173, 413);
            cb_waveMode.Name = "cb_waveMode";
            cb_waveMode.Size = new System.Drawing.Size(421, 24);
            cb_waveMode.TabIndex = 12;
            cb_waveMode.SelectedIndexChanged += Update_Wavelength_Entry_Options;
            cb_waveMode.SelectionChangeCommitted += Update_Wavelength_Entry_Options;
            // 
            // label_waveMode
            // 
            label_waveMode.AutoSize = true;
            label_waveMode.Location = new System.Drawing.Point(28, 416);
            label_waveMode.Name = "label_waveMode";
            label_waveMode.Size = new System.Drawing.Size(122, 17);
            label_waveMode.TabIndex = 37;
            label_waveMode.Text = "Wavelength Mode";
            // 
            // label_waveList
            // 
            label_waveList.AutoSize = true;
            label_waveList.Location = new System.Drawing.Point(28, 457);
            label_waveList.Name = "label_waveList";
            label_waveList.Size = new System.Drawing.Size(123, 17);
            label_waveList.TabIndex = 38;
            label_waveList.Text = "Wavelengths (um)";
            // 
            // tb_waveList
            // 
            tb_waveList.Location = new System.Drawing.Point(173, 454);
            tb_waveList.Name = "tb_waveList";
            tb_waveList.ReadOnly = true;
            tb_waveList.Size = new System.Drawing.Size(421, 22);
            tb_waveList.TabIndex = 13;
            // 
            // AnalysisSettingsForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(627, 702);
            Controls.Add(tb_waveList);
            Controls.Add(label_waveList);
            Controls.Add(label_waveMode);
            Controls.Add(cb_waveMode);
            Controls.Add(b_MatSwap);
            Controls.Add(tb_matNeg);
            Controls.Add(tb_matPos);
            Controls.Add(b_Export);
            Controls.Add(cb_fdtdDebug);
            Controls.Add(label13);
            Controls.Add(label12);
            Controls.Add(cb_fspFile);
            Controls.Add(label11);
            Controls.Add(tb_jsonFile);
            Controls.Add(label10);
            Controls.Add(num_maxPhi);
            Controls.Add(num_minPhi);
            Controls.Add(num_numPhi);
            Controls.Add(num_numWave);
            Controls.Add(num_maxWave);
            Controls.Add(num_minWave);
            Controls.Add(num_numTheta);
            Controls.Add(num_maxTheta);
            Controls.Add(num_minTheta);
            Controls.Add(label_numWave);
            Controls.Add(label_maxWave);
            Controls.Add(label_minWave);
            Controls.Add(label_numPhi);
            Controls.Add(label_maxPhi);
            Controls.Add(label_minPhi);
            Controls.Add(label_numTheta);
            Controls.Add(label_maxTheta);
            Controls.Add(label_minTheta);
            Controls.Add(b_Cancel);
            Controls.Add(b_Ok);
            Controls.Add(nNeg_Label);
            Controls.Add(nPos_Label);
            Controls.Add(tb_objNum);
            Controls.Add(objNum_Label);
            Name = "AnalysisSettingsForm";
            Text = "Settings";
            Load += AnalysisSettingsForm_Load;
            ((System.ComponentModel.ISupportInitialize)num_minTheta).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_maxTheta).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_numTheta).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_minWave).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_maxWave).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_numWave).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_numPhi).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_minPhi).EndInit();
            ((System.ComponentModel.ISupportInitialize)num_maxPhi).EndInit();
            ResumeLayout(false);
            PerformLayout();
		}
		#endregion
	}
}
