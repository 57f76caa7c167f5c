// Stand-in for OpticStudio's ZOS-API (ZOSAPI.dll and ZOSAPI_NetHelper.dll): a plain replacement that holds only
// what this plug-in calls, so that it builds and runs without OpticStudio. What OpticStudio would hold (its mode,
// data folder, installed material catalogs and primary system) is set through the public members below.
// The API licence is never valid here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZOSAPI.Analysis;
using ZOSAPI.Common;
using ZOSAPI.Editors;
using ZOSAPI.Editors.MFE;
using ZOSAPI.Editors.NCE;
using ZOSAPI.SystemData;
using ZOSAPI.Tools;

namespace ZOSAPI_NetHelper
{
    public static class ZOSAPI_Initializer
    {
        /// <summary>
        /// Initialize only checks that the folder returned by GetZemaxDirectory exists, and that
        /// folder is the one holding this stub assembly. The ZOS-API helper instead locates an
        /// OpticStudio installation and prepares its assemblies for loading.
        /// </summary>
        public static bool Initialize() => Directory.Exists(GetZemaxDirectory());

        public static string GetZemaxDirectory() => Path.GetDirectoryName(typeof(ZOSAPI_Initializer).Assembly.Location);
    }
}

namespace ZOSAPI
{
    public enum ZOSAPI_Mode { UserAnalysis, UserAnalysisSettings }

    public enum SystemType { Sequential, NonSequential }

    public class ZOSAPI_Connection
    {
        /// <summary>The one running OpticStudio, which every connection reaches.</summary>
        public static ZOSAPI_Application Running = new ZOSAPI_Application();

        public IZOSAPI_Application ConnectToApplication() => Running;
    }

    public interface IZOSAPI_Application
    {
        bool IsValidLicenseForAPI { get; }
        string LicenseStatus { get; }
        ZOSAPI_Mode Mode { get; }
        IOpticalSystem PrimarySystem { get; }
        IUserAnalysisData UserAnalysisData { get; }
        string ZemaxDataDir { get; }
        IOpticalSystem CreateNewSystem(SystemType mode);
    }

    public class ZOSAPI_Application : IZOSAPI_Application
    {
        public bool IsValidLicenseForAPI => false;
        public string LicenseStatus => "ZOS-API licence missing";
        public ZOSAPI_Mode Mode { get; set; }
        public IOpticalSystem PrimarySystem { get; set; }
        public IUserAnalysisData UserAnalysisData { get; set; } = new UserAnalysisData();
        public string ZemaxDataDir { get; set; }

        /// <summary>Installed material catalogs by name (without ".AGF").</summary>
        public Dictionary<string, List<CatalogMaterial>> Catalogs { get; } = new Dictionary<string, List<CatalogMaterial>>();

        public IOpticalSystem CreateNewSystem(SystemType mode) => new OpticalSystem(this, mode);
    }

    public interface IOpticalSystem
    {
        SystemType Mode { get; }
        string SystemFile { get; }
        SystemExplorer SystemData { get; }
        NonSeqEditor NCE { get; }
        LensDataEditor LDE { get; }
        OpticalSystemTools Tools { get; }
        MeritFunctionEditor MFE { get; }
        IZOSAPI_Application TheApplication { get; }
        void Close(bool saveIfNeeded);
    }

    public class OpticalSystem : IOpticalSystem
    {
        public OpticalSystem(ZOSAPI_Application application, SystemType mode)
        {
            TheApplication = application;
            Mode = mode;
            SystemData = new SystemExplorer(application);
            Tools = new OpticalSystemTools(application);
            MFE = new MeritFunctionEditor(this);
        }

        public SystemType Mode { get; set; }
        public string SystemFile { get; set; }
        public SystemExplorer SystemData { get; }
        public NonSeqEditor NCE { get; } = new NonSeqEditor();
        public LensDataEditor LDE { get; } = new LensDataEditor();
        public OpticalSystemTools Tools { get; }
        public MeritFunctionEditor MFE { get; }
        public IZOSAPI_Application TheApplication { get; }

        /// <summary>
        /// Close does nothing in this stub. In OpticStudio it closes the system and, when
        /// saveIfNeeded is true, first saves any unsaved changes.
        /// </summary>
        public void Close(bool saveIfNeeded) { }
    }
}

