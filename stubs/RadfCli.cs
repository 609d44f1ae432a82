// Stand-in for the CAD modelling engine's radf_cli assembly, which is not in this repository.
// It keeps the script path it is given and names each command it is asked to run; it runs no
// script and writes no model files.
using System;

namespace radf_cli
{
    public class RadfAppCli
    {
    }

    public class RadfDocCli
    {
        public bool m_bCmd;

        public void NewPartDocument()
        {
        }
    }

    public class RadfViewCli
    {
        public bool m_bCmd;

        public RadfViewCli(RadfDocCli doc, string title, string renderer, string option, IntPtr handle, IntPtr parent)
        {
        }

        public void OnInitialUpdate()
        {
        }

        public void OnActivateView(bool activate)
        {
        }
    }

    public class RadfCommandStatusCli
    {
        public RadfCommandStatusCli(string command)
        {
        }

        /// <summary>
        /// True once a script path has been stored.
        /// </summary>
        public bool IsStatusExacutable()
        {
            return RadfUtilityCli.scriptPath != null;
        }
    }

    public static class RadfUtilityCli
    {
        internal static string scriptPath;

        public static void SetMisumiJScriptPath(string path)
        {
            scriptPath = path;
        }

        /// <summary>
        /// Writes one line naming the command, and for cmd_run_msm_script the stored script path.
        /// </summary>
        public static void RunCommand(string command)
        {
            if (command == "cmd_run_msm_script")
            {
                Console.WriteLine(command + " " + scriptPath);
            }
            else
            {
                Console.WriteLine(command);
            }
        }
    }
}
