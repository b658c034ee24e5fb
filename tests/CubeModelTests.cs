/*
 * Tests for listing the cube models of a file and building the browse tree of one, through
 * UniverseBuilder. Both rely on Sales.xml beside the test assembly: its schemas SalesModel and
 * FinanceModel, and SalesModel's cubes SalesCube and StockCube. newBuilder is shared with
 * BuildUniverseTests. The tree tests flatten the tree into one string, so that names, types, depth
 * and order are all checked in one assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BusinessObjects.Bridges.Common.Parser;
using BusinessObjects.Bridges.Plugin.Common.Tools;
using BusinessObjects.Bridges.Plugin.CWM.Olap.V1_0.UniverseBuilderInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Listing the cube models of a file and building the browse tree of one.
    /// </summary>
    public class CubeModelTests
    {
        /// <summary>
        /// The file must be copied to the output folder; every expected name below comes from its
        /// content.
        /// </summary>
        public static readonly string SampleFile = Path.Combine(AppContext.BaseDirectory, "Sales.xml");

        public static UniverseBuilder newBuilder(string szFile)
        {
            UniverseBuilder oBuilder = new UniverseBuilder(new PathConfiguration());
            oBuilder.ActiveProperties.CWMOLAPFile = szFile;
            return oBuilder;
        }

        [Fact]
        public void ListsTheCubeModelsOfTheSampleInFileOrder()
        {
            DatabaseProviderCollection oCubeModels = newBuilder(SampleFile).getCubeModelList();

            // Both schemas are listed in file order, each with the type CubeModel.
            Assert.Equal(2, oCubeModels.Count);
            Assert.Equal("SalesModel", oCubeModels[0].Name);
            Assert.Equal("FinanceModel", oCubeModels[1].Name);
            Assert.Equal(DatabaseProvider.tProviderType.CubeModel, oCubeModels[1].Type);
        }

        [Fact]
        public void AMissingFileAFileThatIsNotXmlAndXmlThatIsNotXmiGiveAnEmptyList()
        {
            string szNotXml = Path.GetTempFileName();
            string szNotXmi = Path.GetTempFileName();
            File.WriteAllText(szNotXml, "cube models, but not XML");
            // The prefixes are declared so the text parses as XML. The root is Model rather than
            // XMI, so the document is marked invalid even though the path below it matches.
            File.WriteAllText(szNotXmi, "<Model xmlns:CWM='c' xmlns:CWMOLAP='o'><XMI.content><CWM:Package><CWM:Namespace.ownedElement>"
                                      + "<CWMOLAP:Schema name='S'/></CWM:Namespace.ownedElement></CWM:Package></XMI.content></Model>");

            // The three cases fail at different points: the missing file raises an IOException and
            // the non-XML file an XmlException, both caught in CWMDocument; the wrong root makes
            // the document invalid. All three give an empty list.
            Assert.Empty(newBuilder(Path.Combine(AppContext.BaseDirectory, "missing.xml")).getCubeModelList());
            Assert.Empty(newBuilder(szNotXml).getCubeModelList());
            Assert.Empty(newBuilder(szNotXmi).getCubeModelList());
        }

        [Fact]
        public void BuildsTheTreeOfTheFirstCubeModelWithItsProgressAndTheSameTreeTwice()
        {
            UniverseBuilder oBuilder = newBuilder(SampleFile);
            oBuilder.ActiveProperties.ActiveDatabase = "SalesModel";
            List<int> oProgress = new List<int>();
            oBuilder.OnCompletedParseCWMOLAPFile += nPercent => oProgress.Add(nPercent);
            // Each cube lists its dimensions in association order; StockCube names Product before
            // Time. Time appears under both cubes because both cubes' associations name it.
            string szExpected = "CubeModel SalesModel| Cube SalesCube|  Dimension Time|   Level Year|   Level Month|  Measure Revenue|"
                              + " Cube StockCube|  Dimension Product|   Level Category|  Dimension Time|   Level Year|   Level Month|"
                              + "  Measure Quantity|";

            oBuilder.createCWMOLAPTreeDataObjectForCreation();
            Assert.Equal(szExpected, flatten(oBuilder.CWMOLAPTreeDataObject, ""));
            // The tree build reports five percentages, against three for a universe build.
            Assert.Equal(new[] { 5, 30, 50, 70, 100 }, oProgress);

            // A second call gives the same tree, without a duplicate CubeModel node, so the tree
            // is not kept between calls.
            oBuilder.createCWMOLAPTreeDataObjectForCreation();
            Assert.Equal(szExpected, flatten(oBuilder.CWMOLAPTreeDataObject, ""));
        }

        [Fact]
        public void ACubeModelNameThatTheFileLacksGivesAnEmptyTree()
        {
            UniverseBuilder oBuilder = newBuilder(SampleFile);
            oBuilder.ActiveProperties.ActiveDatabase = "NoSuchModel";

            oBuilder.createCWMOLAPTreeDataObjectForCreation();

            // parseXmlFile adds nothing for an unmatched name, so the root is left childless.
            Assert.Empty(oBuilder.CWMOLAPTreeDataObject.ChildNodes);
        }

        // Every node below the root, depth first, as "Type Name|" indented by depth.
        private static string flatten(TreeDataObject oNode, string szIndent)
        {
            // Each node ends with "|", and each level of depth adds one space. For example:
            // "CubeModel SalesModel| Cube SalesCube|".
            string szNodes = "";
            foreach (TreeDataObject oChild in oNode.ChildNodes)
                szNodes += szIndent + oChild.Type + " " + oChild.Name + "|" + flatten(oChild, szIndent + " ");
            return szNodes;
        }
    }
}
