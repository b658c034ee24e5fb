/*
 * Finds the folder of the running assembly and derives fixed-name subfolders from it for
 * reference, log, parameter and source files. All five paths are settable. The derived ones are
 * computed once in the constructor, so changing InstallPath later does not move them.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources ;

using BusinessObjects.Bridges.Plugin.Common.Tools.Exceptions ;

namespace BusinessObjects.Bridges.Plugin.Common.Tools
{
	#region Configuration

	/// <summary>
	/// A PathConfiguration is used to keep all PATH needed by the application.
	/// (Install Path, Log File Path, ...)
	/// </summary>
	public sealed class PathConfiguration
    {
        // Constructor        
        public PathConfiguration() 
	    {
            // The platform's separator character as a string, for example a backslash on Windows,
            // used both for cutting and for joining.
            string delim = string.Format("{0}", Path.DirectorySeparatorChar);

            string szDLLInstallPath = Assembly.GetExecutingAssembly().Location;
            // Turns forward slashes into the separator and keeps everything before the last
            // separator; for example C:\App\bin\Tools.dll becomes C:\App\bin. The cut index comes
            // from the string before Replace, which swaps one character for one and so keeps the
            // length and positions unchanged.
            szDLLInstallPath = szDLLInstallPath.Replace("/", delim).Substring(0, szDLLInstallPath.LastIndexOf(delim));
            m_szInstallPath = szDLLInstallPath;

            // Each folder is install path, separator and a fixed name; for example C:\App\bin
            // gives C:\App\bin\Log Files. The folders are only named here, not checked or created.
            m_szReferenceFilesPath = m_szInstallPath + delim + "Reference Files";
            m_szLogFilesPath = m_szInstallPath + delim + "Log Files";
            m_szParamFilesPath = m_szInstallPath + delim + "Param Files";
            m_szSourceFilesPath = m_szInstallPath + delim + "Source Files";
        }

        public string InstallPath
        {
            get
            {
                return m_szInstallPath;
            }

            set
            {
                m_szInstallPath = value;
            }
        }

        public string ReferenceFilesPath
        {
            get
            {
                return m_szReferenceFilesPath;
            }

            set
            {
                m_szReferenceFilesPath = value;
            }
        }

        public string LogFilesPath
        {
            get
            {
                return m_szLogFilesPath;
            }

            set
            {
                m_szLogFilesPath = value;
            }
        }

        public string ParamFilesPath
        {
            get
            {
                return m_szParamFilesPath;
            }

            set
            {
                m_szParamFilesPath = value;
            }
        }

        public string SourceFilesPath
        {
            get
            {
                return m_szSourceFilesPath;
            }

            set
            {
                m_szSourceFilesPath = value;
            }
        }
	
        private string m_szInstallPath;
        private string m_szReferenceFilesPath;
        private string m_szLogFilesPath;
        private string m_szParamFilesPath;
        private string m_szSourceFilesPath;
	}
	#endregion
}
