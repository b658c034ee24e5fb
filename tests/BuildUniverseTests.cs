using System.Collections.Generic;
using System.IO;
using System.Xml;

using BusinessObjects.Bridges.Common.DesignerSdkWrapper;
using BusinessObjects.Bridges.Plugin.Common.Tools.Exceptions;
using BusinessObjects.Bridges.Plugin.CWM.Olap.V1_0.UniverseBuilderInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Creating or updating a universe from the sample's cubes, with the stand-in designer over a
    /// new folder.
    /// </summary>
    public class BuildUniverseTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder. The
        /// checks that the folder is empty rely on this.
        /// </summary>
        private readonly string m_szFolder = Directory.CreateTempSubdirectory().FullName;

        private UniverseBuilder newBuilder(string szCube, BuildProperties.tActionType action, bool bReplace, string szConnection)
        {
            // The shared helper sets only the file; the universe name is fixed so that
            // savedUniverse knows which file to load.
            UniverseBuilder oBuilder = CubeModelTests.newBuilder(CubeModelTests.SampleFile);
            oBuilder.ActiveProperties.ActiveCube = szCube;
            oBuilder.ActiveProperties.UniverseName = "Sales";
            oBuilder.ActiveProperties.ActiveConnection = szConnection;
            oBuilder.ActiveProperties.ActionType = action;
            oBuilder.ActiveProperties.ReplaceExistingUniverse = bReplace;
            return oBuilder;
        }

        private void build(UniverseBuilder oBuilder)
        {
            oBuilder.buildUniverse(new DesignerSdkStandIn(m_szFolder));
        }

        // The saved universe, one "Class: Object/type ..." entry a class, and its connection.
        private string savedUniverse()
        {
            XmlDocument oUniverse = new XmlDocument();
            oUniverse.Load(Path.Combine(m_szFolder, "Sales.xml"));
            // The text starts with the connection, followed by "|Class:" for each class and "
            // Object/type" for each object. For example: "Warehouse|Time: Year/Dimension|Measures:
            // Revenue/Measure".
            string szText = oUniverse.DocumentElement.GetAttribute("connection");
            foreach (XmlElement oClass in oUniverse.DocumentElement.ChildNodes)
            {
                szText += "|" + oClass.GetAttribute("name") + ":";
                foreach (XmlElement oObject in oClass.ChildNodes)
                    szText += " " + oObject.GetAttribute("name") + "/" + oObject.GetAttribute("type");
            }
            return szText;
        }

        [Fact]
        public void CreatesAndSavesTheUniverseOfTheChosenCube()
        {
            UniverseBuilder oBuilder = newBuilder("SalesCube", BuildProperties.tActionType.CreateUniverse, false, "Warehouse");
            List<int> oProgress = new List<int>();
            oBuilder.OnCompletedParseUniverse += nPercent => oProgress.Add(nPercent);

            build(oBuilder);

            // The dimension classes come in association order, and Measures comes last for the
            // cube.
            Assert.Equal("Warehouse|Time: Year/Dimension Month/Dimension|Measures: Revenue/Measure", savedUniverse());
            // Only these three percentages are reported for a build.
            Assert.Equal(new[] { 5, 50, 100 }, oProgress);
        }

        [Fact]
        public void AnUpdateMergesIntoTheUniverseAndReplaceStartsItAfresh()
        {
            build(newBuilder("SalesCube", BuildProperties.tActionType.CreateUniverse, false, "Warehouse"));

            // Without replace, the existing file is opened and merged into. Time and its levels
            // already exist and are skipped. Quantity joins the existing Measures class, and
            // Product is appended after it. The connection stays Warehouse because only
            // newUniverse writes it.
            build(newBuilder("StockCube", BuildProperties.tActionType.UpdateUniverse, false, "Other"));
            Assert.Equal("Warehouse|Time: Year/Dimension Month/Dimension|Measures: Revenue/Measure Quantity/Measure"
                       + "|Product: Category/Dimension", savedUniverse());

            // Replace starts a new universe, so it takes the connection Other and only StockCube's
            // classes, in StockCube's order.
            build(newBuilder("StockCube", BuildProperties.tActionType.UpdateUniverse, true, "Other"));
            Assert.Equal("Other|Product: Category/Dimension|Time: Year/Dimension Month/Dimension|Measures: Quantity/Measure",
                         savedUniverse());
        }

        [Fact]
        public void AnEmptyCubeBuildsEveryCubeOfTheFile()
        {
            // Every cube of every cube model is built in file order. Measures is created by the
            // first cube, so measures from later cubes join it, and later dimension classes such
            // as Product follow it. Only the tail of the string is checked.
            build(newBuilder("", BuildProperties.tActionType.CreateUniverse, false, "Warehouse"));

            Assert.EndsWith("|Measures: Revenue/Measure Quantity/Measure Budget/Measure|Product: Category/Dimension",
                            savedUniverse());
        }

        [Fact]
        public void AManualSaveLeavesTheUniverseUnsaved()
        {
            UniverseBuilder oBuilder = newBuilder("SalesCube", BuildProperties.tActionType.CreateUniverse, false, "Warehouse");
            // The build is left unsaved, so saveUniverse is never called and no file appears.
            oBuilder.ActiveProperties.SaveUniverseAutomatically = false;

            build(oBuilder);

            Assert.Empty(Directory.GetFiles(m_szFolder));
        }

        [Fact]
        public void AnUnknownCubeAnInvalidFileAndAnUpdateOfNoUniverseThrow()
        {
            // A null designer shows that the first two are refused before the designer is touched.
            UniverseBuilder oUnknownCube = newBuilder("NoSuchCube", BuildProperties.tActionType.CreateUniverse, false, "Warehouse");
            Assert.Throws<ValueDoesntExistException>(() => oUnknownCube.buildUniverse(null));

            UniverseBuilder oInvalidFile = newBuilder("SalesCube", BuildProperties.tActionType.CreateUniverse, false, "Warehouse");
            // The missing file leaves RootNode null, which createUniverse refuses with
            // InvalidInputException.
            oInvalidFile.ActiveProperties.CWMOLAPFile = Path.Combine(m_szFolder, "missing.xml");
            Assert.Throws<InvalidInputException>(() => oInvalidFile.buildUniverse(null));

            // The folder is empty, so openUniverse returns false, and an update without a universe
            // throws before anything is written.
            Assert.Throws<KeyDoesntExistException>(() => build(newBuilder("SalesCube", BuildProperties.tActionType.UpdateUniverse,
                                                                          false, "Warehouse")));
            Assert.Empty(Directory.GetFiles(m_szFolder));
        }
    }
}
