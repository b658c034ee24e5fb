/*
 * A named, typed node with an ordered list of children; the parsers build the browse tree by
 * adding nodes to ChildNodes.
 */
using System.Collections.Generic;

namespace BusinessObjects.Bridges.Common.Parser
{
    /// <summary>
    /// One node of the browse tree that the host shows; the root has no name and type Unknown.
    /// </summary>
    public sealed class TreeDataObject
    {
        public enum tNodeType { CubeModel = 0, Cube = 1, Dimension = 2, Level = 3, Measure = 4, Unknown = 5 };

        private string                  m_szName ;
        private tNodeType               m_Type ;
        private List<TreeDataObject>    m_ChildNodes ;

        // Constructor Start
        public TreeDataObject() : this("", tNodeType.Unknown)
        {
        }

        // Constructor Start
        public TreeDataObject(string name, tNodeType type)
        {
            m_szName = name ;
            m_Type = type ;
            // Every constructor creates the list, so ChildNodes is never null and callers can add
            // to it straight away.
            m_ChildNodes = new List<TreeDataObject>();
        }

        public string Name
        {
            get
            {
                return m_szName ;
            }

            set
            {
                m_szName = value ;
            }
        }

        public tNodeType Type
        {
            get
            {
                return m_Type ;
            }

            set
            {
                m_Type = value ;
            }
        }

        /// <summary>
        /// The list itself is returned, not a copy, so adding to it changes this node's children.
        /// There is no setter, so the list can't be swapped out.
        /// </summary>
        public List<TreeDataObject> ChildNodes
        {
            get
            {
                return m_ChildNodes ;
            }
        }
    }
}
