using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BusinessObjects.Bridges.Common.Parser
{
    /// <summary>
    /// A CWM 1.0 XMI file loaded for one action, and the one place where its OLAP form is read:
    /// XMI/XMI.content/CWM:Package/CWM:Namespace.ownedElement/CWMOLAP:Schema, each a cube model.
    /// </summary>
    public sealed class CWMDocument
    {
        public enum eFormat { CWMOLAP }
        public enum eOptionUniverse { REPLACE, MERGE }

        private XmlDocument     m_RootNode ;
        private bool            m_bInvalid ;
        private string          m_szAction ;
        private eOptionUniverse m_OptionUniverse ;

        // Constructor Start
        // Only "NO_LOG" is ever passed as log: nothing is logged.
        public CWMDocument(string fileName, eFormat format, string action, eOptionUniverse option, string log)
        {
            m_szAction = action ;
            m_OptionUniverse = option ;

            // A missing file or one that is not well-formed XML leaves RootNode null.
            XmlDocument oDocument = new XmlDocument();
            try
            {
                oDocument.Load(fileName);
            }
            catch (IOException)
            {
                return ;
            }
            catch (XmlException)
            {
                return ;
            }
            m_RootNode = oDocument ;

            XmlElement oXMINode = oDocument.DocumentElement ;
            m_bInvalid = oXMINode.Name != "XMI" || getChildElements(oXMINode, "XMI.content").Count == 0 ;
        }

        public XmlNode RootNode
        {
            get
            {
                return m_RootNode ;
            }
        }

        // True when the file loaded but is not a CWM XMI document.
        public bool invalid
        {
            get
            {
                return m_bInvalid ;
            }
        }

        // "CREATE" or "UPDATE".
        public string Action
        {
            get
            {
                return m_szAction ;
            }
        }

        public eOptionUniverse OptionUniverse
        {
            get
            {
                return m_OptionUniverse ;
            }
        }

        /// <summary>
        /// Every CWMOLAP:Schema in file order; none when RootNode is null or the document is
        /// invalid.
        /// </summary>
        public List<XmlNode> getSchemaNodes()
        {
            if (m_RootNode == null || m_bInvalid)
                return new List<XmlNode>();

            return getChildElements(m_RootNode, "XMI", "XMI.content", "CWM:Package",
                                    "CWM:Namespace.ownedElement", "CWMOLAP:Schema");
        }

        public List<XmlNode> getCubeNodes(XmlNode oSchemaNode)
        {
            return getChildElements(oSchemaNode, "CWMOLAP:Schema.cube", "CWMOLAP:Cube");
        }

        /// <summary>
        /// The dimensions that the cube's CubeDimensionAssociations name, in their order, looked up
        /// by xmi.id among the dimensions of the cube's schema.
        /// </summary>
        public List<XmlNode> getDimensionNodes(XmlNode oCubeNode)
        {
            List<XmlNode> oDimensionNodes = new List<XmlNode>();
            List<XmlNode> oSchemaDimensionNodes = getChildElements(oCubeNode.ParentNode.ParentNode,
                                                                   "CWMOLAP:Schema.dimension", "CWMOLAP:Dimension");

            foreach (XmlNode oAssociationNode in getChildElements(oCubeNode, "CWMOLAP:Cube.cubeDimensionAssociation",
                                                                  "CWMOLAP:CubeDimensionAssociation"))
            {
                string szDimensionId = ((XmlElement)oAssociationNode).GetAttribute("dimension");
                foreach (XmlNode oDimensionNode in oSchemaDimensionNodes)
                {
                    if (((XmlElement)oDimensionNode).GetAttribute("xmi.id") == szDimensionId)
                        oDimensionNodes.Add(oDimensionNode);
                }
            }

            return oDimensionNodes;
        }

        public List<XmlNode> getLevelNodes(XmlNode oDimensionNode)
        {
            return getChildElements(oDimensionNode, "CWMOLAP:Dimension.memberSelection", "CWMOLAP:Level");
        }

        public List<XmlNode> getMeasureNodes(XmlNode oCubeNode)
        {
            return getChildElements(oCubeNode, "CWM:Classifier.feature", "CWMOLAP:Measure");
        }

        public static string getName(XmlNode oNode)
        {
            return ((XmlElement)oNode).GetAttribute("name");
        }

        // The elements reached from oNode through child elements of the given qualified names.
        private static List<XmlNode> getChildElements(XmlNode oNode, params string[] aszPath)
        {
            List<XmlNode> oNodes = new List<XmlNode>();
            oNodes.Add(oNode);

            foreach (string szName in aszPath)
            {
                List<XmlNode> oChildNodes = new List<XmlNode>();
                foreach (XmlNode oParentNode in oNodes)
                {
                    foreach (XmlNode oChildNode in oParentNode.ChildNodes)
                    {
                        if (oChildNode.Name == szName)
                            oChildNodes.Add(oChildNode);
                    }
                }
                oNodes = oChildNodes;
            }

            return oNodes;
        }
    }
}