namespace ZOSAPI.Common
{
    public interface ISettingsData
    {
        bool GetBooleanValue(string name, out bool value);
        bool GetIntegerValue(string name, out int value);
        bool GetDoubleValue(string name, out double value);
        bool GetStringValue(string name, out string value);
        void SetBooleanValue(string name, bool value);
        void SetIntegerValue(string name, int value);
        void SetDoubleValue(string name, double value);
        void SetStringValue(string name, string value);
    }

    public class SettingsData : ISettingsData
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        bool Get<T>(string name, out T value)
        {
            bool found = values.TryGetValue(typeof(T).Name + ":" + name, out object stored);
            value = found ? (T)stored : default(T);
            return found;
        }

        void Set<T>(string name, T value) => values[typeof(T).Name + ":" + name] = value;

        public bool GetBooleanValue(string name, out bool value) => Get(name, out value);
        public bool GetIntegerValue(string name, out int value) => Get(name, out value);
        public bool GetDoubleValue(string name, out double value) => Get(name, out value);
        public bool GetStringValue(string name, out string value) => Get(name, out value);
        public void SetBooleanValue(string name, bool value) => Set(name, value);
        public void SetIntegerValue(string name, int value) => Set(name, value);
        public void SetDoubleValue(string name, double value) => Set(name, value);
        public void SetStringValue(string name, string value) => Set(name, value);
    }
}

namespace ZOSAPI.Analysis
{
    public interface IUserAnalysisData
    {
        ISettingsData UserSettings { get; }
        string WindowTitle { get; set; }
        bool RunAnalysisOnSettingsClosed { get; set; }
        UserTextData MakeText();
    }

    public class UserAnalysisData : IUserAnalysisData
    {
        public ISettingsData UserSettings { get; } = new SettingsData();
        public string WindowTitle { get; set; }
        public bool RunAnalysisOnSettingsClosed { get; set; }

        /// <summary>The text that the analysis window shows, once made.</summary>
        public UserTextData Text { get; private set; }

        public UserTextData MakeText() => Text = new UserTextData();
    }

    public class UserTextData
    {
        public string Data { get; set; }
    }
}

namespace ZOSAPI.SystemData
{
    public class SystemExplorer
    {
        internal SystemExplorer(ZOSAPI_Application application)
        {
            MaterialCatalogs = new MaterialCatalogs(application);
        }

        public Wavelengths Wavelengths { get; } = new Wavelengths();
        public MaterialCatalogs MaterialCatalogs { get; }
    }

    public class Wavelengths
    {
        /// <summary>A new system has one wavelength, 0.55 um, the primary one.</summary>
        public List<SystemWavelength> Items { get; } = new List<SystemWavelength> { new SystemWavelength { Wavelength = 0.55, IsPrimary = true } };

        public int NumberOfWavelengths => Items.Count;

        public SystemWavelength GetWavelength(int waveNumber) => Items[waveNumber - 1];
    }

    public class SystemWavelength
    {
        public double Wavelength { get; set; }
        public bool IsPrimary { get; set; }
    }

    public class MaterialCatalogs
    {
        readonly ZOSAPI_Application application;
        readonly List<string> inUse = new List<string>();

        internal MaterialCatalogs(ZOSAPI_Application application)
        {
            this.application = application;
        }

        public string[] GetCatalogsInUse() => inUse.ToArray();

        public string[] GetMaterialsInCatalog(string catalog) => application.Catalogs[catalog].Select(m => m.Name).ToArray();

        public bool AddCatalog(string catalog)
        {
            inUse.Add(catalog);
            return true;
        }

        internal CatalogMaterial Find(string material) => inUse.SelectMany(c => application.Catalogs[c]).First(m => m.Name == material);
    }

    /// <summary>A catalog material: its wavelength range (um) and Sellmeier coefficients.</summary>
    public class CatalogMaterial
    {
        public string Name { get; set; }
        public double MinimumWavelength { get; set; }
        public double MaximumWavelength { get; set; }
        public double[] K { get; set; }
        public double[] L { get; set; }

        /// <summary>n^2 = 1 + sum K_i w^2 / (w^2 - L_i)</summary>
        internal double IndexAt(double wavelength)
        {
            double w2 = wavelength * wavelength;
            return Math.Sqrt(1 + K.Select((k, i) => k * w2 / (w2 - L[i])).Sum());
        }
    }
}

namespace ZOSAPI.Editors
{
    public enum SolveType { Fixed, MaterialOffset, MaterialModel }

