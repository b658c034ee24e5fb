namespace BusinessObjects.Bridges.Common.DesignerSdkWrapper
{
    /// <summary>
    /// Wrapper over the universe designer host, which the host hands in. It keeps one open
    /// universe, which the calls below act on.
    /// </summary>
    public interface IDesignerSdkWrapper
    {
        // Makes the universe of that name the open one; false when there is none.
        bool openUniverse(string universeName);

        // Makes a new, empty universe on that connection the open one. Saving it replaces an older
        // one of that name.
        void newUniverse(string universeName, string connectionName);

        // Adds a class to the open universe, unless one of that name is there.
        void createClass(string className);

        // Adds a dimension object, or with bMeasure a measure object, to that class, unless one of
        // that name is there.
        void createObject(string className, string objectName, bool bMeasure);

        void saveUniverse();
    }
}
