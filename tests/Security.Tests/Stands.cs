using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The jobs share MainUnit's static fields, the signing tool's port and the platform's state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace demo.Tests
{
    /// <summary>
    /// What the tests share: the checkout's folders, parameter files and a wait for a condition.
    /// </summary>
    internal static class Stands
    {
        public static readonly string Root = findRoot();
        public static readonly string ServiceUrl = "http://127.0.0.1:18561/api";

        private static string findRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a parameter file whose root carries the given attributes.
        /// </summary>
        public static string ParameterFile(string ADir, string AAttributes)
        {
            string file = Path.Combine(ADir, Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<param " + AAttributes + " />");
            return file;
        }

        /// <summary>
        /// Runs the program as its user would, with one parameter file.
        /// </summary>
        public static void RunProgram(string AFile)
        {
            typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { new[] { AFile } });
        }

        /// <summary>
        /// The window as Program.Main makes it. With no message loop in a test, its awaits go on
        /// in the test's own context: Mono ties a window's context to the first thread that made one.
        /// </summary>
        public static Form1 NewForm()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            return new Form1();
        }

        /// <summary>
        /// Waits up to 20 seconds for the condition.
        /// </summary>
        public static bool WaitFor(Func<bool> ACondition)
        {
            for (int i = 0; i < 100 && !ACondition(); i++)
            {
                Thread.Sleep(200);
            }
            return ACondition();
        }

        public static object Field(object AForm, string AName)
        {
            return AForm.GetType().GetField(AName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AForm);
        }

        public static void Invoke(object AForm, string AName)
        {
            AForm.GetType().GetMethod(AName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(AForm, new object[] { null, EventArgs.Empty });
        }
    }
}
