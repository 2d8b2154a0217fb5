/*
 * Holds per-product studio settings serialized as XML; members keep their initializer defaults
 * when the serialized data has no element for them.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Product
{
  [Serializable()]
  [XmlType("ProductStudioOptions", Namespace = "Schema.Product")]
  public class StudioOptions
  {
    public bool autoIncrementVersionBuildOnSave = false;
    public string schemaTableSql = "";
    public string schemaFieldSql = "";
    public string schemaKeysSql = "";
    public string joinClauseDefault = "";
    public string tableLabel = "";
    public string fieldLabel = "";
    public string translationBingAppId = "";
    public string baseLangCode = "";
    /// <summary>
    /// Ten backups are kept when the stored options lack this value.
    /// </summary>
    public int backupCount = 10;//default for old data    
  }
}
