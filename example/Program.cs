/*
 * Command-line driver that plays the designer host's part and picks its action by argument count:
 * one lists the cube models of the file, two prints the browse tree of the named cube model, and
 * five or more build a universe. UniverseBuilder is the single entry point for all three; the file
 * path and cube model are set on its ActiveProperties before the action runs. Progress percentages
 * are printed as they are reported. The exit code is 2 for bad usage, 1 for a failed build and 0
 * otherwise.
 */
using System;
using System.IO;

using BusinessObjects.Bridges.Common.Parser;
using BusinessObjects.Bridges.Common.DesignerSdkWrapper;
using BusinessObjects.Bridges.Plugin.Common.Tools;
using BusinessObjects.Bridges.Plugin.CWM.Olap.V1_0.UniverseBuilderInterface;

namespace Example
{
    /// <summary>
    /// Does the designer host's part: lists the cube models of a file, prints the browse tree of
    /// one, or builds a universe with the stand-in designer over the current folder.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Counts 1, 2 and 5 or more are accepted; 3 or 4 would leave the cube, universe or
            // connection missing. For example, five arguments build with Create, no replace and an
            // automatic save.
            if (args.Length == 0 || args.Length == 3 || args.Length == 4)
            {
                Console.WriteLine("usage: <file> [<cube model> [<cube> <universe> <connection> [UPDATE] [REPLACE] [MAN]]]");
                return 2;
            }

            UniverseBuilder oBuilder = new UniverseBuilder(new PathConfiguration());
            oBuilder.ActiveProperties.CWMOLAPFile = args[0];

            if (args.Length == 1)
            {
                DatabaseProviderCollection oCubeModels = oBuilder.getCubeModelList();
                if (oCubeModels.Count == 0)
                    Console.WriteLine("No cube model found.");
                foreach (DatabaseProvider oCubeModel in oCubeModels)
                    Console.WriteLine(oCubeModel.Name);
                return 0;
            }

            // The cube model name is used both for the tree and for the build.
            oBuilder.ActiveProperties.ActiveDatabase = args[1];

            if (args.Length == 2)
            {
                oBuilder.OnCompletedParseCWMOLAPFile += nPercent => Console.WriteLine("progress " + nPercent);
                oBuilder.createCWMOLAPTreeDataObjectForCreation();
                // The root comes back with no name and type Unknown, so printTree starts at its
                // children.
                printTree(oBuilder.CWMOLAPTreeDataObject, "");
                return 0;
            }

            BuildProperties oProperties = oBuilder.ActiveProperties;
            oProperties.ActiveCube = args[2];
            oProperties.UniverseName = args[3];
            oProperties.ActiveConnection = args[4];
            // The flags are searched only from index 5, so a cube, universe or connection
            // literally named UPDATE, REPLACE or MAN is not taken as a flag. The flags may come in
            // any order, and unknown words are ignored.
            oProperties.ActionType = Array.IndexOf(args, "UPDATE", 5) >= 0 ? BuildProperties.tActionType.UpdateUniverse
                                                                            : BuildProperties.tActionType.CreateUniverse;
            oProperties.ReplaceExistingUniverse = Array.IndexOf(args, "REPLACE", 5) >= 0;
            // The universe is saved unless MAN is given.
            oProperties.SaveUniverseAutomatically = Array.IndexOf(args, "MAN", 5) < 0;

            oBuilder.OnCompletedParseUniverse += nPercent => Console.WriteLine("progress " + nPercent);
            try
            {
                oBuilder.buildUniverse(new DesignerSdkStandIn(Directory.GetCurrentDirectory()));
            }
            catch (Exception e)
            {
                Console.WriteLine("build failed: " + e.GetType().Name);
                return 1;
            }

            if (oProperties.SaveUniverseAutomatically)
                Console.WriteLine(File.ReadAllText(oProperties.UniverseName + ".xml"));
            else
                Console.WriteLine("The universe was left open in the designer, unsaved.");
            return 0;
        }

        // One node a line as "Type Name", indented by depth; the root itself is not printed.
        private static void printTree(TreeDataObject oNode, string szIndent)
        {
            // Depth first: each child line is followed by its whole subtree, and each level adds
            // two spaces of indent.
            foreach (TreeDataObject oChild in oNode.ChildNodes)
            {
                Console.WriteLine(szIndent + oChild.Type + " " + oChild.Name);
                printTree(oChild, szIndent + "  ");
            }
        }
    }
}
