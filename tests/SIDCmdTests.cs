/*
 * Checks that each CSV row becomes one generated script and that a full run through the entry
 * point writes that script and a step log. Each test builds its own folder tree with Layout, runs
 * MsmParaParse.Process or the assembly entry point on the CSV, then reads the output back from
 * JS-generated or AGM-output/TEMP. Root and Script find those outputs from the CSV path alone, so
 * the CSV must sit one folder below the tree's root.
 */
using SIDCmd;
using System;
using System.IO;
using Xunit;

namespace SIDCmd.Tests
{
    public class SIDCmdTests
    {
        /// <summary>
        /// Makes the folder layout the program works in under a new temp folder, writes the CSV
        /// to csv/parts.csv and each (path, text) pair of files, and returns the CSV's path.
        /// </summary>
        static string Layout(string csv, params string[] files)
        {
            // A random folder name gives each test its own tree, so no test sees another's files.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string dir in new[] { "csv", "JS-base", "JS-alter", "JS-generated", "AGM-output/TEMP" })
            {
                Directory.CreateDirectory(Path.Combine(root, dir));
            }
            // Items are read as (path, text) pairs; an odd last item has no partner and is
            // skipped.
            for (int i = 0; i + 1 < files.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(root, files[i]), files[i + 1]);
            }
            string csvPath = Path.Combine(root, "csv", "parts.csv");
            File.WriteAllText(csvPath, csv);
            return csvPath;
        }

        static string Root(string csvPath)
        {
            // For root/csv/parts.csv, two directory steps up give root.
            return Path.GetDirectoryName(Path.GetDirectoryName(csvPath));
        }

        static string Script(string csvPath, int row)
        {
            // The name Process returns is the name of the .js file it wrote, which is why the path
            // can be built from it.
            string partName = MsmParaParse.Process(csvPath, row);
            return File.ReadAllText(Path.Combine(Root(csvPath), "JS-generated", partName + ".js"));
        }

        [Fact]
        public void WholeRunWritesScriptAndLog()
        {
            string csv = Layout("partnumber,modelingTempletFileName\nP-1,none\nP-2,none\n");

            // The arguments go in as one array element because Main takes a single string[]; "-r
            // 1" picks the second data row, so P-2 is expected.
            typeof(MsmLogger).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-file", csv, "-r", "1" } });

            Assert.True(File.Exists(Path.Combine(Root(csv), "JS-generated", "P-2.js")));
            string[] log = File.ReadAllLines(Path.Combine(Root(csv), "AGM-output", "TEMP", "timer_cmd.log"));
            // The first three log lines are fixed text; the next three are checked only by their
            // prefixes.
            Assert.Equal(new[] { "Init", "Start Part", "Part Name : P-2" }, new[] { log[0], log[1], log[2] });
            Assert.StartsWith("Load dll : ", log[3]);
            Assert.StartsWith("Start Part : ", log[4]);
            Assert.StartsWith("Modeling : ", log[5]);
        }

        [Fact]
        public void ProcessWritesVariablesThenBaseAlterAndSaveLines()
        {
            string csv = Layout("partnumber,modelingTempletFileName,Note\nP-9,none,it's \"q\"\n");

            Assert.Equal("P-9", MsmParaParse.Process(csv, 0));
            string script = File.ReadAllText(Path.Combine(Root(csv), "JS-generated", "P-9.js"));

            // Variables follow header order, and the quote and double quote in Note each gain a
            // backslash inside the single-quoted value.
            Assert.Contains("//variable\nvar partnumber = 'P-9';\nvar modelingTempletFileName = 'none';\n"
                + "var Note = 'it\\'s \\\"q\\\"';\n//base\n//alter\nAGM.Modelling.SaveSat(\"", script);
            Assert.Contains("P-9.sat\", 16);\nAGM.Modelling.ExportFile(\"", script);
            Assert.EndsWith("P-9.step\");", script);
        }

        [Fact]
        public void PartNumberPieceSetsMappedColumnOfItsRow()
        {
            // Row 1 holds W=5 but part number B-L10, and the test expects W to come out as 10.
            string csv = Layout("partnumber,modelingTempletFileName,W,W/L\nA-L7,none,5,0\nB-L10,none,5,0\n");

            string script = Script(csv, 1);

            Assert.Contains("var W = '10';", script);
        }

        [Fact]
        public void BaseTemplateLoadScriptLinesPointAtLibrary()
        {
            string csv = Layout("partnumber,modelingTempletFileName\nP-1,block\n",
                "JS-base/block.js", "AGM.Document.LoadScript(\"Feature3D.js\");\nAGM.Document.LoadScript(\"Feature2D.js\");\nvar x = 1;\n");
            // The expected library folder is the csv folder plus ..\JS-library\, with every
            // backslash turned into a forward slash.
            string library = (Path.GetDirectoryName(csv) + "\\..\\JS-library\\").Replace("\\", "/");

            string script = Script(csv, 0);

            Assert.Contains("//base\nAGM.Document.LoadScript(\"" + library + "Feature3D.js\");\n"
                + "AGM.Document.LoadScript(\"" + library + "Feature2D.js\");\nvar x = 1;\n//alter\n", script);
        }

        [Fact]
        public void AlterColumnsPickPiecesOnlyForCValues()
        {
            // Row 0 holds C1 and C2, so hole_C1.js and H_C2.js should be used; row 1 holds N and
            // X, so hole_N.js exists but must stay out.
            string csv = Layout("partnumber,modelingTempletFileName,H,hole_alter,H_alter\nP-1,none,15,C1,C2\nP-2,none,20,N,X\n",
                "JS-alter/hole_C1.js", "var hole1 = 1;\n",
                "JS-alter/H_C2.js", "var h2 = 2;\n",
                "JS-alter/hole_N.js", "var notPicked = 1;\n");

            string chosen = Script(csv, 0);
            string other = Script(csv, 1);

            Assert.Contains("var H = '15';", chosen);
            // The H_C2 piece is expected before the hole_C1 piece, the reverse of the column
            // order.
            Assert.Contains("//alter\nvar h2 = 2;\nvar hole1 = 1;\n", chosen);
            Assert.Contains("var H = '20';", other);
            Assert.Contains("//alter\nAGM.Modelling.SaveSat", other);
        }

        [Fact]
        public void ProcessRefusesBadHeaderAndPathInPartNumber()
        {
            // A header starting with a digit and a part number holding a slash are each expected
            // to throw.
            string badHeader = Layout("partnumber,modelingTempletFileName,1st\nP-1,none,5\n");
            string badPart = Layout("partnumber,modelingTempletFileName\nA/B,none\n");

            Assert.Throws<FormatException>(() => MsmParaParse.Process(badHeader, 0));
            Assert.Throws<ArgumentException>(() => MsmParaParse.Process(badPart, 0));
            // A refused part number must leave no script behind.
            Assert.Empty(Directory.GetFiles(Path.Combine(Root(badPart), "JS-generated")));
        }
    }
}
