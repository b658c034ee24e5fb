using System.Collections.Generic;
using System.Xml;

using BusinessObjects.Bridges.Common.DesignerSdkWrapper;
using BusinessObjects.Bridges.Plugin.Common.Tools.Exceptions;

namespace BusinessObjects.Bridges.Common.Parser
{
    /// <summary>
    /// Builds a universe in the designer from the cubes of a document: a class per dimension
    /// holding an object per level, and a Measures class holding the measures.
    /// </summary>
    public sealed class CWMParserCWMOLAP
    {
        private IDesignerSdkWrapper m_iDesigner ;
        private CWMDocument         m_cwmDocument ;
        private string              m_szActiveCube ;

        // Constructor Start
        public CWMParserCWMOLAP(IDesignerSdkWrapper iDesigner, CWMDocument cwmDocument)
        {
            m_iDesigner = iDesigner ;
            m_cwmDocument = cwmDocument ;
            m_szActiveCube = "" ;
        }

        // The one cube to build; empty builds every cube of the document.
        public string ActiveCube
        {
            get
            {
                return m_szActiveCube ;
            }

            set
            {
                m_szActiveCube = value ;
            }
        }

        /// <summary>
        /// saveOption "AUTO" saves the universe; "MAN" leaves it open in the designer, unsaved. The
        /// document's action and option decide whether an existing universe is merged into or
        /// replaced, and whether a missing one may be created.
        /// </summary>
        public void createUniverse(string connection, string saveOption, string universeName)
        {
            if (m_cwmDocument.RootNode == null || m_cwmDocument.invalid)
                throw new InvalidInputException();

            List<XmlNode> oCubeNodes = new List<XmlNode>();
            foreach (XmlNode oSchemaNode in m_cwmDocument.getSchemaNodes())
            {
                foreach (XmlNode oCubeNode in m_cwmDocument.getCubeNodes(oSchemaNode))
                {
                    if (string.IsNullOrEmpty(m_szActiveCube) || CWMDocument.getName(oCubeNode) == m_szActiveCube)
                        oCubeNodes.Add(oCubeNode);
                }
            }

            if (oCubeNodes.Count == 0 && !string.IsNullOrEmpty(m_szActiveCube))
                throw new ValueDoesntExistException();

            if (m_iDesigner.openUniverse(universeName))
            {
                // MERGE builds into the universe as it stands.
                if (m_cwmDocument.OptionUniverse == CWMDocument.eOptionUniverse.REPLACE)
                    m_iDesigner.newUniverse(universeName, connection);
            }
            else if (m_cwmDocument.Action == "UPDATE")
            {
                throw new KeyDoesntExistException();
            }
            else
            {
                m_iDesigner.newUniverse(universeName, connection);
            }

            foreach (XmlNode oCubeNode in oCubeNodes)
            {
                foreach (XmlNode oDimensionNode in m_cwmDocument.getDimensionNodes(oCubeNode))
                {
                    string szClassName = CWMDocument.getName(oDimensionNode);
                    m_iDesigner.createClass(szClassName);

                    foreach (XmlNode oLevelNode in m_cwmDocument.getLevelNodes(oDimensionNode))
                        m_iDesigner.createObject(szClassName, CWMDocument.getName(oLevelNode), false);
                }

                m_iDesigner.createClass("Measures");
                foreach (XmlNode oMeasureNode in m_cwmDocument.getMeasureNodes(oCubeNode))
                    m_iDesigner.createObject("Measures", CWMDocument.getName(oMeasureNode), true);
            }

            if (saveOption == "AUTO")
                m_iDesigner.saveUniverse();
        }
    }
}
