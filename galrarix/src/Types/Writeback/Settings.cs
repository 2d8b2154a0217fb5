/*
 * Stores the writeback configuration for one product and table pair: identity codes, display texts
 * and button switches, a colour style, scheduler limits, form linkage, a nested SettingsSecurity
 * block and a stage row number. Every new instance, including one the serializer builds, starts
 * with a fresh random ID and a stageRowID of -(1000000 + n), where Random.Next(1, 99999) gives n
 * from 1 to 99998. That puts the value between -1099998 and -1000001, and values present in the
 * XML then replace these. The helpers read and write the whole object as XML text or files through
 * the library's Serialize class.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Types.Writeback
{
    /// <summary>
    /// represents the write-back settings for a specific product and table combination, serialised and stored in the as a JSON within the configuration field of the cm_device_edit.WriteBackSettings table, allowing for customisation of how data is processed
    /// </summary>
    [Serializable, XmlType("WritebackSettings", Namespace = "Types.WriteBack")]
    public class Settings
    {
        /// <summary>
        /// enables our web api to work with the setting in a clearer to understand context
        /// </summary>
        [Serializable, XmlType("WritebackSettingsColorStyle", Namespace = "Types.WriteBack")]
        public enum ColorStyle
        {
            /// <summary>
            /// colorStyle starts at Default, the first member, with value 0.
            /// </summary>
            Default, Red, Blue, Sky, Green, Yellow, Orange, Brown, Purple, Black, Grey, White, DarkRed, DarkBlue, DarkGreen, DarkYellow, DarkOrange, DarkBrown, DarkPurple, DarkGrey
        }
        /// <summary>
        /// unique ID of the write-back table setting configuration in the cm_device_edit database
        /// </summary>
        [XmlAttribute]
        public Guid ID = System.Guid.NewGuid();

        /// <summary>
        /// represents the service code this information is associated with - not used at present
        /// </summary>
        [XmlAttribute]
        public string serviceCode = "";

        /// <summary>
        /// represents the solution/data model the write-back work is being configured for
        /// </summary>
        [XmlAttribute]
        public string productCode = "";
        
        /// <summary>
        /// represents the write-back table the configuration is for indicating what form should be presented
        /// </summary>
        [XmlAttribute]
        public string tableCode = "";
        
        /// <summary>
        /// indicates whether the write-back table is enabled for use and thus whether the result set for forms should include forms tables
        /// </summary>
        [XmlAttribute]
        public bool enabled = true;

        /// <summary>
        /// presentation label for the form and/or table, not a runtime overriding label just presentational
        /// </summary>
        [XmlAttribute]
        public string title = "";

        /// <summary>
        /// a tool tip hover type help description for what this write-back function is for, not used for much in terms of execution,
        /// more just presentational on forms and for wb-editor experience.
        /// </summary>
        [XmlAttribute]
        public string description = "";

        /// <summary>
        /// a link URL to a page or website that the user can click to learn more about the write-back function, also just for presentational purposes
        /// </summary>
        [XmlAttribute]
        public string linkURL = "";

        /// <summary>
        /// a link label that will be displayed as a clickable link in the UI, it allows any site/partner specific data to attached to write-back
        /// configuration as pairs of URL and Descriptions
        /// </summary>
        [XmlAttribute]
        public string linkLabel = "";

        /// <summary>
        /// a message that is displayed to the user when the commit confirmation dialog box is presented
        /// </summary>
        [XmlAttribute]
        public string commitMessage = "";
        
        /// <summary>
        /// a message that is displayed to the user when the delete confirmation dialog box i spresented
        /// </summary>
        [XmlAttribute]
        public string deleteMessage = "";
        
        /// <summary>
        /// a caption that is displayed on the submit button of the form, it is not used for anything other than presentational purposes
        /// </summary>
        public string submitCaption = "";
        
        /// <summary>
        /// determines whether the clear button is presented on the form
        /// </summary>
        public bool showClear = true;
        /// <summary>
        /// determines whether the refresh button is presented on the form
        /// </summary>
        public bool showRefresh = true;
        /// <summary>
        /// determines whether the delete button is presented on the form
        /// </summary>
        public bool showDelete = true;

        /// <summary>
        /// colour style used to present the form
        /// </summary>
        public ColorStyle colorStyle = ColorStyle.Default;

        // GUARDRAILS
        /// <summary>
        /// allow the scheduler to work exclusively for a set of data models, this is a comma delimited list of product codes that are allowed to run the scheduler for this table,
        /// no support for multiple productCodes and/or wildcards, simple comma delimitation
        /// </summary>
        public string schedulerCodeList = "";

        /// <summary>
        /// refers to the "scheduler's" mode of operation
        /// </summary>
        public string schedulerMode = "";

        /// <summary>
        /// indicates whether the scheduler runs asynchronously
        /// </summary>
        public bool schedulerAsync = false;

        /// <summary>
        /// refers to the limit of rows to be processed by the scheduler in one run
        /// </summary>
        public int schedulerRowLimit = 1;

        // optional - support for client application forms management to populate defaults on the presentation layer 
        // but not mandatory (useful when a card/form control isn't able to do this fully or at all) 
        // or where the fuller payload of completion is managed by a third party system (which can read the form post data)
        /// <summary>
        /// indicates whether the form associated with this write-back configuration is active
        /// </summary>
        public bool formActive = false;

        /// <summary>
        /// refers to a form identifier that is associated with this write-back configuration, so that the form can be prepopulated with values from this configuration or element on the form can dynamically
        /// drive what presentation elements are shown.  This is useful for etablish column configuration for grouping columns.
        /// </summary>
        public string formID = "";

        /// <summary>
        /// refers to the URL of the form that is associated with this write-back configuration, so that the form can be prepopulated with values from this configuration or element on the form can dynamically
        /// drive what presentation elements are shown.  This is useful for establishing column configuration for grouping columns.
        /// </summary>
        public string formAction = "";

        /// <summary>
        /// refers to the status of the form that is associated with this write-back configuration, which can be used to control the behavior of the form, such as whether it is a new form, an existing form that is being edited,
        /// or a form that is in a certain state like "Processing" or "Completed", the available statuses can depend on functionality native to the module that declares them as the valid values of the form status field.
        /// </summary>
        public string formStatus = "";

        /// <summary>
        /// refers to the submission ID of the form , which is a unique identifier for the form submission that is generated and populated when
        /// the form is first submitted, and which can be used to generate a store and present error messages for form status and individual fields on the form.
        /// </summary>
        public int formSubmissionID = -1;

        /// <summary>
        /// refers to the submission code for the form or submission status code,  which is a string identifier for the form submission that is generated and populated when
        /// the form is first submitted, and which can be used to generate a store and present error messages for form status and individual fields on the form.
        /// This is not used anywhere, it is just a safety net in case we need it in the future.
        /// </summary>
        public string formSubmissionCode = "";

        // security block
        /// <summary>
        /// Reference configuration object containing detailed security configuration for submitting data against the specified table, this includes the ability to define what user tokens are allowed to submit what data - provides a level of
        /// differential personalised experience for users submitting data to the table, which can be used to restrict access to certain tables or treat users differently based on their mapping - even when the user is given access to both schedulers and forms or
        /// neither schedulers or forms - this is application mandatory - it is not permitted to configure full access without off the CRUD - banking wise.
        /// </summary>
        public SettingsSecurity security = new SettingsSecurity();

        /// <summary>
        /// refers to the row id that the form is working on from the stage region, this is used as a commit engine when  processing multiple records from the stage, but
        /// also used when forms work by setting a "negative" number when the form is first summited the form can work in embedded state building up saved stage rows as a batch to be committed together!
        /// we use -1,000,000 as the base since the application uses -100,000,000 from SQL checkings - this is records being created on the fly
        /// </summary>
        public int stageRowID = -(1000000 + new Random().Next(1, 99999));

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public Settings() { }

        /// <summary>
        /// Serializer Automation for deserializing an instance of the Settings configuration from an XML file stored at the specified file path
        /// </summary>
        /// <param name="filename"></param>
        public Settings SerializeFileRead(string filename)
        {
            // Returns a new Settings read from the file with this instance's runtime type and
            // leaves the current instance as it was. Any ID or stageRowID in the file replaces the
            // random values the new object started with.
            return (Settings)Serialize.XmlFileRead(filename, GetType());
        }

        /// <summary>
        /// Serializer Automation for deserializing an instance of the Settings configuration from an XML string representation
        /// </summary>
        /// <param name="buffer"></param>
        public Settings SerializeStringRead(string buffer)
        {
            // An empty string gives a new default Settings, with its own random ID and stage row
            // number, instead of an error; a null buffer throws a NullReferenceException here.
            if (buffer.Length == 0)
                return new Settings();
            // As with the file read, the result is a separate object, so callers must use the
            // return value.
            return (Settings)Serialize.XmlStringRead(buffer, GetType());
        }

        /// <summary>
        /// Serializer Automation for serializing the current Settings configuration instance to an XML file at the specified file path
        /// </summary>
        /// <param name="filename"></param>
        public void SerializeFileWrite(string filename)
        {
            // Writes every serialized member, including security with its attribute1, so the
            // access code reaches the file only in the encrypted form attribute1 holds; the
            // accessCode property itself is marked XmlIgnore and is left out.
            Serialize.XmlFileWrite(filename, this);
        }

        /// <summary>
        /// Serializer automation for serializing the current Settings configuration instance to an XML string representation
        /// </summary>
        public string SerializeStringWrite()
        {
            // Produces the same XML content as SerializeFileWrite, returned as a string.
            return Serialize.XmlStringWrite(this);
        }
    }
}
