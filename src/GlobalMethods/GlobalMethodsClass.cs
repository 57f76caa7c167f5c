/*
 * Parses comma-separated text into integer lists, where a token may be an inclusive range, or into
 * double lists, and builds evenly spaced number sequences as an array or a list. The methods keep
 * no shared state and can be called in any order. Integer parsing stops at the first bad token,
 * shows a message box and returns an empty list; otherwise it logs the numbers to the console.
 * Both spacing methods share the same rules and produce the same values.
 */
using Python.Runtime;
using System.Collections.Generic;
using System;
using ZOSAPI;
using ZOSAPI.Analysis;
using ZOSAPI.SystemData;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace GlobalMethods
{
    public static class GlobalMethodsClass
    {
        public static List<int> ParseStringToIntList(string str)
        {
            List<int> lst = new List<int>();

            // split by comma
            string[] tokens = str.Split(',');

            foreach (string token in tokens)
            {
                // A leading minus also lands here, so "-5" splits into an empty part and fails as
                // an invalid format.
                if (token.Contains("-"))
                {
                    string[] parts = token.Split('-');
                    if (parts.Length != 2 || !int.TryParse(parts[0], out int start) || !int.TryParse(parts[1], out int end))
                    {
                        MessageBox.Show("Invalid format: " + token);
                        return new List<int>();
                    }

                    if (start > end)
                    {
                        MessageBox.Show("Invalid range: " + token);
                        return new List<int>();
                    }

                    // Both ends are included, so "3-5" adds 3, 4 and 5.
                    for (int i = start; i <= end; i++)
                    {
                        lst.Add(i);
                    }
                }
                else
                {
                    // The default integer parse allows surrounding whitespace, so "1, 2" is
                    // accepted.
                    if (!int.TryParse(token, out int singleNum))
                    {
                        MessageBox.Show("Invalid format: " + token);
                        return new List<int>();
                    }
                    lst.Add(singleNum);
                }
            }
            // At this point the list holds at least one number, because every token either adds
            // one or returns early, so trimming the final ", " is always possible.
            string objNumString = "";
            foreach (int i in lst)
            {
                objNumString += i.ToString() + ", ";
            }
            Console.WriteLine("Analyzing objects [" + objNumString.Remove(objNumString.Length - 2) + "]");

            return lst;
        }
        public static List<double> ParseStringToDoubleList(string str)
        {
            List<double> lst = new List<double>();

            string[] tokens = str.Split(',');

            foreach (string token in tokens)
            {
                // Unlike the integer parser, a bad token returns an empty list silently, with no
                // message box.
                if (!double.TryParse(token, out double singleNum))
                {
                    return new List<double>();
                }
                lst.Add(singleNum);
            }
            return lst;
        }

        public static double[] linspaceDouble(double startval, double endval, int steps)
        {
            // Near-equal endpoints or a single step give one value, and this also avoids dividing
            // by zero when steps is 1.
            if (Math.Abs(startval - endval) < 0.000001 || steps == 1)
            {
                return new double[] { startval };
            }
            // For 0 to 1 with 5 steps, the interval is 0.25, giving 0, 0.25, 0.5, 0.75 and 1.
            double interval = (endval - startval) / (steps - 1); // Compute the interval between values
            return Enumerable.Range(0, steps).Select(val => startval + (val * interval)).ToArray(); ; // Generate the range of numbers
        }
        public static List<double> linspaceList(double startval, double endval, int steps)
        {
            List<double> lst = new List<double>();
            if (Math.Abs(startval - endval) < 0.000001 || steps == 1)
            {
                lst.Add(startval);
                return lst;
            }
            double interval = (endval - startval) / (steps - 1); ; // this allows for negative direction linspaces
            for (int i = 0; i < steps; i++)
            {
                lst.Add(startval + (i * interval));
            }
            return lst;
        }

    }
}
