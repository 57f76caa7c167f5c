/*
 * Holds grating, angle, wavelength and material settings as a flat record of public read-write
 * properties, with no logic, so unset strings and arrays stay null and numbers stay zero.
 */
using ZOSAPI;
using ZOSAPI.Analysis;

using Python.Runtime;
using System.Text.Json;
using System.Security.Policy;

namespace CSharpUserAnalysisApplication
{
    public class GratingData
    {
        public string fspFn { get; set; }
        public string jsonFn { get; set; }
        /// <summary>
        /// Each sweep is given as a minimum, a maximum and an integer count; nothing here checks
        /// that the minimum is below the maximum or that the count is positive.
        /// </summary>
        public double minTheta { get; set; }
        public double maxTheta { get; set; }
        public int numTheta { get; set; }

        public double minPhi { get; set; }
        public double maxPhi { get; set; }
        public int numPhi { get; set; }

        public string waveMode { get; set; }
        public double minWave { get; set; }
        public double maxWave { get; set; }
        public int numWave { get; set; }
        public int objNum { get; set; }
        public string matPos { get; set; }
        public string matNeg { get; set; }

        /// <summary>
        /// These three arrays are separate references with no enforced length relation, so readers
        /// must check lengths themselves.
        /// </summary>
        public double[] sampleWavelengths { get; set; }
        public double[] nPos { get; set; }
        public double[] nNeg { get; set; }

        public double periodX { get; set; }
        public double periodY { get; set; }
        public int maxOrderX { get; set; }
        public int maxOrderY { get; set; }

        public double[] gratingParams { get; set; }
        public double layer { get; set; }
        public double rotateGrating { get; set; }
        /// <summary>
        /// These settings are typed double, so fractional or negative values are held unchanged,
        /// without rounding or range checks.
        /// </summary>
        public double Interpolation { get; set; }
        public double errorLog { get; set; }
        public double orderFilterFileNum { get; set; }
        public double stochasticMode { get; set; }
        public double interpPreSampling { get; set; }
        public double faster2dOutcoupling { get; set; }
        public double hasMetalInGrating { get; set; }
        public double latticeVectorAngle { get; set; }
    }
}
