/*
 * Models a major.minor.build.revision version with a modified timestamp. It parses version text,
 * bumps the build number with rollover, compares two versions field by field and formats them as
 * text. major, minor and build are integers and revision is free text, so comparisons treat
 * revision as a number only when both sides are integers. The timestamp takes part in comparison
 * and display only when asked for.
 */
namespace galrarix.Schema
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using galrarix.Library;

    [Serializable()]
    [XmlType(TypeName = "CommonVersion", Namespace = "Schema.Version")]
    public class Version
    {
        [XmlAttribute]
        public int major;

        [XmlAttribute]
        public int minor;

        [XmlAttribute]
        public int build;

        [XmlAttribute]
        public string revision = "";

        /// <summary>
        /// Set to the local DateTime.Now at construction, including in the parsing constructors,
        /// unless the date-aware constructor reads a date from the text.
        /// </summary>
        [XmlAttribute]
        public DateTime lastModified = DateTime.Now;

        public Version()
        {
        }

        public Version(int major, int minor, int build, string revision)
        {
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }

        public Version(string buffer)
        {
            // Null or blank text leaves 0.0.0 with an empty revision.
            if (buffer == null)
            {
                return;
            }
            if (buffer.Trim().Length <= 0)
            {
                return;
            }
            // Text without a dot becomes the major number alone, so "7" gives 7.0.0.
            if (!buffer.Contains("."))
            {
                this.major = Data.ValInt(buffer);
                return;
            }
            // Only the first four parts are used and any later ones are ignored. "2.5.17.beta.x"
            // gives major 2, minor 5, build 17 and revision "beta", while "3.1" leaves build at 0.
            string[] xValues = buffer.Split(new char[] { '.' });
            for (int x = 0; x < xValues.Length; x++)
            {
                switch (x)
                {
                    case 0:
                        this.major = Data.ValInt(xValues[x].ToString());
                        break;
                    case 1:
                        this.minor = Data.ValInt(xValues[x].ToString());
                        break;
                    case 2:
                        this.build = Data.ValInt(xValues[x].ToString());
                        break;
                    case 3:
                        this.revision = xValues[x].ToString().Trim();
                        break;
                }
            }
        }

        public Version(string buffer, bool includeDateTime)
        {
            int xPos;
            if (buffer == null)
            {
                return;
            }
            if (buffer.Trim().Length <= 0)
            {
                return;
            }
            // Only a space at index 1 or later splits the text, so a leading space is kept.
            // Strings.MidZ from xPos supplies the date text, which is read only when
            // includeDateTime is true, and the trimmed part before xPos is parsed as the version.
            if ((xPos = buffer.IndexOf(" ")) > 0)
            {
                if (includeDateTime)
                {
                    this.lastModified = Data.ValDateTime(Strings.MidZ(buffer, xPos, 100));
                }
                buffer = Strings.MidZ(buffer, 0, xPos).Trim();
            }
            if (!buffer.Contains("."))
            {
                this.major = Data.ValInt(buffer);
                return;
            }
            string[] xValues = buffer.Split(new char[] { '.' });
            for (int x = 0; x < xValues.Length; x++)
            {
                switch (x)
                {
                    case 0:
                        this.major = Data.ValInt(xValues[x].ToString());
                        break;
                    case 1:
                        this.minor = Data.ValInt(xValues[x].ToString());
                        break;
                    case 2:
                        this.build = Data.ValInt(xValues[x].ToString());
                        break;
                    case 3:
                        this.revision = xValues[x].ToString().Trim();
                        break;
                }
            }
        }

        /// <summary>
        /// Build runs up to 9999; past that it resets to 1 and minor rises. Minor rolls into major
        /// the same way, and major stops at 9999. So 1.9999.9999 becomes 2.1.1, and 9999.9999.9999
        /// becomes 9999.1.1. Revision is left as it is.
        /// </summary>
        public void Increment()
        {
            this.build++;
            if (this.build > 0x270f)
            {
                this.minor++;
                this.build = 1;
                if (this.minor > 0x270f)
                {
                    this.minor = 1;
                    this.major++;
                    if (this.major > 0x270f)
                    {
                        this.major = 0x270f;
                    }
                }
            }
        }

        /// <summary>
        /// The default comparison includes the modified date and does not skip zero versions.
        /// </summary>
        public int CompareTo(galrarix.Schema.Version version)
        {
            return this.CompareTo(version, true, false);
        }

        public int CompareTo(galrarix.Schema.Version version, bool includeModifiedDate)
        {
            return this.CompareTo(version, includeModifiedDate, false);
        }

        public int CompareTo(galrarix.Schema.Version version, bool includeModifiedDate, bool ignorZero)
        {
            // With ignorZero, a 0.0.0 version on either side counts as equal to anything, whatever
            // its revision or date.
            if (ignorZero)
            {
                if ((version.major == 0) && (version.minor == 0) && (version.build == 0))
                {
                    return 0;
                }
                if ((this.major == 0) && (this.minor == 0) && (this.build == 0))
                {
                    return 0;
                }
            }
            // The sign is relative to the argument: 1 means version is greater than this, and -1
            // means it is smaller. Fields are compared in the order major, minor, build, and the
            // first difference decides.
            if (version.major > this.major)
            {
                return 1;
            }
            if (version.major < this.major)
            {
                return -1;
            }
            if (version.minor > this.minor)
            {
                return 1;
            }
            if (version.minor < this.minor)
            {
                return -1;
            }
            if (version.build > this.build)
            {
                return 1;
            }
            if (version.build < this.build)
            {
                return -1;
            }
            // Revision is reached only when major, minor and build are all equal. Two integer
            // revisions compare numerically, so "10" beats "9"; otherwise string CompareTo
            // decides. A non-empty revision beats an empty one. Integer revisions of equal value,
            // such as "07" and "7", fall through to the date.
            if ((version.revision.Length != 0) || (this.revision.Length != 0))
            {
                if (version.revision.Length > 0 && this.revision.Length > 0)
                {
                    if (Data.IsInteger(version.revision) && Data.IsInteger(this.revision))
                    {
                        if (Data.ValInt(version.revision) > Data.ValInt(this.revision))
                        {
                            return 1;
                        }
                        if (Data.ValInt(version.revision) < Data.ValInt(this.revision))
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        if (version.revision.CompareTo(this.revision) > 0)
                        {
                            return 1;
                        }
                        if (version.revision.CompareTo(this.revision) < 0)
                        {
                            return -1;
                        }
                    }
                }
                else
                {
                    if (version.revision.Length > 0 && this.revision.Length == 0)
                    {
                        return 1;
                    }
                    if (version.revision.Length == 0 && this.revision.Length > 0)
                    {
                        return -1;
                    }
                }
            }
            // Dates are compared as text formatted to whole seconds, so two times within the same
            // second count as equal.
            if (includeModifiedDate)
            {
                string version1 = version.lastModified.ToString("yyyy-MM-dd HH:mm:ss");
                string version2 = this.lastModified.ToString("yyyy-MM-dd HH:mm:ss");
                if (version1.Equals(version2))
                {
                    return 0;
                }
                return version1.CompareTo(version2);
            }
            else
            {
                return 0;
            }
        }

        public string ToStringZeroPadded()
        {
            // Each part is padded to at least four digits and revision is left out: 1.2.30 gives
            // "0001.0002.0030". Values above 9999 print all their digits.
            if ((this.major == 0) && (this.minor == 0) && (this.build == 0))
            {
                return "0000.0000.0000";
            }
            return string.Format("{0:0000}", this.major) + "." + string.Format("{0:0000}", this.minor) + "." + string.Format("{0:0000}", this.build);
        }

        /// <summary>
        /// Declared without override, so it hides Object.ToString, and only calls made through a
        /// Version-typed reference reach it. Revision is appended after a fourth dot only when it
        /// is non-empty, giving "1.2.3" or "1.2.3.rc".
        /// </summary>
        public string ToString()
        {
            if (this.revision.Length == 0)
            {
                return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build);
            }
            return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build) + "." + this.revision;
        }

        /// <summary>
        /// With showDate, the modified time follows after two spaces, formatted to whole seconds.
        /// </summary>
        public string ToString(bool showDate)
        {
            if (this.revision.Length == 0)
            {
                if (showDate)
                {
                    return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build) + "  " + this.lastModified.ToString("yyyy-MM-dd HH:mm:ss");
                }
                return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build);
            }
            else
            {
                if (showDate)
                {
                    return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build) + "." + this.revision + "  " + this.lastModified.ToString("yyyy-MM-dd HH:mm:ss");
                }
                return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build) + "." + this.revision;
            }
        }

        public string ToString(bool showDate, bool convertDateUTCtoLocalTime)
        {
            // ToLocalTime leaves a Local-kind value, such as the DateTime.Now default, unchanged,
            // and it shifts Utc or Unspecified values. When conversion is off, this defers to
            // ToString(showDate).
            if (convertDateUTCtoLocalTime)
            {
                if (this.revision.Length == 0)
                {
                    if (showDate)
                    {
                        return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build) + "  " + this.lastModified.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build);
                }
                else
                {
                    if (showDate)
                    {
                        return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build) + "." + this.revision + "  " + this.lastModified.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    return string.Format("{0:0}", this.major) + "." + string.Format("{0:0}", this.minor) + "." + string.Format("{0:0}", this.build) + "." + this.revision;
                }
            }
            return this.ToString(showDate);
        }

        public galrarix.Schema.Version Clone()
        {
            // A shallow copy is enough here: every field is an int, a string or a DateTime, so the
            // copy shares nothing that can be changed.
            return (galrarix.Schema.Version)this.MemberwiseClone();
        }
    }
}
