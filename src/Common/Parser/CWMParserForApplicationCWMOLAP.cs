using System.Xml;

namespace BusinessObjects.Bridges.Common.Parser
{
    /// <summary>
    /// Fills the browse tree of one cube model: its cubes, under each the dimensions it uses with
    /// their levels, then its measures.
    /// </summary>
    public sealed class CWMParserForApplicationCWMOLAP
    {
        private CWMDocument m_cwmDocument ;

        // Constructor Start
        public CWMParserForApplicationCWMOLAP(CWMDocument cwmDocument)
        {
            m_cwmDocument = cwmDocument ;
        }

        /// <summary>
        /// Adds under oTree the CubeModel node of the schema named cubeModelName; a name that
        /// matches no schema adds nothing.
        /// </summary>
        public void parseXmlFile(string cubeModelName, TreeDataObject oTree)
        {
            foreach (XmlNode oSchemaNode in m_cwmDocument.getSchemaNodes())
            {
                if (CWMDocument.getName(oSchemaNode) != cubeModelName)
                    continue;

                TreeDataObject oCubeModel = new TreeDataObject(cubeModelName, TreeDataObject.tNodeType.CubeModel);
                oTree.ChildNodes.Add(oCubeModel);

                foreach (XmlNode oCubeNode in m_cwmDocument.getCubeNodes(oSchemaNode))
                {
                    TreeDataObject oCube = new TreeDataObject(CWMDocument.getName(oCubeNode), TreeDataObject.tNodeType.Cube);
                    oCubeModel.ChildNodes.Add(oCube);

                    foreach (XmlNode oDimensionNode in m_cwmDocument.getDimensionNodes(oCubeNode))
                    {
                        TreeDataObject oDimension = new TreeDataObject(CWMDocument.getName(oDimensionNode),
                                                                       TreeDataObject.tNodeType.Dimension);
                        oCube.ChildNodes.Add(oDimension);

                        foreach (XmlNode oLevelNode in m_cwmDocument.getLevelNodes(oDimensionNode))
                            oDimension.ChildNodes.Add(new TreeDataObject(CWMDocument.getName(oLevelNode),
                                                                         TreeDataObject.tNodeType.Level));
                    }

                    foreach (XmlNode oMeasureNode in m_cwmDocument.getMeasureNodes(oCubeNode))
                        oCube.ChildNodes.Add(new TreeDataObject(CWMDocument.getName(oMeasureNode),
                                                                TreeDataObject.tNodeType.Measure));
                }

                return;
            }
        }
    }
}
