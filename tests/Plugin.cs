using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Xunit;
using ZOSAPI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zmx_LswmJsonExport.Tests
{
    /// <summary>Calls the plug-in's Program the way its Main does, against a stand-in OpticStudio.</summary>
    static class Plugin
    {
        static readonly Type Program = typeof(CSharpUserAnalysisApplication.AnalysisSettingsForm).Assembly.GetType("CSharpUserAnalysisApplication.Program");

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

        public static ZOSAPI_Application NewApplication()
        {
            ZOSAPI_Application app = new ZOSAPI_Application();
            ZOSAPI_Connection.Running = app;
            return app;
        }
    }
}
