/*
 * Command-line entry point that turns one CSV row into a solid model. It reads '-file <csv>' and
 * '-r <row>', starts the radf components and an empty part document with a view, and generates the
 * row's script through MsmParaParse.Process. It then runs the script command if that command's
 * status allows it. Three stopwatches time component loading, part start-up and modelling, and the
 * results go to AGM-output\TEMP\timer_cmd.log next to the CSV's folder.
 */
using SIDCmd;
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.Versioning;

using radf_cli;
using radf_acis_cli;
using radf_forcelink_cli;
using radf_js_cli;
using radf_modeling_cli;
using radf_sketch_cli;

namespace SIDCmd
{
    class Program
    {
        /// <summary>
        /// These static fields keep the component objects reachable for the whole run.
        /// </summary>
        public static RadfAppCli _radfAppCli;
        public static RadfAcisCli _radfAcisCli;
        public static RadfForcelinkCli _radfForceLinkCli;
        public static RadfJsCli _radfJsCli;
        public static RadfModelingCli _radfModelingCli;
        public static RadfSketchCli _radfSketchCli;
        static void Main(string[] args)
        {
            MsmLogger logger = new MsmLogger();

            string strInput = "";
            string strLog = "";
            int iRow = 0;
            int i = 0;
            // i tracks each argument's index so the value after a flag can be read. A flag given
            // as the last argument is ignored, a repeated flag keeps its last value, and a
            // non-numeric -r value makes int.Parse throw.
            foreach (string str in args)
            {
                if (str == "-file")
                {
					if (i + 1 < args.Length)
						strInput = args[i + 1];
				}
				else if (str == "-r")
				{
                    if (i + 1 < args.Length)
                        iRow = int.Parse(args[i + 1]);
                }

                i = i + 1;
            }

            // Without -file, no component is created and no log is written.
            if (strInput != "")
            {
                FileInfo file_info = new FileInfo(strInput);
                strLog = file_info.DirectoryName
                    + "\\..\\AGM-output\\TEMP\\timer_cmd.log";

                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                _radfAppCli = new RadfAppCli();
                _radfAcisCli = new RadfAcisCli();
                _radfForceLinkCli = new RadfForcelinkCli();
                _radfJsCli = new RadfJsCli();
                _radfModelingCli = new RadfModelingCli();
                _radfSketchCli = new RadfSketchCli();
                // This is the logger's first write, so it creates or truncates the log and each
                // run starts a fresh file. The write counts toward the first timing.
                logger.logging(strLog, "Init");
                stopWatch.Stop();
                TimeSpan ts1 = stopWatch.Elapsed;
                Stopwatch stopWatch1 = new Stopwatch();
                stopWatch1.Start();
				RadfDocCli radfDocCli = new RadfDocCli();
				radfDocCli.m_bCmd = true;
                if (radfDocCli != null)
                {
					radfDocCli.NewPartDocument();
				}

                IntPtr intPtr = new IntPtr(-1);
				RadfViewCli radfViewCli =
				new RadfViewCli(radfDocCli, "", "opengl", "", intPtr, IntPtr.Zero);
				radfViewCli.m_bCmd = true;
				radfViewCli.OnInitialUpdate();

                if (radfViewCli != null)
                {
					radfViewCli.OnActivateView(true);
				}

				RadfUtilityCli.RunCommand("cmd_acis_new_doc");
                logger.logging(strLog, "Start Part");
                stopWatch1.Stop();
                TimeSpan ts2 = stopWatch1.Elapsed;
                Stopwatch stopWatch2 = new Stopwatch();
                stopWatch2.Start();
                // Process runs before the script command's status is checked. An exception from
                // Process ends Main before the timing lines are logged.
                string partName = MsmParaParse.Process(strInput, iRow);
                RadfCommandStatusCli cmdStatus = 
				new RadfCommandStatusCli("cmd_run_msm_script");
                if (cmdStatus.IsStatusExacutable())
                {
                    RadfUtilityCli.RunCommand("cmd_run_msm_script");
                }
                stopWatch2.Stop();
                TimeSpan ts3 = stopWatch2.Elapsed;

                if (strLog != "")
                {
                    logger.logging(strLog, "Part Name : " + partName);
                    logger.logging(strLog, "Load dll : " + ts1.TotalMilliseconds.ToString() + "ms");
                    logger.logging(strLog, "Start Part : " + ts2.TotalMilliseconds.ToString() + "ms");
                    logger.logging(strLog, "Modeling : " + ts3.TotalMilliseconds.ToString() + "ms");
                }
            }
        }
    }
}
