/*
 * Builds the field list of an imported table from a Swagger or OpenAPI JSON document.
 * ImportSwaggerOpenApiFields first resolves a JSON path under the node it is given: a parameter
 * list, an inline schema, a start path, or the target of a $ref. It then walks the members found
 * there and adds one Schema.Field.Item per leaf property to ti.field. Object-valued members
 * reached through $ref or an inline properties block are handled by recursive calls, which append
 * the member's code and description to prefixCode and prefixDesc. The ordinalNo and depth counters
 * are passed by reference and shared across that recursion. Limits come from the form's text
 * boxes, and exceptions are caught per child and per call and written to the console.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    public partial class TableImport : Form
    {
        /// <summary>
        /// Fills ti.field from the subtree at parentNode. All lookups go through SelectToken on the
        /// root jObj. startPath is a path to use when the node carries no schema block. prefixCode
        /// and prefixDesc are prepended to every code and description produced. abbrList is handed
        /// to TranformObjectNameIntoDescription. ordinalNo is raised once per field considered.
        /// depth is raised by the caller before each recursive call and lowered on the last line
        /// here.
        /// </summary>
        public void ImportSwaggerOpenApiFields(Schema.Table.List tiList, Schema.Table.Item ti, JToken parentNode, string tableUrlMethod, string startPath, string prefixCode, string prefixDesc, JObject jObj, string[] abbrList, ref short ordinalNo, ref int depth)
        {
            // Any exception that escapes the inner handlers lands in the outer catch, which logs
            // the node path. Control then falls through to the depth decrement.
            try
            {
                // Zero means no field limit; the box is only parsed when it holds text.
                int maxFields = 0;
                if (this.txFieldMax.Text.Length > 0)
                {
                    maxFields = global::galrarix.Library.Data.ValInt(this.txFieldMax.Text);
                }
                // A maxDepth of zero leaves only the fixed nesting limit of 4 used further down.
                int maxDepth = global::galrarix.Library.Data.ValInt(this.txFieldDepthMax.Text);
                // A semicolon-separated list of sub-paths, such as
                // "properties.data.items;properties.results". The first one that exists under the
                // resolved path is used.
                string dataPaths = this.txApiFieldDataPaths.Text.Trim();
                string path = "";
                // Many decisions below are plain text searches on this serialized node. Such a
                // search also matches keys found anywhere deeper in the subtree, not only on the
                // node itself.
                string nodeText = parentNode.ToString();
                // A node whose path ends in ".parameters" is an operation's parameter list. Its
                // entries become "__in_name" style writeback fields, and several branches below
                // treat this case separately.
                bool isParameters = parentNode.Path.EndsWith(".parameters");
                bool isTypeOnly = false;
                string found;
                string rest;
                string typeName = "";
                bool isArray = false;
                // Detects whether the node describes a collection. The FindBlock pattern
                // "\"type\": \"" expects the indented form that JToken.ToString produces, with a
                // space after the colon. The first such type value found anywhere in the node is
                // taken.
                try
                {
                    if (!isParameters && nodeText.Contains("\"type\":") && global::galrarix.Library.Strings.FindBlock("\"type\": \"", "\"", ref nodeText, out rest, out found))
                    {
                        typeName = found;
                        // The checks are case-insensitive substring tests. So "array",
                        // "ArrayOfPet" and "ItemList" all set isArray, which later adds an
                        // <ApiArray[...]> tag to nested fields.
                        if (typeName.ToLower().Contains("array") || typeName.ToLower().Contains("collection") || typeName.ToLower().Contains("list"))
                        {
                            isArray = true;
                        }
                        else if (nodeText.Contains("\"additionalProperties\":"))
                        {
                            string groomed = global::galrarix.Library.Strings.GroomWhiteSpace(nodeText);
                            if (groomed.Contains("\"type\":\"array\"") || groomed.Contains("\"type\":\"collection\"") || groomed.Contains("\"type\":\"list\""))
                            {
                                isArray = true;
                            }
                        }
                    }
                }
                catch
                {
                }
                // Chooses the path whose children hold the fields. The order is: parameter list,
                // inline schema, caller's startPath, then the node's own $ref or a one-field
                // fallback.
                if (isParameters)
                {
                    // Parameters are read straight from the node, because each array entry is
                    // itself a parameter object.
                    path = parentNode.Path;
                }
                else if (nodeText.Contains("\"schema\":") && nodeText.Contains("\"type\":") && nodeText.Contains("\"properties\":"))
                {
                    try
                    {
                        path = parentNode.Path + ".schema";
                        if (jObj.SelectToken(path) == null)
                        {
                            // First is the node's first child, a JProperty when the node is an
                            // object. Its path plus ".schema" covers layouts where the schema sits
                            // one level down, for example under a status code.
                            path = jObj.SelectToken(parentNode.Path).First.Path + ".schema";
                            if (jObj.SelectToken(path) == null)
                            {
                                // The node's last child is tried next, for schemas that follow
                                // other members.
                                path = jObj.SelectToken(parentNode.Path).Last.Path + ".schema";
                                if (jObj.SelectToken(path) == null)
                                {
                                    path = jObj.SelectToken(parentNode.Path)?.ToString() + ".200.schema";
                                    jObj.SelectToken(path);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Reached when a lookup above throws, for example from a malformed path or
                        // a null First or Last. This tries the OpenAPI 3 response layout 200 →
                        // content → application/json → schema.
                        try
                        {
                            path = parentNode.Path + ".200.content.application/json.schema";
                            if (jObj.SelectToken(path) != null)
                            {
                                // A response whose list sits under properties.value.items, or
                                // under properties.d.properties.results, is narrowed to that list.
                                // This way the fields of the list items are imported rather than
                                // the wrapper's members.
                                if (jObj.SelectToken(path + ".properties.value.items") != null)
                                {
                                    path += ".properties.value.items";
                                }
                                else if (jObj.SelectToken(parentNode.Path + ".200.content.application/json.schema.properties.d.properties.results") != null)
                                {
                                    path = parentNode.Path + ".200.content.application/json.schema.properties.d.properties.results";
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else if (startPath.Length > 0 && jObj.SelectToken(startPath) != null)
                {
                    path = startPath;
                }
                else
                {
                    // With no $ref in the node there is nothing to follow. The table then gets
                    // exactly one placeholder field, picked by the checks below, and the call
                    // returns.
                    if (!global::galrarix.Library.Strings.FindBlock("\"$ref\": \"", "\"", ref nodeText, out rest, out found))
                    {
                        // A node that mentions a List<String> type yields a single text column
                        // named Code.
                        if (nodeText.Contains("\"List<String>\""))
                        {
                            Schema.Field.Item codeItem = new Schema.Field.Item(Schema.Field.Category.Field, "Code", "Code", "[Code]", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.Text)
                            {
                                sql = 
                                {
                                    orginal = 
                                    {
                                        dataType = "List<String>",
                                        name = "Code"
                                    }
                                }
                            };
                            ti.field.Add(codeItem);
                            return;
                        }
                        // The table's own code decides the placeholder: names mentioning image,
                        // picture or photo get a single binary picture column.
                        if (ti.code.ToLower().Contains("image") || ti.code.ToLower().Contains("picture") || ti.code.ToLower().Contains("photo"))
                        {
                            Schema.Field.Item imageItem = new Schema.Field.Item(Schema.Field.Category.Field, "Image", "Image", "[Image]", Schema.Field.CalDataType.BinaryPicture, Schema.Field.SqlDataType.Binary)
                            {
                                sql = 
                                {
                                    orginal = 
                                    {
                                        name = "Image",
                                        dataType = "varbinary"
                                    }
                                }
                            };
                            ti.field.Add(imageItem);
                            return;
                        }
                        // File or document tables get a single binary document column.
                        if (ti.code.ToLower().Contains("file") || ti.code.ToLower().Contains("document"))
                        {
                            Schema.Field.Item fileItem = new Schema.Field.Item(Schema.Field.Category.Field, "File", "File", "[File]", Schema.Field.CalDataType.BinaryDocument, Schema.Field.SqlDataType.Binary)
                            {
                                sql = 
                                {
                                    orginal = 
                                    {
                                        name = "File",
                                        dataType = "varbinary"
                                    }
                                }
                            };
                            ti.field.Add(fileItem);
                            return;
                        }
                        // Any other unresolved node becomes one nvarchar column named Response.
                        Schema.Field.Item responseItem = new Schema.Field.Item(Schema.Field.Category.Field, "Response", "Response", "[Response]", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.Text)
                        {
                            sql = 
                            {
                                orginal = 
                                {
                                    name = "Response",
                                    dataType = "nvarchar"
                                }
                            }
                        };
                        ti.field.Add(responseItem);
                        return;
                    }
                    // Turns the JSON reference into a dotted path for SelectToken. For example,
                    // "#/definitions/Pet" becomes "definitions.Pet".
                    path = found.Replace("#/", "").Replace("/", ".");
                }
                // A path with an unquoted bracket has its last segment quoted, so the bracket is
                // read as part of the name and not as an index. For example,
                // "definitions.Page[Pet]" becomes "definitions.['Page[Pet]']".
                if (path.Contains("[") && !path.Contains("['"))
                {
                    path = global::galrarix.Library.Strings.ReplaceLast(global::galrarix.Library.Strings.ReplaceLast(path, ".", ".['"), "]", "]']");
                }
                JToken token = jObj.SelectToken(path);
                // Configured data paths take priority over the automatic "data" unwrapping below.
                // Only the first sub-path that exists is applied.
                if (dataPaths.Length > 0)
                {
                    foreach (string dataPath in dataPaths.Split(new char[] { ';' }))
                    {
                        string subPath = dataPath.Trim();
                        if (subPath.Length != 0)
                        {
                            // Sub-paths may be entered with or without a leading dot.
                            if (!subPath.StartsWith("."))
                            {
                                subPath = "." + subPath;
                            }
                            if (jObj.SelectToken(path + subPath) != null)
                            {
                                path += subPath;
                                // The trailing ".items" is dropped from the recorded tag, so the
                                // ApiJsonPath points at the array itself and not at its item
                                // schema. For example, ".properties.data.items" is recorded as
                                // "<ApiJsonPath[$.properties.data]>".
                                if (subPath.EndsWith(".items"))
                                {
                                    subPath = global::galrarix.Library.Strings.ReplaceLast(subPath, ".items", "");
                                }
                                ti.comment = ti.comment + "<ApiJsonPath[$" + subPath + "]>";
                                token = jObj.SelectToken(path);
                                break;
                            }
                        }
                    }
                }
                else if (jObj.SelectToken(path + ".properties.data") != null)
                {
                    path += ".properties.data";
                    string str = "data";
                    token = jObj.SelectToken(path);
                    if (jObj.SelectToken(path + ".items") != null)
                    {
                        path += ".items";
                        token = jObj.SelectToken(path);
                    }
                    ti.comment = ti.comment + "<ApiJsonPath[$." + str + "]>";
                }
                // An unresolvable path leaves the table unchanged.
                if (token == null)
                {
                    return;
                }
                // Each child of the resolved token is a candidate container. For a schema object
                // these are its members, such as type, properties and required. For a parameter
                // list they are the parameter objects.
                IEnumerable<JToken> children = token.Children();
                foreach (JToken child in children)
                {
                    // isTypeOnly is reset for every child, because only a $ref to a plain typed
                    // definition sets it.
                    IEnumerable<JToken> properties = null;
                    isTypeOnly = false;
                    if (isParameters)
                    {
                        // A parameter entry that consists only of a $ref is replaced by the
                        // referenced object. That object's Parent is its JProperty, whose Children
                        // yield the object as a one-item sequence.
                        if (child.ToString().Contains("$ref") && global::galrarix.Library.Strings.GroomWhiteSpace(child.ToString()).StartsWith("{\"$ref\":"))
                        {
                            string childRefText = child.ToString();
                            if (global::galrarix.Library.Strings.FindBlock("\"$ref\": \"", "\"", ref childRefText, out rest, out found))
                            {
                                properties = jObj.SelectToken(found.Replace("#/", "").Replace("/", ".")).Parent.Children();
                            }
                        }
                        else
                        {
                            // Plain parameter entries make the whole parameter list the sequence
                            // to walk. Every non-ref child therefore walks all parameters again,
                            // and the "__" code check near the end drops the repeats.
                            properties = children;
                        }
                    }
                    else if (!child.ToString().Contains("\"properties\":"))
                    {
                        if (!child.ToString().Contains("\"$ref\":"))
                        {
                            continue;
                        }
                        properties = null;
                        string childText = child.ToString();
                        if (global::galrarix.Library.Strings.FindBlock("\"$ref\": \"", "\"", ref childText, out rest, out found))
                        {
                            // The first $ref found in the child's text is resolved as a dotted
                            // path from the document root.
                            JToken refToken = jObj.SelectToken(found.Replace("#/", "").Replace("/", "."));
                            if (refToken == null)
                            {
                                // When the dotted path finds nothing, the name is retried as a
                                // quoted bracket segment under a "$." parent. For example,
                                // "#/components/schemas/Pet.Details" becomes
                                // "$.components.schemas.['Pet.Details']", and ".properties" is
                                // added when that sub-object exists.
                                string refName = global::galrarix.Library.Strings.MidZ(found, found.LastIndexOf("/") + 1, 1000);
                                string refParent = global::galrarix.Library.Strings.MidZ(found, 0, found.LastIndexOf("/") + 1).Replace("#/", "$/").Replace("/", ".");
                                if (jObj.SelectToken(refParent + "['" + refName + "']") != null)
                                {
                                    refName = "['" + refName + "']";
                                    if (jObj.SelectToken(refParent + refName + ".properties") != null)
                                    {
                                        refName += ".properties";
                                    }
                                    refToken = jObj.SelectToken(refParent + refName);
                                    properties = jObj.SelectToken(refParent + refName).Parent.Children();
                                }
                            }
                            if (properties == null)
                            {
                                // A top-level Swagger 2 definition, one whose grandparent path is
                                // exactly "definitions", is unpacked by shape. Its properties
                                // block gives the fields. A bare "type" marks a simple alias,
                                // walked through its JProperty as a single field. Otherwise its
                                // own members are used.
                                if (refToken.Path.StartsWith("definitions.") && refToken.Parent.Parent != null && refToken.Parent.Parent.Path.Equals("definitions"))
                                {
                                    if (refToken["properties"] != null)
                                    {
                                        properties = refToken["properties"].Children();
                                    }
                                    else if (refToken["type"] != null)
                                    {
                                        properties = refToken.Parent;
                                        isTypeOnly = true;
                                    }
                                    else
                                    {
                                        properties = refToken.Children();
                                    }
                                }
                                else
                                {
                                    // References elsewhere, for example under components, yield
                                    // the referenced object as a one-item sequence.
                                    properties = jObj.SelectToken(found.Replace("#/", "").Replace("/", ".")).Parent.Children();
                                }
                            }
                        }
                    }
                    else
                    {
                        // An inline properties block is walked through the child's own members.
                        properties = child.Children();
                    }
                    // A failure while walking one child logs the table code and moves on to the
                    // next child. Fields already added for this child stay in ti.field.
                    try
                    {
                        foreach (JToken property in properties)
                        {
                            // By default the members of each property become the candidate fields.
                            IEnumerable<JToken> fields = property.Children();
                            // A property that is just a $ref is swapped for the object it
                            // references.
                            if (property.ToString().Contains("\"$ref\":") && global::galrarix.Library.Strings.GroomWhiteSpace(property.ToString()).StartsWith("{\"$ref\":"))
                            {
                                string refText = property.ToString();
                                if (global::galrarix.Library.Strings.FindBlock("\"$ref\": \"", "\"", ref refText, out rest, out found))
                                {
                                    fields = jObj.SelectToken(found.Replace("#/", "").Replace("/", ".")).Parent.Children();
                                }
                            }
                            else if (isParameters || isTypeOnly)
                            {
                                fields = properties;
                            }
                            else if (property.Path.EndsWith(".allOf"))
                            {
                                if (property[0].ToString().Contains("\"$ref\""))
                                {
                                    try
                                    {
                                        if (property[1].ToString().Contains("\"type\""))
                                        {
                                            fields = property[1]["properties"].Children();
                                        }
                                    }
                                    catch
                                    {
                                        string allOfRefText = property[0].ToString();
                                        if (global::galrarix.Library.Strings.FindBlock("\"$ref\": \"", "\"", ref allOfRefText, out rest, out found))
                                        {
                                            fields = jObj.SelectToken(found.Replace("#/", "").Replace("/", "."));
                                        }
                                    }
                                }
                                else
                                {
                                    // An allOf whose first entry is inline takes that entry's
                                    // properties.
                                    fields = property[0]["properties"].Children();
                                }
                            }
                            foreach (JToken fieldToken in fields)
                            {
                                // The field code is the part of the token path after its last dot.
                                // For example, "definitions.Pet.properties.petName" gives
                                // "petName", and a parameter at "...get.parameters[0]" gives
                                // "parameters[0]".
                                string code = global::galrarix.Library.Strings.MidZ(fieldToken.Path, fieldToken.Path.LastIndexOf(".") + 1, 1000);
                                string name = "";
                                try
                                {
                                    // Members take their property name. Parameter objects take
                                    // their "name" value. When the indexer throws, for example on
                                    // a value token, the code is used instead.
                                    if (fieldToken.Type == JTokenType.Property)
                                    {
                                        name = code;
                                    }
                                    else if (fieldToken["name"] != null)
                                    {
                                        name = (string)fieldToken["name"];
                                    }
                                }
                                catch
                                {
                                    name = code;
                                }
                                // Underscores and line breaks become spaces and double spaces are
                                // collapsed. For example, "first__name" becomes "first name".
                                if (name.Contains("\n") || name.Contains("\r") || name.Contains("  ") || name.Contains("_"))
                                {
                                    name = name.Replace("_", " ").Replace("\n", " ").Replace("\r", " ").Replace("   ", " ").Replace("  ", " ").Replace("  ", " ").Replace("  ", " ");
                                }
                                string paramIn = "";
                                string required = "";
                                // Parameter codes carry their location. A parameter with "in":
                                // "query" and name "page size" gets the code "__query_" plus the
                                // result of CodeGroomForInvalidChars on "page_size".
                                if (isParameters)
                                {
                                    if (fieldToken.Type == JTokenType.Property)
                                    {
                                        code = "__param_" + name;
                                    }
                                    else if (fieldToken["in"] != null)
                                    {
                                        paramIn = (string)fieldToken["in"];
                                        code = "__" + paramIn + "_" + global::galrarix.Library.Strings.CodeGroomForInvalidChars(name.Replace(" ", "_"));
                                    }
                                    else
                                    {
                                        code = "__param_" + global::galrarix.Library.Strings.CodeGroomForInvalidChars(name.Replace(" ", "_"));
                                    }
                                }
                                else if (!code.StartsWith("__") && !prefixCode.StartsWith("__"))
                                {
                                    if (parentNode.Path.EndsWith(".requestBody", StringComparison.OrdinalIgnoreCase))
                                    {
                                        code = "__body_" + name.Replace(" ", "_");
                                    }
                                    else if (tableUrlMethod.Length > 0 && !tableUrlMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
                                    {
                                        code = "__response_" + name.Replace(" ", "_");
                                    }
                                }
                                // The SQL column name joins the prefix and code with underscores.
                                // For example, prefixCode "owner" plus the separator, with code
                                // "name", gives "[owner_name]".
                                string sqlName = ("[" + prefixCode + code + "]").Replace(this._pathSep, "_");
                                string description = "";
                                string descriptionExt = "";
                                string format = "";
                                string type = "";
                                string title = "";
                                string validationBuffer = "";
                                // maxLength holds the schema's declared limit, and length holds
                                // the width derived from enum descriptions. The larger of the two
                                // becomes the column length further down.
                                int maxLength = 0;
                                int length = 0;
                                string nullable = "";
                                string apiPath = "";
                                // Set when a keyword cannot be read as the expected type. The
                                // whole field is then dropped.
                                bool hasError = false;
                                // Each attribute is one keyword of the field's schema. For
                                // parameters the field is re-selected from the root by its path
                                // before its members are walked.
                                IEnumerable<JToken> attributes = fieldToken.Children();
                                if (isParameters)
                                {
                                    attributes = jObj.SelectToken(fieldToken.Path);
                                }
                                foreach (JToken attribute in attributes)
                                {
                                    // apiPath is overwritten for every attribute, so it ends as
                                    // the path of the last attribute visited, with its first
                                    // "definitions." removed.
                                    if (attribute.Type == JTokenType.Property)
                                    {
                                        apiPath = global::galrarix.Library.Strings.ReplaceFirst(attribute.Path, "definitions.", "");
                                        JProperty jProperty = attribute as JProperty;
                                        if (jProperty.Name.Equals("description"))
                                        {
                                            descriptionExt = jProperty.Value.ToString();
                                        }
                                        else if (jProperty.Name.Equals("format"))
                                        {
                                            format = jProperty.Value.ToString();
                                        }
                                        else if (jProperty.Name.Equals("type"))
                                        {
                                            type = jProperty.Value.ToString();
                                        }
                                        else if (jProperty.Name.Equals("title"))
                                        {
                                            title = jProperty.Value.ToString();
                                        }
                                        else if (jProperty.Name.Equals("nullable"))
                                        {
                                            nullable = jProperty.Value.ToString();
                                        }
                                        else if (jProperty.Name.Equals("required"))
                                        {
                                            required = jProperty.Value.ToString();
                                        }
                                        else if (jProperty.Name.Equals("x-is-msdate") && global::galrarix.Library.Data.IsYes(jProperty.Value.ToString()))
                                        {
                                            type = "DateTime";
                                        }
                                        else if (jProperty.Name.Equals("maxLength"))
                                        {
                                            maxLength = global::galrarix.Library.Data.ValInt(jProperty.Value.ToString());
                                        }
                                        else if (jProperty.Name.Equals("enum"))
                                        {
                                            foreach (JToken enumToken in jProperty.Value)
                                            {
                                                string enumValue = enumToken.ToString();
                                                string enumDescription = global::galrarix.Library.Strings.TranformObjectNameIntoDescription(enumValue.Replace(".", " "), abbrList);
                                                if (enumDescription.Length > length)
                                                {
                                                    length = enumDescription.Length;
                                                }
                                                validationBuffer = validationBuffer + "<item>\r\n  <code>" + enumValue + "</code>\r\n  <description>" + enumDescription + "</description>\r\n  <where>{_Field.SQL.Name} = " + global::galrarix.Library.Data.QuoteProtect(enumValue, "'") + "</where>\r\n  <value>" + enumValue + "</value>\r\n</item>\r\n";
                                            }
                                            // The longest description is rounded up to a column
                                            // width with headroom: up to 5 → 10, 6–10 → 15, 11–15
                                            // → 20, 16–20 → 25, 21–25 → 30, 26–30 → 50, 31–50 →
                                            // 70, 51–100 → 150, 101–200 → 250, 201–300 → 300.
                                            // Longer values are kept as they are. For example,
                                            // "Pending Review" (14 characters) gives 20.
                                            if (length <= 5)
                                            {
                                                length = 10;
                                            }
                                            else if (length <= 10)
                                            {
                                                length = 15;
                                            }
                                            else if (length <= 15)
                                            {
                                                length = 20;
                                            }
                                            else if (length <= 20)
                                            {
                                                length = 25;
                                            }
                                            else if (length <= 25)
                                            {
                                                length = 30;
                                            }
                                            else if (length <= 30)
                                            {
                                                length = 50;
                                            }
                                            else if (length <= 50)
                                            {
                                                length = 70;
                                            }
                                            else if (length <= 100)
                                            {
                                                length = 150;
                                            }
                                            else if (length <= 200)
                                            {
                                                length = 250;
                                            }
                                            else if (length <= 300)
                                            {
                                                length = 300;
                                            }
                                            // A non-empty list is preceded by the writebackUseCode
                                            // marker and an "<ALL>" item.
                                            if (validationBuffer.Length > 0)
                                            {
                                                validationBuffer = "<writebackUseCode>\r\n<item>\r\n  <code><ALL></code>\r\n  <description>All</description>\r\n</item>\r\n" + validationBuffer;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        apiPath = global::galrarix.Library.Strings.ReplaceFirst(attribute.Path, "definitions.", "");
                                        try
                                        {
                                            if (attribute["description"] != null)
                                            {
                                                descriptionExt = (string)attribute["description"];
                                            }
                                            if (attribute["format"] != null)
                                            {
                                                format = (string)attribute["format"];
                                            }
                                            if (attribute["type"] != null)
                                            {
                                                type = (string)attribute["type"];
                                            }
                                            if (attribute["title"] != null)
                                            {
                                                title = (string)attribute["title"];
                                            }
                                            if (attribute["nullable"] != null)
                                            {
                                                nullable = (string)attribute["nullable"];
                                            }
                                            if (attribute["required"] != null)
                                            {
                                                required = (string)attribute["required"];
                                            }
                                            if (attribute["maxLength"] != null)
                                            {
                                                maxLength = (int)attribute["maxLength"];
                                            }
                                            if (attribute["x-is-msdate"] != null && global::galrarix.Library.Data.IsYes((string)attribute["x-is-msdate"]))
                                            {
                                                type = "DateTime";
                                            }
                                        }
                                        catch
                                        {
                                            hasError = true;
                                            continue;
                                        }
                                        // Enum handling here mirrors the JProperty branch above:
                                        // the same item format and the same width buckets.
                                        if (attribute["enum"] != null)
                                        {
                                            foreach (JToken enumToken in attribute["enum"].Children())
                                            {
                                                string enumValue = enumToken.ToString();
                                                string enumDescription = global::galrarix.Library.Strings.TranformObjectNameIntoDescription(enumValue.Replace(".", " "), abbrList);
                                                if (enumDescription.Length > length)
                                                {
                                                    length = enumDescription.Length;
                                                }
                                                validationBuffer = validationBuffer + "<item>\r\n  <code>" + enumValue + "</code>\r\n  <description>" + enumDescription + "</description>\r\n  <where>{_Field.SQL.Name} = " + global::galrarix.Library.Data.QuoteProtect(enumValue, "'") + "</where>\r\n  <value>" + enumValue + "</value>\r\n</item>\r\n";
                                            }
                                            if (length <= 5)
                                            {
                                                length = 10;
                                            }
                                            else if (length <= 10)
                                            {
                                                length = 15;
                                            }
                                            else if (length <= 15)
                                            {
                                                length = 20;
                                            }
                                            else if (length <= 20)
                                            {
                                                length = 25;
                                            }
                                            else if (length <= 25)
                                            {
                                                length = 30;
                                            }
                                            else if (length <= 30)
                                            {
                                                length = 50;
                                            }
                                            else if (length <= 50)
                                            {
                                                length = 70;
                                            }
                                            else if (length <= 100)
                                            {
                                                length = 150;
                                            }
                                            else if (length <= 200)
                                            {
                                                length = 250;
                                            }
                                            else if (length <= 300)
                                            {
                                                length = 300;
                                            }
                                            if (validationBuffer.Length > 0)
                                            {
                                                validationBuffer = "<writebackUseCode>\r\n<item>\r\n  <code><ALL></code>\r\n  <description>All</description></item>\r\n" + validationBuffer;
                                            }
                                        }
                                    }
                                }
                                // Fields whose keywords could not be read are not added at all.
                                if (!hasError)
                                {
                                    // OpenAPI 3 parameters keep type and format inside a nested
                                    // "schema" object. That object is consulted only when neither
                                    // was found directly.
                                    if (format.Length == 0 && type.Length == 0)
                                    {
                                        JToken schemaToken = jObj.SelectToken(fieldToken.Path + ".schema");
                                        if (schemaToken != null)
                                        {
                                            if (schemaToken["type"] != null)
                                            {
                                                type = (string)schemaToken["type"];
                                            }
                                            if (schemaToken["format"] != null)
                                            {
                                                format = (string)schemaToken["format"];
                                            }
                                        }
                                    }
                                    // The format drives the SQL type mapping, so it falls back to
                                    // the JSON type. "number" is mapped to "double". For example,
                                    // type "integer" with no format gives format "integer".
                                    if (format.Length == 0)
                                    {
                                        if (type.Length > 0)
                                        {
                                            format = type;
                                        }
                                        if (format.Equals("number"))
                                        {
                                            format = "double";
                                        }
                                    }
                                    // The schema's own "description" text went to descriptionExt;
                                    // the display description is built here. A multi-word title is
                                    // used as is. Otherwise the code, stripped of its location
                                    // prefix and with dots turned into spaces, goes through
                                    // TranformObjectNameIntoDescription.
                                    if (description.Length == 0)
                                    {
                                        if (title.Contains(" ") && title.Length > 2)
                                        {
                                            description = title;
                                        }
                                        else
                                        {
                                            description = global::galrarix.Library.Strings.TranformObjectNameIntoDescription(code.Replace("__body_", "").Replace("__query_", "").Replace("__path_", "").Replace("__header_", "").Replace("__response_", "").Replace(".", " "), abbrList);
                                        }
                                    }
                                    else if (description.Contains("\n") || description.Contains("\r") || description.Contains("  ") || description.Contains("_"))
                                    {
                                        description = description.Replace("_", " ").Replace("\n", " ").Replace("\r", " ").Replace("   ", " ").Replace("  ", " ").Replace("  ", " ").Replace("  ", " ");
                                    }
                                    string fieldText = fieldToken.ToString();
                                    // The shared counter advances before the field is known to be
                                    // added. Fields that recurse or are skipped below still
                                    // consume a number, and gaps in ordinals are therefore
                                    // possible.
                                    ordinalNo = (short)(ordinalNo + 1);
                                    short ordinal = ordinalNo;
                                    bool typeFromRef = false;
                                    // A field that points to another schema and has no scalar type
                                    // is treated as a nested object. It is recursed into unless
                                    // its type can be read from the reference name.
                                    if (fieldText.Contains("\"$ref\": \""))
                                    {
                                        if (type.Length == 0 || type.Equals("object") || type.Equals("array") || fieldText.Contains("\"body\""))
                                        {
                                            string refType = "";
                                            if (global::galrarix.Library.Strings.FindBlock("\"$ref\": \"", "\"", ref fieldText, out rest, out found))
                                            {
                                                refType = found;
                                                // Inside allOf with no declared type, the type is
                                                // taken from the reference's suffix. For example,
                                                // "#/components/schemas/OptionalInteger" gives
                                                // Integer and "...Date-Time" gives DateTime. Any
                                                // other suffix defaults to String, so this branch
                                                // always sets typeFromRef.
                                                if (fieldText.Contains("\"allOf\"") && type.Length == 0)
                                                {
                                                    if (refType.EndsWith("Integer", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "Integer";
                                                    }
                                                    else if (refType.EndsWith("Double", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "Double";
                                                    }
                                                    else if (refType.EndsWith("Float", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "Float";
                                                    }
                                                    else if (refType.EndsWith("Date", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "Date";
                                                    }
                                                    else if (refType.EndsWith("DateTime", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "DateTime";
                                                    }
                                                    else if (refType.EndsWith("Date-Time", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "DateTime";
                                                    }
                                                    else if (refType.EndsWith("Boolean", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "Boolean";
                                                    }
                                                    else if (refType.EndsWith("String", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        type = "String";
                                                    }
                                                    else
                                                    {
                                                        type = "String";
                                                    }
                                                    typeFromRef = type.Length > 0;
                                                }
                                            }
                                            if (!typeFromRef)
                                            {
                                                // Recursion stops beyond four nested levels, or
                                                // beyond the configured maximum when one is set.
                                                if (depth > 4 || (maxDepth > 0 && depth > maxDepth))
                                                {
                                                    continue;
                                                }
                                                // The callee lowers depth again on its last line, so
                                                // this increment and that decrement pair up across
                                                // the by-reference parameter.
                                                depth = depth + 1;
                                                // The referenced object's fields are imported with
                                                // this field's code and description as prefixes. For
                                                // example, an "owner" field gives child codes
                                                // "owner" plus the separator plus the child name,
                                                // and descriptions prefixed with the owner
                                                // description and " - ".
                                                this.ImportSwaggerOpenApiFields(tiList, ti, fieldToken, tableUrlMethod, "", prefixCode + code + this._pathSep, prefixDesc + description + " - ", jObj, abbrList, ref ordinalNo, ref depth);
                                                continue;
                                            }
                                        }
                                    }
                                    // An inline nested object is recursed into through its exact
                                    // path, passed as startPath. This branch only checks the fixed
                                    // limit of 4, not maxDepth.
                                    if (!typeFromRef && !code.Equals("properties") && fieldText.Contains("\"properties\":"))
                                    {
                                        if (depth > 4)
                                        {
                                            continue;
                                        }
                                        depth = depth + 1;
                                        string nestedPath = property.Path + "." + code;
                                        this.ImportSwaggerOpenApiFields(tiList, ti, fieldToken, tableUrlMethod, nestedPath, prefixCode + code + this._pathSep, prefixDesc + description + " - ", jObj, abbrList, ref ordinalNo, ref depth);
                                        continue;
                                    }
                                    // With no usable type, a string or number type inside an allOf
                                    // or oneOf is used. A leftover "null" type is cleared.
                                    if (type.Length == 0 || type.Equals("null"))
                                    {
                                        if (fieldText.Contains("\"allOf\"") || fieldText.Contains("\"oneOf\""))
                                        {
                                            if (fieldText.Contains("\"type\": \"string\""))
                                            {
                                                type = "string";
                                            }
                                            else if (fieldText.Contains("\"type\": \"number\""))
                                            {
                                                type = "Double";
                                            }
                                            if (type.Equals("null"))
                                            {
                                                type = "";
                                            }
                                        }
                                    }
                                    // Titles that name a primitive type override the format. For
                                    // example, "List<Int64>" contains "<int64>" and gives bigint.
                                    // The int32 and datetime cases are skipped when the type
                                    // already says so. String and decimal titles apply only when
                                    // the type is empty, null or, for decimal, string.
                                    if (title.Length > 0)
                                    {
                                        string titleLower = title.ToLower();
                                        if ((titleLower.Equals("int32") || titleLower.Contains("<int32>") || titleLower.Contains("<int>") || titleLower.Contains("<integer>")) && !type.StartsWith("Int", StringComparison.OrdinalIgnoreCase))
                                        {
                                            format = "int";
                                        }
                                        else if (titleLower.Equals("int64") || titleLower.Contains("<int64>"))
                                        {
                                            format = "bigint";
                                        }
                                        else if (titleLower.Equals("boolean") || titleLower.Contains("<boolean>"))
                                        {
                                            format = "boolean";
                                        }
                                        else if (titleLower.Equals("bit") || titleLower.Contains("<bit>"))
                                        {
                                            format = "boolean";
                                        }
                                        else if (titleLower.Equals("byte") || titleLower.Contains("<byte>"))
                                        {
                                            format = "byte";
                                        }
                                        else if ((titleLower.Equals("datetime") || titleLower.Contains("<datetime>")) && !type.StartsWith("date", StringComparison.OrdinalIgnoreCase))
                                        {
                                            format = "datetime";
                                        }
                                        else if (titleLower.Equals("date") || titleLower.Contains("<date>"))
                                        {
                                            format = "date";
                                        }
                                        else if ((titleLower.Equals("string") || titleLower.Contains("<string>")) && (type.Length == 0 || type.Equals("null", StringComparison.OrdinalIgnoreCase)))
                                        {
                                            format = "string";
                                        }
                                        else if ((titleLower.Equals("decimal") || titleLower.Contains("<decimal>")) && (type.Length == 0 || type.Equals("string", StringComparison.OrdinalIgnoreCase)))
                                        {
                                            format = "double";
                                        }
                                        else if (titleLower.Equals("uri") || titleLower.Contains("<uri>"))
                                        {
                                            format = "string";
                                        }
                                        else if (titleLower.Equals("uuid") || titleLower.Contains("<uuid>") || titleLower.Equals("uuidv4") || titleLower.Contains("<uuidv4>") || titleLower.Equals("guid") || titleLower.Contains("<guid>"))
                                        {
                                            // For GUID-like titles the format becomes uuid. A
                                            // description that merely says UUID or GUID is
                                            // replaced by one built from the code.
                                            format = "uuid";
                                            if (description.ToUpper().Contains("UUID") || description.ToUpper().Contains("GUID"))
                                            {
                                                description = global::galrarix.Library.Strings.TranformObjectNameIntoDescription(code, abbrList);
                                            }
                                        }
                                        else if (titleLower.Equals("rfc3339 datetime") || titleLower.Contains("<rfc3339 datetime>"))
                                        {
                                            // An RFC 3339 title on a string field makes it a
                                            // datetime column. A description that just names the
                                            // RFC is rebuilt from the code.
                                            if (type.Equals("string"))
                                            {
                                                format = "datetime";
                                                if (description.Contains("3339"))
                                                {
                                                    description = global::galrarix.Library.Strings.TranformObjectNameIntoDescription(code, abbrList);
                                                }
                                            }
                                        }
                                    }
                                    // The item starts as a String/Text field. Both the bracketed
                                    // name and the plain original name pass through
                                    // ImportSqlMaxWidthCheck with the full description, and the
                                    // ordinal comes from the shared counter.
                                    Schema.Field.Item item = new Schema.Field.Item(Schema.Field.Category.Field, code, prefixDesc + description, this.ImportSqlMaxWidthCheck(sqlName, prefixDesc + description), Schema.Field.CalDataType.String, Schema.Field.SqlDataType.Text)
                                    {
                                        sql = 
                                        {
                                            orginal = 
                                            {
                                                name = this.ImportSqlMaxWidthCheck(sqlName.Replace("[", "").Replace("]", ""), prefixDesc + description),
                                                ordinal = ordinal
                                            }
                                        }
                                    };
                                    // Nested codes keep their parent prefix, and a "__body_"
                                    // marker is dropped from them.
                                    if (prefixCode.Length > 0)
                                    {
                                        if (code.StartsWith("__"))
                                        {
                                            item.code = prefixCode + code.Replace("__body_", "");
                                        }
                                        else
                                        {
                                            item.code = prefixCode + code;
                                        }
                                    }
                                    else
                                    {
                                        item.code = code;
                                    }
                                    // For write methods every code not already marked with "__"
                                    // becomes a "__response_" field. Such fields are hidden
                                    // further down.
                                    if (tableUrlMethod.Equals("post", StringComparison.OrdinalIgnoreCase) || tableUrlMethod.Equals("put", StringComparison.OrdinalIgnoreCase) || tableUrlMethod.Equals("patch", StringComparison.OrdinalIgnoreCase) || tableUrlMethod.Equals("delete", StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (!item.code.StartsWith("__"))
                                        {
                                            item.code = "__response_" + item.code;
                                        }
                                    }
                                    item.descriptionExt.xntext = descriptionExt;
                                    // Mapping is tried on the format first. When that gives
                                    // SqlDataType.None, the raw type is tried. If that also fails,
                                    // the raw type is kept as the original type name, and "object"
                                    // becomes a text column.
                                    item.sql.ConvertDotNetTypeToSqlDataType(format, ref item.sql.orginal.dataType, ref item.sql.length, ref item.sql.scale);
                                    item.sql.dataType = item.sql.GetDataTypeBasedOnSqlDataType(item.sql.orginal.dataType);
                                    if (item.sql.dataType == Schema.Field.SqlDataType.None && type.Length > 0)
                                    {
                                        item.sql.ConvertDotNetTypeToSqlDataType(type, ref item.sql.orginal.dataType, ref item.sql.length, ref item.sql.scale);
                                        item.sql.dataType = item.sql.GetDataTypeBasedOnSqlDataType(item.sql.orginal.dataType);
                                        if (item.sql.dataType == Schema.Field.SqlDataType.None)
                                        {
                                            item.sql.orginal.dataType = type;
                                            if (type.Equals("object", StringComparison.OrdinalIgnoreCase))
                                            {
                                                item.sql.dataType = Schema.Field.SqlDataType.Text;
                                                item.dataType = Schema.Field.CalDataType.String;
                                            }
                                        }
                                    }
                                    // The calculated type is derived from the SQL type, which the
                                    // call may adjust through its ref parameter. DateTime columns
                                    // are then pinned to datetime2.
                                    item.dataType = item.GetDataTypeBasedOnSqlEnumDataType(ref item.sql.dataType, item.sql.orginal.dataType, "");
                                    if (item.sql.dataType == Schema.Field.SqlDataType.DateTime)
                                    {
                                        item.sql.dataType = Schema.Field.SqlDataType.DateTime;
                                        item.sql.orginal.dataType = "datetime2";
                                    }
                                    else if (item.sql.dataType == Schema.Field.SqlDataType.Time)
                                    {
                                        item.sql.dataType = Schema.Field.SqlDataType.Time;
                                    }
                                    // Boolean formats stay String fields with a yes/no filter.
                                    // uuid becomes a 36-character uniqueidentifier. byte becomes a
                                    // varbinary picture.
                                    if (format.Equals("boolean", StringComparison.OrdinalIgnoreCase))
                                    {
                                        item.dataType = Schema.Field.CalDataType.String;
                                        item.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.BooleanYesNo;
                                    }
                                    else if (format.Equals("uuid"))
                                    {
                                        item.dataType = Schema.Field.CalDataType.GUID;
                                        item.sql.dataType = Schema.Field.SqlDataType.GUID;
                                        item.sql.length = 36;
                                        item.sql.orginal.dataType = "uniqueidentifier";
                                    }
                                    else if (format.Equals("byte"))
                                    {
                                        item.dataType = Schema.Field.CalDataType.BinaryPicture;
                                        item.sql.dataType = Schema.Field.SqlDataType.Binary;
                                        item.sql.orginal.dataType = "varbinary";
                                    }
                                    // An enum list turns the filter into a value list that
                                    // defaults to the "<ALL>" item.
                                    if (validationBuffer.Length > 0)
                                    {
                                        item.behaviour.filter.defaultValue1 = "<ALL>";
                                        item.behaviour.filter.validationBuffer = validationBuffer;
                                        item.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.ValueList;
                                    }
                                    // An explicit nullable keyword is honoured. Every other case
                                    // marks the column nullable.
                                    if (nullable.Length > 0)
                                    {
                                        item.sql.isNullable = global::galrarix.Library.Data.IsYes(nullable);
                                    }
                                    else if (type.ToLower().Contains("nullable"))
                                    {
                                        item.sql.isNullable = true;
                                    }
                                    else
                                    {
                                        item.sql.isNullable = true;
                                    }
                                    // The declared maxLength wins over the enum width when larger.
                                    // A zero result keeps whatever length the type mapping set.
                                    if (maxLength > length)
                                    {
                                        length = maxLength;
                                    }
                                    if (length > 0)
                                    {
                                        item.sql.length = length;
                                    }
                                    if (apiPath.Length > 0)
                                    {
                                        item.comment = item.comment + "<ApiPath[" + apiPath + "]>";
                                    }
                                    // A truthy "required" keyword tags the field as needing a
                                    // value on writeback.
                                    if (required.Length > 0 && global::galrarix.Library.Data.IsYes(required))
                                    {
                                        item.comment += "<WritebackValueRequired>";
                                    }
                                    // Parameters become writeback inputs. All except body
                                    // parameters are mandatory on writeback, and they are tagged
                                    // so that they are left out of SQL.
                                    if (isParameters)
                                    {
                                        item.behaviour.allowWriteBack = true;
                                        if (!paramIn.Equals("body"))
                                        {
                                            item.behaviour.filter.mandatory = Schema.Field.FilterMandatory.Writeback;
                                        }
                                        item.comment += "<SQL.Ignor>";
                                    }
                                    if (item.code.StartsWith("__response_"))
                                    {
                                        item.visible = false;
                                    }
                                    // Length defaults are adjusted before the duplicate check and
                                    // the array rules below. Those rules may still override the
                                    // length.
                                    this.ImportFieldLengthAutoSet(item);
                                    // Plain codes are always added. "__" codes are added only when
                                    // not already present, which drops the repeated parameter
                                    // passes.
                                    if (!item.code.StartsWith("__") || !ti.field.FindCode(item.code))
                                    {
                                        if (!item.code.StartsWith("__"))
                                        {
                                            // The JSON path is derived from the code by
                                            // JSONPathForSqlGroom, rooted at "$." with the path
                                            // separator.
                                            item.comment = item.comment + "<ApiJsonPath[" + global::galrarix.Library.Strings.JSONPathForSqlGroom(item.code, this._pathSep, "$.") + "]>";
                                        }
                                        // Fields nested under an array-typed parent record that
                                        // parent, which is prefixCode without its last separator.
                                        // For example, "items" plus the separator gives
                                        // <ApiArray[items]>.
                                        if (isArray && prefixCode.Length > 0)
                                        {
                                            item.comment = item.comment + "<ApiArray[" + global::galrarix.Library.Strings.ReplaceLast(prefixCode, this._pathSep, "") + "]><SQL.Sync.Schema>";
                                        }
                                        // A literal "null" type name is cleared, and text columns
                                        // are given nvarchar.
                                        if (item.sql.orginal.dataType.Equals("null"))
                                        {
                                            item.sql.orginal.dataType = "";
                                            if (item.sql.dataType == Schema.Field.SqlDataType.Text)
                                            {
                                                item.sql.orginal.dataType = "nvarchar";
                                            }
                                        }
                                        // A SQL name with brackets inside it is flattened and
                                        // rewrapped. For example, "[tags[0]_name]" becomes
                                        // "[tags0_name]", and the original name becomes
                                        // "tags0_name".
                                        if (item.sql.name.Length > 2 && item.sql.name.IndexOf("[", 1) > 0)
                                        {
                                            item.sql.name = item.sql.name.Replace("[", "").Replace("]", "").Trim();
                                            item.sql.orginal.name = item.sql.name;
                                            item.sql.name = "[" + item.sql.name + "]";
                                        }
                                        // Members reached through oneOf[0] to oneOf[2] have that
                                        // segment removed from code, comment, SQL name and
                                        // description. The field is stored as a text column with
                                        // original type "object".
                                        if (code.Contains("oneOf["))
                                        {
                                            for (int oneOf = 0; oneOf < 3; oneOf++)
                                            {
                                                string oneOfIndex = oneOf.ToString();
                                                item.code = item.code.Replace(this._pathSep + "oneOf[" + oneOfIndex + "]", "");
                                                item.comment = item.comment.Replace(".\"oneOf[" + oneOfIndex + "]\"", "").Replace(".oneOf[" + oneOfIndex + "].type", "");
                                                item.sql.name = item.sql.name.Replace("_oneOf" + oneOfIndex, "");
                                                item.description.xntext = item.description.xntext.Replace(" - One Of " + oneOfIndex, "");
                                            }
                                            item.sql.orginal.name = item.sql.name.Replace("[", "").Replace("]", "");
                                            item.dataType = Schema.Field.CalDataType.String;
                                            item.sql.dataType = Schema.Field.SqlDataType.Text;
                                            item.sql.orginal.dataType = "object";
                                        }
                                        // A field that is itself an array of primitives is marked
                                        // unique and tagged as a simple array at apiPath. String
                                        // arrays get width 100 when the name ends in "id]" or
                                        // "ids]", otherwise 200, whenever the length is unset or
                                        // above 200.
                                        if (type.Equals("array", StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (item.dataTypeBase == Schema.Field.CalDataTypeBase.String)
                                            {
                                                item.sql.isUnique = true;
                                                if (item.sql.length <= 0 || item.sql.length > 200)
                                                {
                                                    if (item.sql.name.EndsWith("ids]", StringComparison.OrdinalIgnoreCase) || item.sql.name.EndsWith("id]", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        item.sql.length = 100;
                                                    }
                                                    else
                                                    {
                                                        item.sql.length = 200;
                                                    }
                                                }
                                            }
                                            else if (item.dataTypeBase == Schema.Field.CalDataTypeBase.Number || item.dataTypeBase == Schema.Field.CalDataTypeBase.Number || item.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                            {
                                                item.sql.isUnique = true;
                                            }
                                            item.comment = item.comment + "<ApiArray[" + apiPath + "]><SQL.Sync.Schema><ApiSimpleArray>";
                                        }
                                        // Once the table holds more than maxFields fields, the
                                        // break ends the loop over the current property's fields.
                                        ti.field.Add(item);
                                        if (maxFields > 0 && ti.field.items.Count > maxFields)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // For parameters the first pass already covered the whole list, so
                            // later properties are not walked.
                            if (isParameters)
                            {
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // Logs the table code; the next child is still processed.
                        System.Console.WriteLine("table field err: " + ti.code);
                    }
                }
            }
            catch
            {
                // Logs the node path whose processing failed.
                System.Console.WriteLine("ERROR: field path " + parentNode.Path);
            }
            // Pairs with the caller's increment before the recursive call, so depth reflects the
            // nesting level again when control returns.
            depth = depth - 1;
        }
    }
}
