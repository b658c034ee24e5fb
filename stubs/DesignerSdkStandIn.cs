// Stand-in for the universe designer host, which does not run here. It keeps the open universe
// as <Universe name="..." connection="..."><Class name="..."><Object name="..." type="Dimension|Measure"/>
// </Class></Universe> and saves it as <folder>/<universe name>.xml.
using System.IO;
using System.Xml;

namespace BusinessObjects.Bridges.Common.DesignerSdkWrapper
{
    /// <summary>
    /// Stand-in for the universe designer host over a folder of universe files.
    /// </summary>
    public sealed class DesignerSdkStandIn : IDesignerSdkWrapper
    {
        private string      m_szFolder ;
        private XmlDocument m_oUniverse ;

        // Constructor Start
        public DesignerSdkStandIn(string folder)
        {
            m_szFolder = folder ;
        }

        public bool openUniverse(string universeName)
        {
            string szFile = Path.Combine(m_szFolder, universeName + ".xml");
            if (!File.Exists(szFile))
                return false;

            m_oUniverse = new XmlDocument();
            m_oUniverse.Load(szFile);
            return true;
        }

        public void newUniverse(string universeName, string connectionName)
        {
            m_oUniverse = new XmlDocument();
            XmlElement oUniverseNode = m_oUniverse.CreateElement("Universe");
            oUniverseNode.SetAttribute("name", universeName);
            oUniverseNode.SetAttribute("connection", connectionName);
            m_oUniverse.AppendChild(oUniverseNode);
        }

        public void createClass(string className)
        {
            if (findChild(m_oUniverse.DocumentElement, "Class", className) == null)
                addChild(m_oUniverse.DocumentElement, "Class", className);
        }

        public void createObject(string className, string objectName, bool bMeasure)
        {
            XmlElement oClassNode = findChild(m_oUniverse.DocumentElement, "Class", className);
            if (findChild(oClassNode, "Object", objectName) == null)
                addChild(oClassNode, "Object", objectName).SetAttribute("type", bMeasure ? "Measure" : "Dimension");
        }

        public void saveUniverse()
        {
            m_oUniverse.Save(Path.Combine(m_szFolder, m_oUniverse.DocumentElement.GetAttribute("name") + ".xml"));
        }

        private static XmlElement findChild(XmlElement oParentNode, string szElementName, string szName)
        {
            foreach (XmlNode oChildNode in oParentNode.ChildNodes)
            {
                if (oChildNode.Name == szElementName && ((XmlElement)oChildNode).GetAttribute("name") == szName)
                    return (XmlElement)oChildNode;
            }
            return null;
        }

        private static XmlElement addChild(XmlElement oParentNode, string szElementName, string szName)
        {
            XmlElement oChildNode = oParentNode.OwnerDocument.CreateElement(szElementName);
            oChildNode.SetAttribute("name", szName);
            oParentNode.AppendChild(oChildNode);
            return oChildNode;
        }
    }
}
