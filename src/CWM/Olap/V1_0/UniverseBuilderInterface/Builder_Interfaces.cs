/*
 * Holds the settings for building a universe from a CWM OLAP XML file and runs the build steps.
 * UniverseBuilder owns one BuildProperties, made from a PathConfiguration. Callers fill its paths,
 * names and options before calling the builder's methods. getCubeModelList opens the file on its
 * own and lists the schemas it finds. buildUniverse and createCWMOLAPTreeDataObjectForCreation
 * share the CWMDocument cached on the properties, creating it on first use from the current Action
 * and merge/replace option, so later option changes do not reach an already cached document.
 * Progress goes out through two events as percentages.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

using BusinessObjects.Bridges.Common.Parser;
using BusinessObjects.Bridges.Common.DesignerSdkWrapper;
using BusinessObjects.Bridges.Plugin.Common.Tools;

namespace BusinessObjects.Bridges.Plugin.CWM.Olap.V1_0.UniverseBuilderInterface
{
    /// <summary>
    /// One entry in a provider list: a name and its kind. The shorter constructors leave
    /// description and business name as empty strings, not null.
    /// </summary>
    public sealed class DatabaseProvider
    {
        // enum Start
        public enum tProviderType { Database = 0, CubeModel = 1, Cube = 2, Unknown = 3 };
       
        // Attributes Start
        private string          m_szName ; 
        private string  		m_szDescription ; 
        private string  		m_szBusinessName ; 
        private tProviderType	m_Type ; 

        // Constructor Start
        public DatabaseProvider(string name, tProviderType type)
        {
            m_szName = name ; 
            m_szDescription = "" ;
            m_szBusinessName = "" ;
            m_Type = type ;
        }

        // Constructor Start
        public DatabaseProvider(string name, string description, tProviderType type)
        {
            m_szName = name ; 
            m_szDescription = description ;
            m_szBusinessName = "" ;
            m_Type = type ;
        }

        // Constructor Start
        public DatabaseProvider(string name, string description, string businessName, tProviderType type)
        {
            m_szName = name ; 
            m_szDescription = description ;
            m_szBusinessName = businessName ;
            m_Type = type ;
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

        public string Description
        {
            get
            {
                return m_szDescription ;
            }

            set
            {
                m_szDescription = value ;
            }
        }

        public string BusinessName
        {
            get
            {
                return m_szBusinessName ;
            }

            set
            {
                m_szBusinessName = value ;
            }
        }

        public tProviderType Type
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
        
    }
    #region ----------------------- DatabaseProviderCollection Class -----------------------
    /// <summary>
    /// Typed wrapper over CollectionBase's untyped list. Index bounds are checked by the underlying
    /// list, which throws ArgumentOutOfRangeException for a bad index.
    /// </summary>
    public sealed class DatabaseProviderCollection : CollectionBase
    {
        // Constructor Start      
        public DatabaseProviderCollection()
        {
        }

        // Add Start      
        public DatabaseProvider Add(DatabaseProvider oDatabase)
        {
            // Returns the same instance it stored, so a caller can build, add and keep a reference
            // in one expression.
            List.Add(oDatabase);

            return oDatabase;
        }
        
        // Item Start	    
        public DatabaseProvider this[int index]
        {
            get
            {
                // The as cast yields null rather than throwing if a non-DatabaseProvider object
                // was placed in the list through the IList interface CollectionBase exposes.
                return List[index] as DatabaseProvider;
            }

            set
            {
                List[index] = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Mutable set of inputs for one build. It holds the selected database, cube and cube model,
    /// the universe name and connection, file locations, and the two flags it turns into the string
    /// and enum arguments the parser calls take.
    /// </summary>
    public sealed class BuildProperties
    {
        public enum tActionType { CreateUniverse, UpdateUniverse, ExportUniverse, UnknownAction }

        // Attributes Start
        private tActionType	m_tActionType ; 
        private string	    m_szActiveDatabase ;
        private string	    m_szActiveCube ;
        private string      m_szActiveCubeModel;
        private string		m_szDefaultXMLFileSourceFolder ;
        /// <summary>
        /// CWMOLAPFile, CWMFile, Facts, Schema and UniverseFile are never set by the constructor,
        /// so they read as null until assigned. The other strings start as empty strings or
        /// configured paths.
        /// </summary>
        private string		m_szCWMOLAPFile ;
        private string      m_szCWMFile;

        private string		m_szFacts ;
        private string		m_szSchema ;
        private string		m_szParameterFile ;
        private string		m_szReferenceFile ;
        private string		m_szUniverseName ;
        private string		m_szUniverseFile ;
        private string      m_szActiveConnection; 
        private DsConnectionType    m_ActiveConnectionType;
        private bool		m_bReplaceExistingUniverse ;
        private bool		m_bSaveUniverseAutomatically = true;
        private PathConfiguration         m_PathConfiguration;
        private string      m_szTracesDirectory;
        /// <summary>
        /// Parsed document shared by buildUniverse and createCWMOLAPTreeDataObjectForCreation.
        /// Setting it to null makes the next of those calls rebuild it from CWMOLAPFile with the
        /// options current at that moment.
        /// </summary>
        private CWMDocument m_cwmDocument;
        
        // Constructor        
        public BuildProperties(PathConfiguration awConfiguration)
        {
            // The configuration is kept for the Configuration getter. Only its parameter and log
            // folders are read here, once, so later edits to the configuration do not change
            // ParameterFile or TracesDirectory.
            m_PathConfiguration = awConfiguration;

            m_szDefaultXMLFileSourceFolder = "" ;
            // Appends a fixed file name with a hard-coded backslash; for example a ParamFilesPath
            // of C:\App\Param Files gives C:\App\Param Files\param.xml.
            m_szParameterFile = awConfiguration.ParamFilesPath + "\\param.xml";
            m_szReferenceFile = "";
            m_szTracesDirectory = awConfiguration.LogFilesPath;

            m_szActiveDatabase  = "";
            m_szActiveCube      = "";
            m_szActiveCubeModel = ""; 
            m_szUniverseName    = "";

            // UnknownAction is the starting state; through Action it still behaves as a create.
            m_tActionType       = tActionType.UnknownAction;

            m_szActiveConnection = "" ;
            m_ActiveConnectionType = DsConnectionType.ConnectionTypeWebi;
            m_bReplaceExistingUniverse = false ;
            m_bSaveUniverseAutomatically = true;
        }

        public string CWMOLAPFile
        {
            get
            {
                return m_szCWMOLAPFile ;
            }

            set
            {
                m_szCWMOLAPFile = value ; 
                
            }
        }

        public CWMDocument CWMDocument
        {
            get
            {
                return m_cwmDocument ;
            }

            set
            {
                m_cwmDocument = value ; 

            }
        }

        public string CWMFile
        {
            get
            {
                return m_szCWMFile ;
            }

            set
            {
                m_szCWMFile = value ; 
                
            }
        }

        public string Facts
        {
            get
            {
                return m_szFacts ;
            }

            set
            {
                m_szFacts = value ; 
                
            }
        }

        public string Schema
        {
            get
            {
                return m_szSchema ;
            }

            set
            {
                m_szSchema = value ; 
                
            }
        }

        public string ReferenceFile
        {
            get
            {
                return m_szReferenceFile ;
            }

            set
            {
                m_szReferenceFile = value ; 
                
            }
        }

        public String ParameterFile
        {
            get
            {
                return m_szParameterFile ;
            }

            set
            {
                m_szParameterFile = value ; 
                
            }
        }

        public string ActiveDatabase
        {
            get
            {
                return m_szActiveDatabase ;
            }

            set
            {
                m_szActiveDatabase = value ; 
                
            }
        }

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

        public string ActiveCubeModel
        {
            get
            {
                return m_szActiveCubeModel ;
            }

            set
            {
                m_szActiveCubeModel = value ; 
            }
        }

        public string UniverseName
        {
            get
            {
                return m_szUniverseName ;
            }

            set
            {
                m_szUniverseName = value ;
            }
        }

        public string UniverseFile
        {
            get
            {
                return m_szUniverseFile ;
            }

            set
            {
                m_szUniverseFile = value ;
            }
        }

        public string DefaultXMLFileSourceFolder
        {
            get
            {
                return m_szDefaultXMLFileSourceFolder ;
            }

            set
            {
                m_szDefaultXMLFileSourceFolder = value ;
            }
        }

        public tActionType ActionType
        {
            get
            {
                return m_tActionType ; 
            }

            set
            {
                m_tActionType = value ; 
            }
        }

        public string Action
        {
            get
            {
                // Maps ActionType to the verb handed to CWMDocument. UpdateUniverse gives UPDATE.
                // CreateUniverse, ExportUniverse and UnknownAction all give CREATE, so an unset
                // action builds in create mode.
                switch (ActionType)
                {
                    case tActionType.CreateUniverse:
	                    return "CREATE" ;
                    case tActionType.UpdateUniverse:
        	            return "UPDATE" ;
                    default:
        	            return "CREATE" ;
                }
            } 
        }

        public string ActiveConnection
        {
            get
            {
                return m_szActiveConnection ;
            }

            set
            {
                m_szActiveConnection = value;
            }
        }

        public DsConnectionType ActiveConnectionType
        {
            get
            {
                return m_ActiveConnectionType;
            }

            set
            {
                m_ActiveConnectionType = value;
            }
        }

        public bool ReplaceExistingUniverse
        {
            get
            {
                return m_bReplaceExistingUniverse ;
            }

            set
            {
                m_bReplaceExistingUniverse = value;
            }
        }

        public bool SaveUniverseAutomatically
        {
            get
            {
                return m_bSaveUniverseAutomatically ;
            }

            set
            {
                m_bSaveUniverseAutomatically = value;
            }
        }

        public string TracesDirectory
        {
            get
            {
                return m_szTracesDirectory;
            }

            set
            {
                m_szTracesDirectory = value;
            }
        }

        public PathConfiguration Configuration
        {
            get
            {
                return m_PathConfiguration;
            }
        }

        /// <summary>
        /// Turns the flag into the save option string passed to createUniverse: AUTO while it is
        /// true, which is the default, and MAN otherwise.
        /// </summary>
        public String getSaveUniverseOption()
        {
            if (SaveUniverseAutomatically)
                return "AUTO";
            else
                return "MAN";
        }

        /// <summary>
        /// Picks how a new CWMDocument treats an existing universe. REPLACE when
        /// ReplaceExistingUniverse is true, else MERGE; MERGE is the default because the flag
        /// starts false.
        /// </summary>
        public CWMDocument.eOptionUniverse getCreateUpdateUniverseOption()
        {
            if (ReplaceExistingUniverse)
                return CWMDocument.eOptionUniverse.REPLACE;
            else
                return CWMDocument.eOptionUniverse.MERGE;
        }
    }

    /// <summary>
    /// The properties and tree objects are created once in the constructor and exposed only through
    /// getters. Callers therefore change them in place, and references they hold stay valid for the
    /// builder's lifetime.
    /// </summary>
    public sealed class UniverseBuilder
    {
        /// <summary>
        /// Both handlers receive a percentage. buildUniverse reports 5, 50 and 100; the tree method
        /// reports 5, 30, 50, 70 and 100.
        /// </summary>
        public delegate void CompletedParseUniverseHandler(int nPercent);
        public delegate void CompletedParseCWMOLAPFileHandler(int nPercent);
        public event CompletedParseUniverseHandler     OnCompletedParseUniverse ;
        public event CompletedParseCWMOLAPFileHandler  OnCompletedParseCWMOLAPFile;

        public enum tModePluginBuilder { PluginBuilderForNetApplication, PluginBuilderForCOMApplication } ;

        private tModePluginBuilder              m_tModePluginBuilder ;
        private BuildProperties  				m_ActiveProperties ; 
        private TreeDataObject					m_CWMOLAPTreeDataObject ;

        // Constructor Start
        public UniverseBuilder(PathConfiguration awConfiguration)
        {
            // Starts in .NET application mode until ModePluginBuilder is set.
            m_tModePluginBuilder = tModePluginBuilder.PluginBuilderForNetApplication ;
            m_ActiveProperties = new BuildProperties(awConfiguration) ;
            m_CWMOLAPTreeDataObject = new TreeDataObject();
        }
 
        public tModePluginBuilder ModePluginBuilder
        {
            get
            {
                return m_tModePluginBuilder ; 
            }

            set
            {
                m_tModePluginBuilder = value ; 
            }
        }

        public BuildProperties ActiveProperties
	    {
            get
            {
                return m_ActiveProperties ; 
            }
        }

        public TreeDataObject CWMOLAPTreeDataObject
        {
            get
            {
                return m_CWMOLAPTreeDataObject ;
            }
        }

	    /// <summary>
	    /// Opens CWMOLAPFile afresh on every call with CREATE and MERGE fixed, independent of the
	    /// cached ActiveProperties.CWMDocument and of the action settings. It returns an empty
	    /// collection when the document has no root node or is flagged invalid.
	    /// </summary>
	    public DatabaseProviderCollection getCubeModelList()
	    {
		    DatabaseProviderCollection oDatabases = new DatabaseProviderCollection() ; 

            CWMDocument cwmDocument = new CWMDocument(ActiveProperties.CWMOLAPFile, 
                                                      CWMDocument.eFormat.CWMOLAP, 
                                                      "CREATE", 
                                                      CWMDocument.eOptionUniverse.MERGE, 
                                                      "NO_LOG");

            if (cwmDocument.RootNode == null)
                return oDatabases;

            if (cwmDocument.invalid)
                return oDatabases;

            // Walks one fixed path by exact element names: document element, then XMI.content,
            // CWM:Package, CWM:Namespace.ownedElement and CWMOLAP:Schema. Each Schema at that
            // depth becomes one CubeModel entry, in document order. Schemas at other depths are
            // not found, and each matched Schema must carry a name attribute because its value is
            // read directly.
            if (cwmDocument.RootNode.NodeType == XmlNodeType.Document)
            {
                foreach (XmlNode oNode in cwmDocument.RootNode.ChildNodes)
                {
                    // Skips non-element children of the document, such as the XML declaration or
                    // comments, so only the document element is searched.
                    if (oNode.NodeType == XmlNodeType.Element)
                    {
                        foreach (XmlNode oXMIContentNode in oNode.ChildNodes)
                        {
                            if (oXMIContentNode.Name == "XMI.content")
                            {
                                foreach (XmlNode oPackageNode in oXMIContentNode.ChildNodes)
                                {
                                    if (oPackageNode.Name == "CWM:Package")
                                    {
                                        foreach (XmlNode oPackageOwnedElementNode in oPackageNode.ChildNodes)
                                        {
                                            if (oPackageOwnedElementNode.Name == "CWM:Namespace.ownedElement")
                                            {
                                                foreach (XmlNode oSchemaNode in oPackageOwnedElementNode.ChildNodes)
                                                {
                                                    if (oSchemaNode.Name == "CWMOLAP:Schema")
                                                    {
                                                        oDatabases.Add(new DatabaseProvider(oSchemaNode.Attributes.GetNamedItem("name").Value,
                                                                                            DatabaseProvider.tProviderType.CubeModel));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            return oDatabases;
        }

        /// <summary>
        /// Sequence: report 5, create the cached document if none is set, build the parser over it,
        /// report 50, pass the selected cube, create the universe with the active connection, save
        /// option and universe name, then report 100. If creation throws, listeners last saw 50.
        /// </summary>
        public void buildUniverse(IDesignerSdkWrapper iDesigner)
        {
            delegate_CompletedParseUniverse(5);

            if (ActiveProperties.CWMDocument == null)
            {
                // Built with the current Action and merge/replace option; a document already
                // cached keeps whatever options it was built with.
                ActiveProperties.CWMDocument = new CWMDocument(ActiveProperties.CWMOLAPFile, 
                                                               CWMDocument.eFormat.CWMOLAP, 
                                                               ActiveProperties.Action, 
                                                               ActiveProperties.getCreateUpdateUniverseOption(), 
                                                               "NO_LOG");
            }
            
            CWMParserCWMOLAP parser = new CWMParserCWMOLAP(iDesigner, ActiveProperties.CWMDocument);

            delegate_CompletedParseUniverse(50);

            // The cube is assigned after the parser is built and before createUniverse, so the
            // value set on ActiveProperties at call time is the one used.
            parser.ActiveCube = ActiveProperties.ActiveCube;
            
            parser.createUniverse(ActiveProperties.ActiveConnection, 
                                  ActiveProperties.getSaveUniverseOption(), 
                                  ActiveProperties.UniverseName);

            delegate_CompletedParseUniverse(100);
        }

        public void exportUniverse()
        {
        }

        /// <summary>
        /// Fills the shared tree for ActiveDatabase from the cached document, creating that
        /// document first if needed. Listeners get progress at each stage.
        /// </summary>
        public void createCWMOLAPTreeDataObjectForCreation()
        {
            delegate_CompletedParseCWMOLAPFile(5);

            if (ActiveProperties.CWMDocument == null)
            {
                ActiveProperties.CWMDocument = new CWMDocument(ActiveProperties.CWMOLAPFile, 
                                                               CWMDocument.eFormat.CWMOLAP, 
                                                               ActiveProperties.Action, 
                                                               ActiveProperties.getCreateUpdateUniverseOption(),
                                                               "NO_LOG");
            }

            delegate_CompletedParseCWMOLAPFile(30);

            // Clears the previous run's nodes before parsing; the same tree object is reused, so
            // without this, a second call would append a second copy of the content.
            m_CWMOLAPTreeDataObject.ChildNodes.Clear();

            delegate_CompletedParseCWMOLAPFile(50);

            CWMParserForApplicationCWMOLAP oCWMParserForApplicationCWMOLAP = new CWMParserForApplicationCWMOLAP(ActiveProperties.CWMDocument);

            delegate_CompletedParseCWMOLAPFile(70);

            // The parser adds its results into the tree passed in rather than returning a new one.
            oCWMParserForApplicationCWMOLAP.parseXmlFile(ActiveProperties.ActiveDatabase, m_CWMOLAPTreeDataObject);

            delegate_CompletedParseCWMOLAPFile(100);
        }
 
        public void createCWMOLAPTreeDataObjectForExport(IDesignerSdkWrapper iDesigner)
        {

        }

        /// <summary>
        /// Copies the event into a local before the null check. If the last handler is removed on
        /// another thread between check and call, the local still holds a non-null delegate.
        /// </summary>
        public void delegate_CompletedParseUniverse(int nPercent)
        {
            CompletedParseUniverseHandler handler = OnCompletedParseUniverse;
            if (handler != null)
                handler(nPercent);
        }

        /// <summary>
        /// Same copy-then-check pattern for file parsing progress; with no subscribers the call
        /// does nothing.
        /// </summary>
        public void delegate_CompletedParseCWMOLAPFile(int nPercent)
        {
            CompletedParseCWMOLAPFileHandler handler = OnCompletedParseCWMOLAPFile;
            if (handler != null)
                handler(nPercent);
        }
    }
}
