/*
 * Runs as an OpticStudio user-analysis plugin that either shows a settings dialog or, for
 * non-sequential systems, exports grating data for chosen diffractive objects. Main loads the API,
 * and BeginUserAnalysis connects and dispatches by application mode to ShowUserAnalysisSettings or
 * RunUserAnalysis. Those two share values only through the named user settings keyed by the
 * constants below. RunUserAnalysis checks objects, wavelengths and materials, and computes
 * refractive indices through searchcatalog and GetIndex. It then writes one parameter JSON per
 * object, loads lumapi through an embedded Python runtime, and evaluates .lsf scripts in an FDTD
 * session for each object, but only when the ExportToJson flag is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GlobalMethods;

using ZOSAPI;
using ZOSAPI.Common;
using ZOSAPI.Editors;
using ZOSAPI.Editors.NCE;
using ZOSAPI.SystemData;
using ZOSAPI.Analysis;
using ZOSAPI.Tools;
using ZOSAPI_NetHelper;

using Microsoft.CSharp.RuntimeBinder;
using Python.Runtime;
using gratingParams;

using System.Text.Json;
using System.Text.Json.Serialization;

namespace CSharpUserAnalysisApplication
{
    static class Program
    {
        // settings
        public const string S_ExportToJson = "ExportToJson";
        /// <summary>
        /// Set only by the settings dialog on OK or Yes; RunUserAnalysis refuses to continue until
        /// it reads true.
        /// </summary>
        public const string S_HaveSettingsBeenChosen = "HaveSettingsBeenChosen";

        /// <summary>
        /// Each key is written by ShowUserAnalysisSettings and read back by RunUserAnalysis, so
        /// both sides must use the same constant; the object list is stored as text and parsed into
        /// integers at run time.
        /// </summary>
        public const string S_objNum = "ObjectNumbers";
        public const string S_outJson = "OutputJson";
        public const string S_fsp = "FspFile";
        public const string S_fspIndex = "FspFileIndex";

        /// <summary>
        /// Material names for the two sides of the grating; matUpperAir decides which one is
        /// resolved and given computed indices, while the other side keeps an index of 1.0.
        /// </summary>
        public const string S_matPos = "matPos";
        public const string S_matNeg = "matNeg";
        public const string S_matUpperAir = "matUpperAir";

        // analysis angles
        public const string S_minTheta = "minTheta";
        public const string S_maxTheta = "maxTheta";
        public const string S_numTheta = "numTheta";
        public const string S_minPhi = "minPhi";
        public const string S_maxPhi = "maxPhi";
        public const string S_numPhi = "numPhi";

        // spectral wave settings, uniform sampling, system wavelengths or user list
        public const string S_waveModeIndex = "waveModeIndex";
        /// <summary>
        /// waveModeIndex selects the wavelength source: 0 uses minWave, maxWave and numWave, 1 uses
        /// the system wavelengths, and any other value parses waveList.
        /// </summary>
        public const string S_waveList = "waveList";
        public const string S_minWave = "minWave";
        public const string S_maxWave = "maxWave";
        public const string S_numWave = "numWave";

        // debug 
        public const string S_fdtdDebug = "fdtdDebug";



        [STAThread]
        static void Main()
        {
            // Registered before anything else so any exception, including the ones HandleError
            // throws, is printed and the console waits for a key instead of closing at once.
            AppDomain.CurrentDomain.UnhandledException += delegate (object sender, UnhandledExceptionEventArgs e)
            {
                Console.WriteLine($"Unhandled exception: {e.ExceptionObject}");
                Console.WriteLine("press any key to exit");
                Console.ReadKey();
            };

            // The API assemblies must be located before any ZOSAPI type is touched, so
            // initialization comes first and failure ends the program.
            bool NETInitialized = ZOSAPI_Initializer.Initialize();
            if (NETInitialized)
            {
                string zemaxDir = ZOSAPI_Initializer.GetZemaxDirectory();
                LogInfo("Found OpticStudio at: " + zemaxDir);
            }
            else
            {
                HandleError("Failed to locate OpticStudio!");
                return;
            }

            BeginUserAnalysis();
        }

        static void BeginUserAnalysis() // this is where te analysis will be called from the Analyze Menu
        {
            // Create the initial connection class.
            ZOSAPI_Connection TheConnection = new ZOSAPI_Connection();


            // A failed connection can show up either as an exception or as a null application, so
            // both are checked before the licence.
            IZOSAPI_Application TheApplication = null;
            try
            {
                TheApplication = TheConnection.ConnectToApplication();
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
                return;
            }

            if (TheApplication == null)
            {
                HandleError("An unknown connection error occurred!");
                return;
            }

            if (!TheApplication.IsValidLicenseForAPI)
            {
                HandleError("Failed to connect to OpticStudio: " + TheApplication.LicenseStatus);
                return;
            }

            // The same executable serves both roles: the application mode tells it whether to show
            // the settings dialog or to compute the analysis.
            switch (TheApplication.Mode)
            {
                case ZOSAPI_Mode.UserAnalysis:
                    RunUserAnalysis(TheApplication);
                    break;

                case ZOSAPI_Mode.UserAnalysisSettings:
                    ShowUserAnalysisSettings(TheApplication);
                    break;

                default:
                    HandleError("User plugin was started in the wrong mode: expected UserAnalysis, found " + TheApplication.Mode);
                    return;
            }

            // Reached only after one of the two handlers returns; an unexpected mode has already
            // thrown through HandleError.
            FinishUserAnalysis(TheApplication);
        }

        static void RunUserAnalysis(IZOSAPI_Application TheApplication)
        {
            IOpticalSystem TheSystem = TheApplication.PrimarySystem;
            IUserAnalysisData TheUserAnalysisData = TheApplication.UserAnalysisData;
            ISettingsData TheUserSettings = TheUserAnalysisData.UserSettings;

            TheUserAnalysisData.WindowTitle = "LSWM Json Export";
            // Every outcome, errors included, is reported by setting or appending the Data of this
            // text window, so an early return still leaves a message.
            var txt = TheUserAnalysisData.MakeText();

            // Object numbers refer to the non-sequential component editor, so a sequential system
            // is rejected before any settings are read.
            if (TheSystem.Mode == SystemType.Sequential)
            {
                txt.Data = "ERROR: System must be in NonSequential mode to run this tool.";
                return;
            }

            bool HaveSettingsBeenChosen;
            // This guard makes a first run ask for the dialog instead of going on with settings
            // that were never stored.
            TheUserSettings.GetBooleanValue(S_HaveSettingsBeenChosen, out HaveSettingsBeenChosen);
            if (!HaveSettingsBeenChosen)
            {
                txt.Data = "Please run the settings";
                return;
            }



            String sObjNum;
            TheUserSettings.GetStringValue(S_objNum, out sObjNum);
            // An entry that cannot be parsed is detected further down by the list being empty.
            List<int> objNumList = GlobalMethodsClass.ParseStringToIntList(sObjNum); // List of Object Numbers to export

            String outJson;
            TheUserSettings.GetStringValue(S_outJson, out outJson);
            // Only the stem is kept because a per-object suffix and extension are appended later,
            // so "out.json" becomes "out" and object 3 is named "out_3.json".
            if (outJson.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                outJson = outJson.Remove(outJson.Length - 5);

            int fspIndex;
            TheUserSettings.GetIntegerValue(S_fspIndex, out fspIndex);

            String fspFile;
            TheUserSettings.GetStringValue(S_fsp, out fspFile);

            String matPos;
            TheUserSettings.GetStringValue(S_matPos, out matPos);

            String matNeg;
            TheUserSettings.GetStringValue(S_matNeg, out matNeg);

            bool matUpperAir;
            TheUserSettings.GetBooleanValue(S_matUpperAir, out matUpperAir);


            double minTheta;
            TheUserSettings.GetDoubleValue(S_minTheta, out minTheta);
            double maxTheta;
            TheUserSettings.GetDoubleValue(S_maxTheta, out maxTheta);
            int numTheta;
            TheUserSettings.GetIntegerValue(S_numTheta, out numTheta);
            double minPhi;
            TheUserSettings.GetDoubleValue(S_minPhi, out minPhi);
            double maxPhi;
            TheUserSettings.GetDoubleValue(S_maxPhi, out maxPhi);
            int numPhi;
            TheUserSettings.GetIntegerValue(S_numPhi, out numPhi);
            int waveModeIndex;
            TheUserSettings.GetIntegerValue(S_waveModeIndex, out waveModeIndex);

            String waveList;
            TheUserSettings.GetStringValue(S_waveList, out waveList);

            double minWave;
            TheUserSettings.GetDoubleValue(S_minWave, out minWave);
            double maxWave;
            TheUserSettings.GetDoubleValue(S_maxWave, out maxWave);
            int numWave;
            TheUserSettings.GetIntegerValue(S_numWave, out numWave);

            bool runFdtdDebug;
            TheUserSettings.GetBooleanValue(S_fdtdDebug, out runFdtdDebug);

            bool exportToJson;
            // True only when the dialog was closed with its export button; otherwise the run
            // validates everything and stops before exporting.
            TheUserSettings.GetBooleanValue(S_ExportToJson, out exportToJson);


            if (!objNumList.Any())
            {
                txt.Data = "Error: Object Number setting could not be parsed to a list of integers";
                return;
            }
            // Each object is compared with the one before it, so by chaining every object must
            // match the first; the first failure stops the run with its message.
            for (int i = 0; i < objNumList.Count; i++) // check selected objects are all diffractive and share one material
            {
                if (!TheSystem.NCE.GetObjectAt(objNumList[i]).DiffractionData.IsDiffractionAvailable)
                {
                    txt.Data = "Error: requested NSCE object#" + TheSystem.NCE.GetObjectAt(objNumList[i]).ObjectNumber + " is not diffractive";
                    return;
                }

                if (i > 0 && TheSystem.NCE.GetObjectAt(objNumList[i]).Material != TheSystem.NCE.GetObjectAt(objNumList[i - 1]).Material)
                {
                    txt.Data = "Error: All exported objects materials must have the same material";
                    return;
                }
            }




            // setup spectral params
            if (minWave > maxWave || numWave < 1)
            {
                txt.Data += "\nError: invalid wavelength selection";
                return;
            }

            // waveMode is only a label copied into each exported file; waveList_d becomes the
            // ordered list of sample wavelengths.
            string waveMode = "";
            List<double> waveList_d = new List<double>();
            if (waveModeIndex == 0)
            {
                waveMode = "Uniform Sampling";
                // Uniform mode passes the range and count straight to the shared helper.
                waveList_d = GlobalMethodsClass.linspaceList(minWave, maxWave, numWave);
            }
            else if (waveModeIndex == 1)
            {
                // System wavelengths are numbered from 1, so the loop runs to NumberOfWavelengths
                // inclusive and keeps their editor order.
                for (int i = 1; i <= TheSystem.SystemData.Wavelengths.NumberOfWavelengths; i++)
                {
                    waveMode = "System Wavelengths";
                    waveList_d.Add(TheSystem.SystemData.Wavelengths.GetWavelength(i).Wavelength);
                }
            }
            else // list
            {
                waveMode = "User List";
                // An empty parse result signals bad input; the text is parsed a second time below
                // to fill the samples.
                if (!GlobalMethodsClass.ParseStringToDoubleList(waveList).Any())
                {
                    txt.Data += "\nError: Wavelength entry is 'List' mode, invalid entry was provided.";
                    txt.Data += "\nPlease enter wavelengths as comma-separated decimal values, in um";
                    return;
                }

                waveList_d = GlobalMethodsClass.ParseStringToDoubleList(waveList);
            }



            double[] sampleWavelengths = waveList_d.ToArray();
            // Both index arrays start at 1.0 for every wavelength, and only the side chosen by
            // matUpperAir is overwritten below, so the other side exports an index of 1.
            double[] nPos = Enumerable.Repeat(1.0, sampleWavelengths.Length).ToArray();
            double[] nNeg = Enumerable.Repeat(1.0, sampleWavelengths.Length).ToArray();




            // Only the first object's material cell is inspected, which is enough because the loop
            // above required every object to share one material.
            SolveType mattype = TheSystem.NCE.GetObjectAt(objNumList.First()).MaterialCell.GetSolveData().Type;


            if (mattype == SolveType.MaterialOffset)
            {
                txt.Data = "\nError: Material Offset solve type is not supported\n";
                return;
            }
            else if (mattype == SolveType.MaterialModel)
            {
                // Model materials skip name resolution, so the stored name reaches GetIndex as
                // entered; this line sets Data rather than appending, and a later error message
                // replaces it.
                txt.Data = "\nWarning: For Model Glass, Abbe and dPgF are Ignored\n";
            }
            else // catalog, substrate, or "-"
            {
                // convert name into usable format if needed
                if (matUpperAir)
                    matNeg = searchcatalog(TheSystem, matNeg);
                else
                    matPos = searchcatalog(TheSystem, matPos);
            }

            // One index is computed per sample wavelength, so the index arrays stay parallel to
            // sampleWavelengths; any negative result aborts the whole run.
            for (int i = 0; i < sampleWavelengths.Length; i++)
            {
                double n = -0.1;
                if (matUpperAir)
                {
                    n = GetIndex(TheSystem, matNeg, sampleWavelengths[i]);
                    nNeg[i] = n;
                }
                else
                {
                    n = GetIndex(TheSystem, matPos, sampleWavelengths[i]);
                    nPos[i] = n;
                }

                // GetIndex signals failure with -1, -2 or -3, and the half-way thresholds map them
                // to messages: -3 is below -2.5, -2 lies between -2.5 and -1.5, and -1 lies
                // between -1.5 and -0.5; any other negative value falls to the last branch.
                if (n < 0)
                {
                    if (n < -2.5)
                    {
                        txt.Data = "\nError: Wavelength out of material data bounds\n";
                        return;
                    }
                    else if (n < -1.5)
                    {
                        txt.Data = "\nError: Material not found in catalog\n";
                        return;
                    }
                    else if (n < -.5)
                    {
                        txt.Data = "\nError: Material catalog not found\n";
                        return;
                    }
                    else
                    {
                        txt.Data = "\nError: Index of refraction calculation failed\n";
                        return;
                    }
                }
            }







            // Setup Zemax-side params and grating exportation
            if (!exportToJson)
            {
                // Without the export flag the run ends here after validation, leaving only the
                // status text.
                txt.Data += "\nReady to Export JSON";
                return;
            }
            else // if 'export to json' was selected
            {
                // Cleared before exporting so that a later recalculation of the analysis window
                // does not start the export again; only the dialog's export button sets it back to
                // true.
                TheUserSettings.SetBooleanValue(S_ExportToJson, false);

                // This folder holds both the per-object parameter files written here and the three
                // .lsf scripts read later, so the scripts must be installed there.
                string baseFolderPath = TheApplication.ZemaxDataDir + "\\ZOS-API\\User Analysis\\LswmExport\\";
                string rcwa_params_outFn = baseFolderPath + "RcwaGratingExportParams_obj";


                //saving json for the RCWA scripts
                string[] paramsJsonOuts = new string[objNumList.Count()];
                // paramsJsonOuts is filled in the order of objNumList, and the script loop below
                // relies on that to pair index i with the same object.
                int jsonListPos = 0;
                foreach (int objNum in objNumList)
                {
                    // Reflect parameters 5 to 24 are copied in order into the 20-element array;
                    // parameters 0 to 3 and 25 to 34 go into named fields below.
                    double[] gratingParams_lumer = new double[20];
                    
                    for (int i = 0; i < gratingParams_lumer.Length; i++)
                    {
                        gratingParams_lumer[i] = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(i + 5); // same as lumerical
                    }

                    // maxOrderX and maxOrderY are cast to int, which truncates toward zero, so a
                    // stored 3.9 exports as 3; fspFn is built under DLL\Diffractive while jsonFn
                    // keeps the stem as entered.
                    GratingData data = new GratingData
                    {
                        fspFn = TheApplication.ZemaxDataDir + "\\DLL\\Diffractive\\" + fspFile,
                        jsonFn = outJson + "_" + objNum + ".json",

                        // analysis angles
                        minTheta = minTheta,
                        maxTheta = maxTheta,
                        numTheta = numTheta,
                        minPhi = minPhi,
                        maxPhi = maxPhi,
                        numPhi = numPhi,

                        // wavelengths
                        waveMode = waveMode, // "System Wavelengths" or "Uniform Sampling" or "User List"
                        minWave = minWave,
                        maxWave = maxWave,
                        numWave = numWave,

                        objNum = objNum,
                        matPos = matPos,
                        matNeg = matNeg,
                        nPos = nPos,
                        nNeg = nNeg,
                        sampleWavelengths = sampleWavelengths,
                        periodX = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(0),
                        periodY = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(1),
                        maxOrderX = (int)TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(2),
                        maxOrderY = (int)TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(3),
                        gratingParams = gratingParams_lumer,
                        layer = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(25),
                        rotateGrating = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(26),
                        Interpolation = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(27),
                        errorLog = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(28),
                        orderFilterFileNum = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(29),
                        stochasticMode = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(30),
                        interpPreSampling = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(31),
                        faster2dOutcoupling = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(32),
                        hasMetalInGrating = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(33),
                        latticeVectorAngle = TheSystem.NCE.GetObjectAt(objNum).DiffractionData.GetReflectParameterValue(34)
                    };

                    paramsJsonOuts[jsonListPos] = rcwa_params_outFn + objNum.ToString() + ".json";
                    // Default serializer options keep the GratingData property names as JSON keys
                    // and only add indentation; each write replaces any earlier file for the same
                    // object number.
                    string jsonString = JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true });
                    File.WriteAllText(paramsJsonOuts[jsonListPos], jsonString);
                    jsonListPos++;
                }


                Console.WriteLine("Zemax Grating Data and Analysis Settings Stored for RCWA:");
                Console.WriteLine(rcwa_params_outFn);
                Console.WriteLine();

                Console.WriteLine("Starting RCWA analysis and JSON export...");
                Console.WriteLine();

                // Versions are tried in this order, so a 3.11 DLL is preferred over 3.10 and so on
                // down to 3.7.
                string pythonDir = GetPythonPathFromEnvVar(new string[] { "311", "310", "39", "38", "37" });
                Console.WriteLine("found python dll:");
                Console.WriteLine(pythonDir);
                Console.WriteLine();

                string lumapidir = GetLumapiPath();
                Console.WriteLine("found lumapi.py:");
                Console.WriteLine(lumapidir);
                Console.WriteLine();

                // The DLL path must be assigned before PythonEngine.Initialize, which loads that
                // library for the embedded runtime.
                Runtime.PythonDLL = pythonDir;
                PythonEngine.Initialize();


                // Every call into Python, including the dynamic lumapi calls below, has to happen
                // while this lock is held.
                using (Py.GIL())
                {
                    // python setup
                    dynamic sys = Py.Import("sys");
                    // The folder holding lumapi.py is appended to sys.path so the import on the
                    // next line can find it.
                    sys.path.append(lumapidir);
                    dynamic lumapi = Py.Import("lumapi");
                    // One FDTD session is opened and reused for every object, and it is closed
                    // only after the loop finishes.
                    dynamic fdtd = lumapi.FDTD(); // same as fdtd = lumapi.FDTD() in python, replacing args if needed


                    for (int i = 0; i < objNumList.Count(); i++)
                    {
                        // clear resets the session variables so data from the previous object does
                        // not carry over; the parameter file for index i is then loaded into
                        // rcwaParamData.
                        fdtd.eval("clear;");
                        fdtd.eval("jsonFilePath = '" + paramsJsonOuts[i] + "';");
                        fdtd.eval("rcwaParamData = jsonread(jsonFilePath);");



                        // paste functions needed to execute exportLswmToJson.lsf
                        string utilityFunctionsEvalPath = baseFolderPath + "Rcwa_utility_functions.lsf";
                        // Both utility scripts are evaluated before the main script so the
                        // functions it calls are defined in the session; all three are read from
                        // the same folder as the parameter files.
                        string utilityFunctionsExportPath = baseFolderPath + "RcwaExport_utility_functions.lsf";
                        string RcwaExportScriptPath = baseFolderPath + "exportLswmToJson.lsf";
                        string utilityScript = File.ReadAllText(utilityFunctionsEvalPath);
                        string utilityScriptExport = File.ReadAllText(utilityFunctionsExportPath);
                        string analysisScript = File.ReadAllText(RcwaExportScriptPath); 

                        fdtd.eval(utilityScript);
                        fdtd.eval(utilityScriptExport);

                        //If debugging script, run manually and leave fdtd instance open
                        if (runFdtdDebug)
                        {
                            // Debug mode runs only the current object, which is the first in the
                            // list, then waits for a key and returns without closing the session,
                            // so the FDTD window stays open for inspection.
                            fdtd.eval("fdtdDebug = 1;");
                            fdtd.eval(analysisScript);
                            Console.WriteLine("debug entry: access the opened FDTD window");

                            Console.WriteLine("Press any key to kill process");
                            Console.ReadKey();
                            txt.Data = "Run in FDTD Debug mode; process was killed";
                            return;
                        }


                        // call analysis script
                        fdtd.eval(analysisScript);

                        // alert user that the FDTD environment setup and JSON file saving has completed successfully
                        Console.WriteLine("Finished Lumerical export of obj# " + objNumList[i]);

                    }
                    // Reached only when debug mode is off and every object has been processed.
                    fdtd.close();

                }



                txt.Data += "\nCompleted LSWM JSON export to:";
                txt.Data += "\n" + TheApplication.ZemaxDataDir + "\\DLL\\Diffractive\\" + outJson + "_N.json";
                txt.Data += "\n\nThe LSWM export parameter export log can be found at:";
                txt.Data += "\n" + rcwa_params_outFn + "N.json";

                return;


            }

        }

        

        /// <summary>
        /// Runs the dialog's message loop to completion, then its DialogResult selects what is
        /// saved. OK and Yes store the same values and differ only in the ExportToJson flag, and
        /// both ask the application to rerun the analysis when the dialog closes.
        /// </summary>
        static void ShowUserAnalysisSettings(IZOSAPI_Application TheApplication)
        {
            IUserAnalysisData TheUserAnalysisData = TheApplication.UserAnalysisData;
            ISettingsData TheUserSettings = TheUserAnalysisData.UserSettings;

            AnalysisSettingsForm form = new AnalysisSettingsForm();
            // Enter the message loop for the settings form.
            System.Windows.Forms.Application.Run(form);

            if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                TheUserSettings.SetBooleanValue(S_HaveSettingsBeenChosen, true);

                TheUserSettings.SetStringValue(S_objNum, form.objNums);
                TheUserSettings.SetIntegerValue(S_fspIndex, form.fspFileIndex);
                TheUserSettings.SetStringValue(S_fsp, form.fspFile);
                TheUserSettings.SetStringValue(S_outJson, form.outJson);

                TheUserSettings.SetStringValue(S_matPos, form.matPos);
                TheUserSettings.SetStringValue(S_matNeg, form.matNeg);
                TheUserSettings.SetBooleanValue(S_matUpperAir, form.matUpperAir);

                TheUserSettings.SetDoubleValue(S_minTheta, form.minTheta);
                TheUserSettings.SetDoubleValue(S_maxTheta, form.maxTheta);
                TheUserSettings.SetIntegerValue(S_numTheta, form.numTheta);
                TheUserSettings.SetDoubleValue(S_minPhi, form.minPhi);
                TheUserSettings.SetDoubleValue(S_maxPhi, form.maxPhi);
                TheUserSettings.SetIntegerValue(S_numPhi, form.numPhi);
                TheUserSettings.SetIntegerValue(S_waveModeIndex, form.waveModeIndex);

                TheUserSettings.SetStringValue(S_waveList, form.waveList);

                TheUserSettings.SetDoubleValue(S_minWave, form.minWave);
                TheUserSettings.SetDoubleValue(S_maxWave, form.maxWave);
                TheUserSettings.SetIntegerValue(S_numWave, form.numWave);

                TheUserSettings.SetBooleanValue(S_fdtdDebug, form.fdtdDebug);
                // make sure this value is false every time the settings is tweaked
                TheUserSettings.SetBooleanValue(S_ExportToJson, false);

                // Rerunning right away makes the analysis validate the new settings and show its
                // status; any result other than OK or Yes leaves stored settings untouched and
                // turns the rerun off.
                TheUserAnalysisData.RunAnalysisOnSettingsClosed = true;
            }
            else if (form.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // The Yes result comes from the export button; it stores the same settings as OK
                // and then arms the export flag.
                TheUserSettings.SetBooleanValue(S_HaveSettingsBeenChosen, true);

                TheUserSettings.SetStringValue(S_objNum, form.objNums);
                TheUserSettings.SetIntegerValue(S_fspIndex, form.fspFileIndex);
                TheUserSettings.SetStringValue(S_fsp, form.fspFile);
                TheUserSettings.SetStringValue(S_outJson, form.outJson);

                TheUserSettings.SetStringValue(S_matPos, form.matPos);
                TheUserSettings.SetStringValue(S_matNeg, form.matNeg);
                TheUserSettings.SetBooleanValue(S_matUpperAir, form.matUpperAir);

                TheUserSettings.SetDoubleValue(S_minTheta, form.minTheta);
                TheUserSettings.SetDoubleValue(S_maxTheta, form.maxTheta);
                TheUserSettings.SetIntegerValue(S_numTheta, form.numTheta);
                TheUserSettings.SetDoubleValue(S_minPhi, form.minPhi);
                TheUserSettings.SetDoubleValue(S_maxPhi, form.maxPhi);
                TheUserSettings.SetIntegerValue(S_numPhi, form.numPhi);
                TheUserSettings.SetIntegerValue(S_waveModeIndex, form.waveModeIndex);

                TheUserSettings.SetStringValue(S_waveList, form.waveList);

                TheUserSettings.SetDoubleValue(S_minWave, form.minWave);
                TheUserSettings.SetDoubleValue(S_maxWave, form.maxWave);
                TheUserSettings.SetIntegerValue(S_numWave, form.numWave);

                TheUserSettings.SetBooleanValue(S_fdtdDebug, form.fdtdDebug);

                // exportToJson should always default true if the export button is selected
                TheUserSettings.SetBooleanValue(S_ExportToJson, true);

                TheUserAnalysisData.RunAnalysisOnSettingsClosed = true;
            }
            else TheUserAnalysisData.RunAnalysisOnSettingsClosed = false;
        }

        static void FinishUserAnalysis(IZOSAPI_Application TheApplication)
        {
        }

        static void LogInfo(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Throws rather than returning, so the caller stops here and the message reaches the
        /// handler installed in Main.
        /// </summary>
        static void HandleError(string errorMessage)
        {
            throw new Exception(errorMessage);

        }

        /// <summary>
        /// Finds a Python DLL from PATH. The first entry containing "python" in any case is cut
        /// back to its first folder containing that word, so C:\Tools\Python\Python311\Scripts
        /// gives C:\Tools\Python\. For each allowed version it tries pythonXY.dll in that root and
        /// then in each direct subfolder, returning the first file found or an empty string.
        /// </summary>
        static string GetPythonPathFromEnvVar(string[] allowedVersions)
        {
            string[] paths = Environment.GetEnvironmentVariable("path").Split(';');
            string root_python = null;
            foreach (string path in paths)
                if (path.ToLower().Contains("python"))
                {
                    foreach (string path_split in path.Split('\\'))
                    {
                        if (path_split.ToLower().Contains("python"))
                        {
                            root_python += path_split + '\\';
                            break;
                        }
                        root_python += path_split + '\\';
                    }
                    break;
                }
            // Direct subfolders are listed once and reused for every version tried.
            string[] subDirs = Directory.GetDirectories(root_python);

            foreach (string version in allowedVersions)
            {
                // For version "310" this yields \python310.dll, appended to the root and to each
                // subfolder in turn.
                string modPath = '\\' + "python" + version + ".dll";
                string temp_file = root_python + modPath;

                if (File.Exists(temp_file))
                    return temp_file;

                foreach (string subDir in subDirs)
                {
                    temp_file = subDir + modPath;
                    if (File.Exists(temp_file))
                        return temp_file;
                }

            }
            return "";

        }

        /// <summary>
        /// Scans the install folders under a fixed Program Files path, in reverse of the order
        /// returned, and gives back the first api\python folder that contains lumapi.py, with a
        /// trailing backslash, or an empty string.
        /// </summary>
        static string GetLumapiPath()
        {
            string[] dirs = Directory.GetDirectories("C:\\Program Files\\Lumerical\\").Reverse().ToArray();

            foreach (string dir in dirs)
            {
                string modPath = dir + "\\api\\python\\";
                if (File.Exists(modPath + "lumapi.py"))
                    return modPath;
            }
            return "";

        }

        /// <summary>
        /// Returns a refractive index for a material string, or a negative code. An empty name or
        /// "-" gives 1, a number gives itself, and text whose first comma-separated part is a
        /// number gives that part, so "1.52,64" yields 1.52. Otherwise the string must be exactly
        /// material@catalog: a missing catalog or malformed string gives -1, an unknown material
        /// -2, and a wavelength outside the material's range -3.
        /// </summary>
        public static double GetIndex(IOpticalSystem TheSystem, string fullname, double wavelength)
        {
            if (fullname == "" || fullname == "-")
                return 1;
            if (double.TryParse(fullname, out double fullvalue))
                return fullvalue;
            if (double.TryParse(fullname.Split(',')[0], out double halfvalue))
                return halfvalue;

            string[] temp = fullname.Split('@');
            if (temp.Length != 2)
                return -1;

            string materialname = temp[0];
            string catalogname = temp[1];

            // The materials catalog tool is opened once and closed on each exit path below,
            // including the error returns.
            IMaterialsCatalog material_list = TheSystem.Tools.OpenMaterialsCatalog();
            bool catalog_exist = false;
            string[] list = material_list.GetAllCatalogs();
            foreach (string i in list)
            {
                // Catalogs are listed with their .AGF extension, so the bare catalog name from the
                // string is extended before comparing.
                if (i == catalogname + ".AGF")
                    catalog_exist = true;
            }
            if (!catalog_exist)
            {
                material_list.Close();
                return -1;
            }

            bool material_exist = false;
            // The catalog must be selected before its materials can be listed, and the material
            // must be selected before its wavelength bounds are read.
            material_list.SelectedCatalog = catalogname;
            string[] alllib = material_list.GetAllMaterials();
            foreach (string i in alllib)
            {
                if (i == materialname)
                    material_exist = true;
            }
            if (!material_exist)
            {
                material_list.Close();
                return -2;
            }
            material_list.SelectedMaterial = materialname;

            if (wavelength < material_list.MinimumWavelength || wavelength > material_list.MaximumWavelength)
            {
                material_list.Close();
                return -3;
            }

            // Create a new file for testing the index
            IOpticalSystem tempsystem = TheSystem.TheApplication.CreateNewSystem(SystemType.Sequential);
            // Add the catalog to the tempsystem so it can be found
            tempsystem.SystemData.MaterialCatalogs.AddCatalog(catalogname);
            // Set the material in the first surface to the desired material so the index can be computed
            tempsystem.LDE.GetSurfaceAt(1).Material = materialname;
            // check if the user input a specific wavelength for index testing
            if (wavelength != 0)
                tempsystem.SystemData.Wavelengths.GetWavelength(1).Wavelength = wavelength;
            else // if not, don't assign the wavelengths
            {
                // Use the original system to find the primary wavelength
                int prime_wavelength_number = 0;
                // A wavelength of 0 means the main system's primary wavelength is used, found by
                // scanning its 1-based wavelength list.
                for (int i = 1; i <= TheSystem.SystemData.Wavelengths.NumberOfWavelengths; i++)
                {
                    if (TheSystem.SystemData.Wavelengths.GetWavelength(i).IsPrimary)
                        prime_wavelength_number = i;
                }
                // Set the tempsystem wavelength to that of the original system's
                tempsystem.SystemData.Wavelengths.GetWavelength(1).Wavelength = TheSystem.SystemData.Wavelengths.GetWavelength(prime_wavelength_number).Wavelength;
            }

            // Get the index of refraction using the IRI operand
            double index = tempsystem.MFE.GetOperandValue(ZOSAPI.Editors.MFE.MeritOperandType.IRI, 1, 1, 0, 0, 0, 0, 0, 0);
            // close all the tools and settings opened
            material_list.Close();
            // The temporary sequential system exists only to evaluate the IRI operand for surface
            // 1 at wavelength 1, and it is closed without saving.
            tempsystem.Close(false);

            return index;
        }

        /// <summary>
        /// Turns a bare material name into material@catalog form for GetIndex. Catalogs already in
        /// use by the system are searched first and returned as listed; otherwise every catalog in
        /// the tool is scanned, and its last four characters (the .AGF extension) are dropped, so
        /// CAT.AGF gives CAT. If nothing matches, the name comes back unchanged, and GetIndex then
        /// returns -1 unless the name is empty, "-", numeric or already in that form.
        /// </summary>
        public static string searchcatalog(IOpticalSystem TheSystem, string request_matname)
        {
            string[] existingcatalogs = TheSystem.SystemData.MaterialCatalogs.GetCatalogsInUse();
            if (existingcatalogs.Length != 0)
            {
                foreach (string existingcatalog in existingcatalogs)
                {
                    if (existingcatalog != "")
                    {
                        string[] materials = TheSystem.SystemData.MaterialCatalogs.GetMaterialsInCatalog(existingcatalog);
                        if (materials.Length != 0)
                        {
                            foreach (string material in materials)
                            {
                                if (material == request_matname)
                                {
                                    return material + "@" + existingcatalog;
                                }
                            }
                        }
                    }
                }
            }

            // The tool is closed both before the early return on a match and before the fallback
            // return.
            IMaterialsCatalog material_list = TheSystem.Tools.OpenMaterialsCatalog();
            string[] catalogs = material_list.GetAllCatalogs();

            if (catalogs.Length != 0)
            {
                foreach (string catalog in catalogs)
                {
                    material_list.SelectedCatalog = catalog;
                    string[] allmat = material_list.GetAllMaterials();
                    foreach (string material in allmat)
                    {
                        if (material == request_matname)
                        {
                            material_list.Close();
                            return material + "@" + catalog.Substring(0, catalog.Length - 4);
                        }
                    }
                }
            }
            material_list.Close();
            return request_matname;

        }


    }

}
