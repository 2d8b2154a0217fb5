/*
 * Script languages, numbered implicitly from zero, so VBasic is 0 and is the default value.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Scripting;

[Serializable]
[XmlType(Namespace = "Types.Scripting", TypeName = "ScriptLangauge")]
public enum Language
{
    VBasic,
    CSharp
}