    public class EditorCell
    {
        readonly SolveData solve = new SolveData();

        public SolveData GetSolveData() => solve;
    }

    public class SolveData
    {
        public SolveType Type { get; set; }
    }

    public class LensDataEditor
    {
        // object, stop and image surface of a new system
        readonly LDERow[] surfaces = { new LDERow(), new LDERow(), new LDERow() };

        public LDERow GetSurfaceAt(int surfaceNumber) => surfaces[surfaceNumber];
    }

    public class LDERow
    {
        public string Material { get; set; } = "";
    }
}

namespace ZOSAPI.Editors.NCE
{
    public class NonSeqEditor
    {
        readonly List<NCERow> objects = new List<NCERow>();

        public NCERow AddObject()
        {
            NCERow row = new NCERow(objects.Count + 1);
            objects.Add(row);
            return row;
        }

        public NCERow GetObjectAt(int objectNumber) => objects[objectNumber - 1];
    }

    public class NCERow
    {
        internal NCERow(int objectNumber)
        {
            ObjectNumber = objectNumber;
        }

        public int ObjectNumber { get; }
        public string Material { get; set; } = "";
        public EditorCell MaterialCell { get; } = new EditorCell();
        public ObjectDiffraction DiffractionData { get; } = new ObjectDiffraction();
    }

    public class ObjectDiffraction
    {
        public bool IsDiffractionAvailable { get; set; }
        public double[] ReflectParameters { get; set; } = new double[0];

        public double GetReflectParameterValue(int parameter) => ReflectParameters[parameter];
    }
}

namespace ZOSAPI.Editors.MFE
{
    public enum MeritOperandType { IRI }

    public class MeritFunctionEditor
    {
        readonly OpticalSystem system;

        internal MeritFunctionEditor(OpticalSystem system)
        {
            this.system = system;
        }

        /// <summary>IRI: the index of surface <paramref name="int1"/>'s material at system wavelength <paramref name="int2"/>.</summary>
        public double GetOperandValue(MeritOperandType type, int int1, int int2, double data1, double data2, double data3, double data4, double data5, double data6)
        {
            // This stub ignores the operand type and all six data arguments. It always returns an
            // index computed with the Sellmeier formula in IndexAt. OpticStudio instead evaluates
            // whichever operand is passed, with its arguments, and uses each material's own
            // dispersion formula.
            string material = system.LDE.GetSurfaceAt(int1).Material;
            return system.SystemData.MaterialCatalogs.Find(material).IndexAt(system.SystemData.Wavelengths.GetWavelength(int2).Wavelength);
        }
    }
}

namespace ZOSAPI.Tools
{
    public class OpticalSystemTools
    {
        readonly ZOSAPI_Application application;

        internal OpticalSystemTools(ZOSAPI_Application application)
        {
            this.application = application;
        }

        public IMaterialsCatalog OpenMaterialsCatalog() => new MaterialsCatalog(application.Catalogs);
    }

    public interface IMaterialsCatalog
    {
        string[] GetAllCatalogs();
        string SelectedCatalog { get; set; }
        string[] GetAllMaterials();
        string SelectedMaterial { get; set; }
        double MinimumWavelength { get; }
        double MaximumWavelength { get; }
        void Close();
    }

    public class MaterialsCatalog : IMaterialsCatalog
    {
        readonly Dictionary<string, List<CatalogMaterial>> installed;
        string catalog;

        internal MaterialsCatalog(Dictionary<string, List<CatalogMaterial>> installed)
        {
            this.installed = installed;
        }

        public string[] GetAllCatalogs() => installed.Keys.Select(c => c + ".AGF").ToArray();

        public string SelectedCatalog
        {
            get => catalog;
            set => catalog = value.EndsWith(".AGF") ? value.Remove(value.Length - 4) : value;
        }

        public string[] GetAllMaterials() => installed[catalog].Select(m => m.Name).ToArray();

        public string SelectedMaterial { get; set; }

        CatalogMaterial Material => installed[catalog].First(m => m.Name == SelectedMaterial);

        public double MinimumWavelength => Material.MinimumWavelength;
        public double MaximumWavelength => Material.MaximumWavelength;

        /// <summary>
        /// Close does nothing in this stub. In OpticStudio it closes the Materials Catalog tool,
        /// and it must be called before another tool can be opened on the system.
        /// </summary>
        public void Close() { }
    }
}
