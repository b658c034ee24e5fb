namespace BusinessObjects.Bridges.Common.DesignerSdkWrapper
{
    /// <summary>
    /// Kind of connection a universe is built on.
    /// </summary>
    public enum DsConnectionType { ConnectionTypeWebi }
}
