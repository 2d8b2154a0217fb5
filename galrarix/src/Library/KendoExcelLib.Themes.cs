/*
 * Resolves spreadsheet theme colors by converting a palette entry to hue, lightness and
 * saturation, shifting its lightness by a tint, and converting it back to RGB. It also declares
 * lookup data for the KendoExcelLib partial class: an unsupported-function list and a theme-index
 * and tint color table, plus instance fields. The common message, color and format lists give each
 * distinct value one variable name and later emit one const declaration per item. The formula
 * reference list parses md* formula calls into one record per referenced cell, resolving named
 * ranges first. The image list tracks the furthest row and column added and renders items as
 * object-literal text, and chart items build an mdChart formula from their series.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using galrarix.Schema;

namespace galrarix.Library
{
    public partial class KendoExcelLib
    {

        #region "Excel Theme Logic"

        /// <summary>
        /// Color in hue/lightness/saturation form as produced by ThemeRgbToHls and read back by
        /// ThemeHlsToRgb: H is in degrees from 0 up to under 360, and L, S and A are fractions from
        /// 0 to 1.
        /// </summary>
        struct ThemeHlsColor{
            public double H;
            public double L;
            public double S;
            public double A; //alpha
        }
        
        /// <summary>
        /// Scales each channel to 0..1. Lightness is the midpoint of the smallest and largest
        /// channel, saturation comes from their spread, and hue depends on which channel is
        /// largest. Despite the names, maxColor holds the smallest channel and minColor the
        /// largest. Example: pure red (255,0,0) gives smallest 0, largest 1, delta 1, L 0.5, S
        /// 1/(2-1-0) = 1 and H (0-0)/1 = 0 degrees; pure blue gives H 4*60 = 240.
        /// </summary>
        private ThemeHlsColor ThemeRgbToHls(System.Drawing.Color rgbColor)
        {
            //ThemeRgbToHls Examples - https://www.wisdomsoft.com/tips/converthslrgb.html
            ThemeHlsColor hls = new ThemeHlsColor();
            
            double red = ((double)rgbColor.R) / 255.0;
            double green = ((double)rgbColor.G) / 255.0;
            double blue = ((double)rgbColor.B) / 255.0;
            double alpha = ((double)rgbColor.A) / 255.0;
            double maxColor = Math.Min(red, Math.Min(green, blue));
            double minColor = Math.Max(red, Math.Max(green, blue));
            
            // delta is never negative, since it subtracts the smallest channel from the largest.
            double delta = minColor - maxColor;
            
            // All three channels equal means there is no hue, so only lightness is set and the
            // method returns before any division by delta, which would be zero here.
            if (minColor == maxColor)
            {
                //Shade is gray
                hls.H = 0.0;
                hls.S = 0.0;
                hls.L = minColor;
                return hls;
            }
            
            //Calculate luminance
            hls.L = (maxColor + minColor) / 2.0;
            
            // Dark colors divide the spread by the sum of the extremes and light ones by its
            // distance from 2, keeping S within 0..1. Example: extremes 0.2 and 0.6 give L 0.4 and
            // S 0.4/0.8 = 0.5.
            if (hls.L < 0.5)
            {
                hls.S = delta / (minColor + maxColor);
            }
            else
            {
                hls.S = delta / (2.0 - minColor - maxColor);
            }
            //Calc hue
            if (red == minColor)
            {
                // These are separate ifs, not else-ifs, so when two channels tie for largest the
                // later check wins; red and green both largest uses the green formula. The results
                // land between -1 and 5, measured in sixths of a circle.
                hls.H = (green - blue) / delta;
            }
            if (green == minColor)
            {
                hls.H = 2.0 + (blue - red) / delta;
            }
            if (blue == minColor)
            {
                hls.H = 4.0 + (red - green) / delta;
            }
            
            //Convert to degrees
            hls.H *= 60.0;
            
            //Handle negative values
            if (hls.H < 0.0)
            {
                // A red-dominant color whose blue exceeds its green gives a negative sector.
                // Example: (255,0,128) gives about -0.5*60 = -30 degrees, wrapped here to 330.
                hls.H += 360.0;
            }
            // Alpha is kept as a 0..1 fraction so ThemeHlsToRgb can rescale it.
            hls.A = alpha;
            
            return hls;
        }


        /// <summary>
        /// Inverts ThemeRgbToHls. q and p are the highest and lowest channel levels implied by L
        /// and S, and each channel samples ThemeSetColor at the hue shifted by a third of a turn,
        /// red ahead and blue behind. Example: H 0, S 1, L 0.5 gives q 1 and p 0; red samples 1/3
        /// and gets 1, green samples 0 and gets 0, blue samples -1/3, wraps to 2/3 and gets 0,
        /// giving (255,0,0). Scaled channels are truncated, not rounded.
        /// </summary>
        private System.Drawing.Color ThemeHlsToRgb(ThemeHlsColor hlsColor)
        {
            // Zero saturation is a gray: every channel equals the lightness, so the q and p steps
            // are skipped.
            if (hlsColor.S == 0.0)
            {
                return System.Drawing.Color.FromArgb((int)(hlsColor.A * 255.0), (int)(hlsColor.L * 255.0), (int)(hlsColor.L * 255.0), (int)(hlsColor.L * 255.0));
            }
            double q;
            // q is L(1+S) for dark colors and L+S-LS for light ones, mirroring the two saturation
            // formulas in ThemeRgbToHls.
            if (hlsColor.L < 0.5)
            {
                q = hlsColor.L * (1.0 + hlsColor.S);
            }
            else
            {
                q = hlsColor.L + hlsColor.S - (hlsColor.L * hlsColor.S);
            }
            // p is placed so that p and q average to L.
            double p = 2.0 * hlsColor.L - q;
            // Hue becomes a fraction of a full turn so it can be shifted by thirds.
            double h = hlsColor.H / 360.0;
            double tr = h + (1.0 / 3.0);
            double r = ThemeSetColor(q, p, tr);
            double tg = h;
            double g = ThemeSetColor(q, p, tg);
            double tb = h - (1.0 / 3.0);
            double b = ThemeSetColor(q, p, tb);
            return System.Drawing.Color.FromArgb((int)(hlsColor.A * 255.0), (int)(r * 255.0), (int)(g * 255.0), (int)(b * 255.0));
        }

        /// <summary>
        /// Maps hue position t3 to a level between t2 (low) and t1 (high). The level rises linearly
        /// over the first sixth, holds t1 until one half, falls back by two thirds, then stays at
        /// t2. t3 is wrapped once into 0..1, which covers the -1/3 to 4/3 offsets ThemeHlsToRgb
        /// passes. Example with t1 1 and t2 0: t3 0.1 gives 0.6, 0.4 gives 1, 0.6 gives 0.4, and
        /// 0.8 gives 0.
        /// </summary>
        private double ThemeSetColor(double t1, double t2, double t3)
        {
            if (t3 < 0.0)
            {
                t3 += 1;
            }
            if (t3 > 1.0)
            {
                t3 -= 1;
            }
            double returnVal;
            if (6 * t3 < 1.0)
            {
                returnVal = t2 + (((t1 - t2) * 6.0) * t3);
            }
            else if (2 * t3 < 1.0)
            {
                returnVal = t1;
            }
            else if (3 * t3 < 2.0)
            {
                returnVal = t2 + (((t1 - t2) * ((2.0 / 3.0) - t3)) * 6.0);
            }
            else
            {
                returnVal = t2;
            }
            return returnVal;
        }

        /// <summary>
        /// Applies a tint to a 0..255 lightness. A negative tint scales toward 0 as lum*(1+tint); a
        /// positive tint moves toward 255, since the second term reduces to 255*tint. Examples: lum
        /// 200 with tint -0.25 gives 150; lum 128 with tint 0.5 gives 64 + 127.5 = 191.5. Tint 0
        /// returns lum unchanged.
        /// </summary>
        private double ThemeCalcFinalLumValue(double tint, float lum)
        {
            //based on ECMA-376 3rd Edition
            double finalLumValue = 0;
            if (tint < 0)
            {
                finalLumValue = lum * (1.0 + tint);
            }
            else
            {
                finalLumValue = (lum * (1.0 - tint)) + (255.0 - (255.0 * (1.0 - tint)));
            }

            return finalLumValue;
        }

        /// <summary>
        /// Takes the hex color at index theme, converts it to HLS, replaces its lightness with the
        /// tinted value and converts back, keeping hue and saturation. theme must be 0..10, or the
        /// array access throws. Example: theme 3 (4F81BD) has extremes 79 and 189, so L is about
        /// 0.5255, or 134 on the 0..255 scale. Tint 0.4 gives 134*0.6 + 102 = 182.4, so L becomes
        /// about 0.715 and the result is a lighter blue.
        /// </summary>
        public System.Drawing.Color ThemeColorResolve(int theme, double tint)
        {
            // The palette name is fixed, so colors always come from the Office branch of
            // ThemePallateGet.
            var colors = ThemePallateGet("Office");
            string colorHex = colors[theme];
            System.Drawing.Color baseColor = System.Drawing.ColorTranslator.FromHtml("#" + colorHex);  
            ThemeHlsColor hlsColor = ThemeRgbToHls(baseColor);
            // Lightness is moved to the 0..255 scale ThemeCalcFinalLumValue works in, then divided
            // back on the next line.
            double lum = ThemeCalcFinalLumValue(tint, (float)hlsColor.L * 255.0f);
            lum /= 255.0;
            hlsColor.L = lum;

            return ThemeHlsToRgb(hlsColor);
        }

        /// <summary>
        /// Builds a new eleven-entry array of hex strings without a leading # on every call, so a
        /// caller can change its copy without affecting later calls. Office is matched
        /// case-insensitively; every other name gets the second list.
        /// </summary>
        public string[] ThemePallateGet(string name)
        {
            //not sure where the order comes from but this is the "default"
            if (name.Equals("Office", StringComparison.OrdinalIgnoreCase))
            {
                const string defaultTheme1 = "FFFFFF";
                const string defaultTheme2 = "404040";
                const string defaultTheme3 = "B0B0B0";
                const string defaultTheme4 = "4F81BD";
                const string defaultTheme5 = "F79646";
                const string defaultTheme6 = "C0504D";
                const string defaultTheme7 = "a2a064";
                const string defaultTheme8 = "EEECE1";
                const string defaultTheme9 = "4BACC6";
                const string defaultTheme10 = "9BBB59";
                const string defaultTheme11 = "FF0000";
                return new string[] { defaultTheme1, defaultTheme2, defaultTheme3, defaultTheme4, defaultTheme5, defaultTheme6, defaultTheme7, defaultTheme8, defaultTheme9, defaultTheme10, defaultTheme11 };
            }
            else
            {
                const string defaultTheme1 = "FFFFF";
                const string defaultTheme2 = "000000";
                const string defaultTheme3 = "EEECE1";
                const string defaultTheme4 = "1F497D";
                const string defaultTheme5 = "4F81BD";
                const string defaultTheme6 = "C0504D";
                const string defaultTheme7 = "9BBB59";
                const string defaultTheme8 = "8064A2";
                const string defaultTheme9 = "4BACC6";
                const string defaultTheme10 = "F79646";
                const string defaultTheme11 = "FF0000";
                return new string[] { defaultTheme1, defaultTheme2, defaultTheme3, defaultTheme4, defaultTheme5, defaultTheme6, defaultTheme7, defaultTheme8, defaultTheme9, defaultTheme10, defaultTheme11 };
            }
        }

        #endregion

        #region "Formula unsupported"
        /// <summary>
        /// Function-call prefixes, each a name followed by its opening parenthesis. A few entries
        /// carry a leading ** or ++, which is part of the stored text.
        /// </summary>
        string[] _formulaUnsupported = { 
            "AMORDEGRC(",
            "AMORLINC(",
            "ARRAYTOTEXT(",
            "ASC(",
            "BAHTTEXT(",
            "BESSELI(",
            "BESSELJ(",
            "BESSELK(",
            "BESSELY(",
            "BIN2DEC(",
            "BIN2HEX(",
            "BIN2OCT(",
            "BITAND(",
            "BITLSHIFT(",
            "BITOR(",
            "BITRSHIFT(",
            "BITXOR(",
            "BYCOL(",
            "BYROW(",
            "CALL(",
            "CELL(",
            "CHIDIST(",
            "CHIINV(",
            "CHITEST(",
            "CHOOSECOLS(",
            "CHOOSEROWS(",
            "COMPLEX(",
            "**CONCAT(",
            "CONFIDENCE(",
            "CONVERT(",
            "CORREL(",
            "CUBEKPIMEMBER(",
            "CUBEMEMBER(",
            "CUBEMEMBERPROPERTY(",
            "CUBERANKEDMEMBER(",
            "CUBESET(",
            "CUBESETCOUNT(",
            "CUBEVALUE(",
            "CUMIPMT(",
            "CUMPRINC(",
            "DATEDIF(",
            "DAVERAGE(",
            "DB(",
            "DBCS(",
            "DCOUNT(",
            "DCOUNTA(",
            "DEC2BIN(",
            "DEC2HEX(",
            "DEC2OCT(",
            "DELTA(",
            "DEVSQ(",
            "DGET(",
            "DISC(",
            "DMAX(",
            "DMIN(",
            "DOLLARDE(",
            "DOLLARFR(",
            "DPRODUCT(",
            "DROP(",
            "DSTDEV(",
            "DSTDEVP(",
            "DSUM(",
            "DURATION(",
            "DVAR(",
            "DVARP(",
            "ENCODEURL(",
            "ERF.PRECISE(",
            "ERFC.PRECISE(",
            "ERROR.TYPE(",
            "EUROCONVERT(",
            "EXPAND(",
            "EXPONDIST(",
            "FDIST(",
            "FILTER(",
            "FILTERXML(",
            "FINDB(",
            "FINV(",
            "FORECAST.ETS(",
            "FORECAST.ETS.CONFINT(",
            "FORECAST.ETS.SEASONALITY(",
            "FORECAST.ETS.STAT(",
            "FORECAST.LINEAR(",
            "FTEST(",
            "FV(",
            "FVSCHEDULE(",
            "GAMMADIST(",
            "GAMMAINV(",
            "GAMMALN.PRECISE(",
            "GESTEP(",
            "GETPIVOTDATA(",
            "GROWTH(",
            "HEX2BIN(",
            "HEX2DEC(",
            "HEX2OCT(",
            "HSTACK(",
            "HYPGEOM.DIST(",
            "HYPGEOMDIST(",
            "**IFNA(",
            "**IFS(",
            "IMABS(",
            "IMAGE(",
            "IMAGINARY(",
            "IMARGUMENT(",
            "IMCONJUGATE(",
            "IMCOS(",
            "IMCOSH(",
            "IMCOT(",
            "IMCSC(",
            "IMCSCH(",
            "IMDIV(",
            "IMEXP(",
            "IMLN(",
            "IMLOG10(",
            "IMLOG2(",
            "IMPOWER(",
            "IMPRODUCT(",
            "IMREAL(",
            "IMSEC(",
            "IMSECH(",
            "IMSIN(",
            "IMSINH(",
            "IMSQRT(",
            "IMSUB(",
            "IMSUM(",
            "IMTAN(",
            "INFO(",
            "INTRATE(",
            "ISFORMULA(",
            "ISOMITTED(",
            "JIS(",
            "LAMBDA(",
            "LEFTB(",
            "LENB(",
            "LET(",
            "LOGINV(",
            "LOGNORMDIST(",
            "++LOOKUP(",
            "MAKEARRAY(",
            "MAP(",
            "MAXA(",
            "MAXIFS(",
            "MDURATION(",
            "MIDB(",
            "MINIFS(",
            "MINA(",
            "MIRR(",
            "MODE(",
            "NETWORKDAYS.INTL(",
            "NORMDIST(",
            "NORMINV(",
            "NORMSDIST(",
            "NORMSINV(",
            "**NUMBERVALUE(",
            "OCT2BIN(",
            "OCT2DEC(",
            "OCT2HEX(",
            "ODDFPRICE(",
            "ODDFYIELD(",
            "ODDLPRICE(",
            "ODDLYIELD(",
            "PDURATION(",
            "PERMUT(",
            "PERMUTATIONA(",
            "PHONETIC(",
            "PMT(",
            "POISSON(",
            "PPMT(",
            "PRICE(",
            "PRICEDISC(",
            "PRICEMAT(",
            "PV(",
            "RANDARRAY(",
            "RATE(",
            "RECEIVED(",
            "REDUCE(",
            "REGISTER.ID(",
            "REPLACEB(",
            "RIGHTB(",
            "RRI(",
            "RTD(",
            "SCAN(",
            "SEARCHB(",
            "SEQUENCE(",
            "SHEET(",
            "SHEETS(",
            "SKEW(",
            "SKEW.P(",
            "SLN(",
            "SORT(",
            "SORTBY(",
            "STANDARDIZE(",
            "STOCKHISTORY(",
            "STDEV(",
            "STDEVA(",
            "STDEVP(",
            "STDEVPA(",
            "**SWITCH(",
            "TAKE(",
            "TBILLEQ(",
            "TBILLPRICE(",
            "TBILLYIELD(",
            "TDIST(",
            "TEXTAFTER(",
            "TEXTBEFORE(",
            "TEXTJOIN(",
            "TEXTSPLIT(",
            "TINV(",
            "TOCOL(",
            "TOROW(",
            "TREND(",
            "TRUNC(",
            "TTEST(",
            "TYPE(",
            "UNIQUE(",
            "VALUETOTEXT(",
            "VAR(",
            "VARA(",
            "VARP(",
            "VARPA(",
            "VSTACK(",
            "WEBSERVICE(",
            "WEIBULL(",
            "WEIBULL.DIST(",
            "WORKDAY.INTL(",
            "WRAPCOLS(",
            "WRAPROWS(",
            "XLOOKUP(",
            "XMATCH(",
            "XOR(",
            "YIELD(",
            "YIELDDISC(",
            "YIELDMAT(",
            "Z.TEST(",
            "ZTEST("};
        #endregion

        #region "Theme Colors"

        private int _themeOffset = 2;  //dk1 and lt1 reversed

        /// <summary>
        /// Each row holds a theme index 0 to 9 as text, a tint as text, and two hex colors. Every
        /// index has six rows, a tint-0 base plus five tinted variants, 60 rows in all. Tint signs
        /// follow ThemeCalcFinalLumValue: index 1 (000000) at tint 0.5 gives 255*0.5 = 127.5,
        /// listed as 808080. The two color columns agree for indexes 0 and 1, apart from the first
        /// row, and differ for 2 to 9.
        /// </summary>
        string[][] _themeColorMap = {
            new string[] { "0","0","FFFFFF", "FEFEFE"},
            new string[] { "0","-4.9989318521683403E-2","F2F2F2", "F2F2F2"},
            new string[] { "0","-0.14999847407452621","D9D9D9", "D9D9D9"},
            new string[] { "0","-0.249977111117893","BFBFBF", "BFBFBF"},
            new string[] { "0","-0.34998626667073579","A6A6A6", "A6A6A6"},
            new string[] { "0","-0.499984740745262","808080", "808080"},
            new string[] { "1","0","000000", "000000"},
            new string[] { "1","0.499984740745262","808080", "808080"},
            new string[] { "1","0.34998626667073579","595959", "595959"},
            new string[] { "1","0.249977111117893","404040", "404040"},
            new string[] { "1","0.14999847407452621","262626", "262626"},
            new string[] { "1","4.9989318521683403E-2","0D0D0D", "0D0D0D"},
            new string[] { "2","0","E7E6E6", "EEECE1"},
            new string[] { "2","-9.9978637043366805E-2","D0CECE", "DDD9C4"},
            new string[] { "2","-0.249977111117893","AEAAAA", "C4BD97"},
            new string[] { "2","-0.499984740745262","757171", "948A54"},
            new string[] { "2","-0.749992370372631","3A3838", "494529"},
            new string[] { "2","-0.89999084444715716","161616", "1D1B10"},
            new string[] { "3","0","44546A", "1F497D"},
            new string[] { "3","0.79998168889431442","D6DCE4", "C5D9F1"},
            new string[] { "3","0.59999389629810485","ACB9CA", "8DB4E2"},
            new string[] { "3","0.39997558519241921","8497B0", "538DD5"},
            new string[] { "3","-0.249977111117893","333F4F", "16365C"},
            new string[] { "3","-0.499984740745262","222B35", "0F243E"},
            new string[] { "4","0","4472C4", "4F81BD"},
            new string[] { "4","0.79998168889431442","D9E1F2", "DCE6F1"},
            new string[] { "4","0.59999389629810485","B4C6E7", "B8CCE4"},
            new string[] { "4","0.39997558519241921","8EA9DB", "95B3D7"},
            new string[] { "4","-0.249977111117893","305496", "366092"},
            new string[] { "4","-0.499984740745262","203764", "244062"},
            new string[] { "5","0","ED7D31", "C0504D"},
            new string[] { "5","0.79998168889431442","FCE4D6", "F2DCDB"},
            new string[] { "5","0.59999389629810485","F8CBAD", "E6B8B7"},
            new string[] { "5","0.39997558519241921","F4B084", "DA9694"},
            new string[] { "5","-0.249977111117893","C65911", "963634"},
            new string[] { "5","-0.499984740745262","833C0C", "632523"},
            new string[] { "6","0","A5A5A5", "9BBB59"},
            new string[] { "6","0.79998168889431442","EDEDED", "EBF1DE"},
            new string[] { "6","0.59999389629810485","DBDBDB", "D8E4BC"},
            new string[] { "6","0.39997558519241921","C9C9C9", "C4D79B"},
            new string[] { "6","-0.249977111117893","7B7B7B", "76933C"},
            new string[] { "6","-0.499984740745262","525252", "4F6228"},
            new string[] { "7","0","FFC000", "8064A2"},
            new string[] { "7","0.79998168889431442","FFF2CC", "E4DFEC"},
            new string[] { "7","0.59999389629810485","FFE699", "CCC0DA"},
            new string[] { "7","0.39997558519241921","FFD966", "B1A0C7"},
            new string[] { "7","-0.249977111117893","BF8F00", "60497A"},
            new string[] { "7","-0.499984740745262","806000", "403151"},
            new string[] { "8","0","5B9BD5", "4BACC6"},
            new string[] { "8","0.79998168889431442","DDEBF7", "DAEEF3"},
            new string[] { "8","0.59999389629810485","BDD7EE", "B7DEE8"},
            new string[] { "8","0.39997558519241921","9BC2E6", "92CDDC"},
            new string[] { "8","-0.249977111117893","2F75B5", "31869B"},
            new string[] { "8","-0.499984740745262","1F4E78", "215967"},
            new string[] { "9","0","70AD47", "F79646"},
            new string[] { "9","0.79998168889431442","E2EFDA", "FDE9D9"},
            new string[] { "9","0.59999389629810485","C6E0B4", "FCD5B4"},
            new string[] { "9","0.39997558519241921","A9D08E", "FABF8F"},
            new string[] { "9","-0.249977111117893","548235", "E26B0A"},
            new string[] { "9","-0.499984740745262","375623", "974706"}
        };

        #endregion

        #region "Data Validations XML"

        /// <summary>
        /// Both start empty, so any read before assignment sees an empty string rather than null.
        /// </summary>
        private string _wsDataValidationsXml = "";
        private string _wsDataValidationsXmlSheet = "";

        #endregion


        #region "class definition"

        private string _urlBase = "";
        private Guid _userSessionId = Guid.Empty;

        /// <summary>
        /// Static, so one list is shared by every KendoExcelLib instance in the process, created
        /// once when the type initializes.
        /// </summary>
        public static galrarix.Schema.GeneralList.List _xmlFileCache = new galrarix.Schema.GeneralList.List();

        private ExcelKendoUiCache _cache = new ExcelKendoUiCache();
        public ExcelKendoUiOptionsMain _options = new ExcelKendoUiOptionsMain();
        /// <summary>
        /// Starts empty rather than null, so it can be concatenated or measured without a null
        /// check.
        /// </summary>
        public string _errors = "";
        string _fileName = "";
        string _filePwd = "";

        #endregion

    }

    #region "Javascript definitions"

    /// <summary>
    /// One stored payload identified by its code and mode pair. The parameterless constructor lets
    /// XmlSerializer create it, and tag is left out of XML output, so it can hold any runtime
    /// object.
    /// </summary>
    public class ExcelKendoUiStorageItem
    {
        public string code;  //media key
        public string mode;  //range, mask, style
        /// <summary>
        /// Defaults to the four-character text null, not a null reference, so it reads as a JSON
        /// null literal if never set.
        /// </summary>
        public string meta = "null";  //original settings as a compressed json
        public string data;  //compressed json[][], 
        [System.Xml.Serialization.XmlIgnore]
        public object tag;
        public string cellRefList = ""; //semicolon list of sheet!colrow;sheet!colrow;sheet!colrow... e.g. sheet1!A2;sheet1!B4
        public ExcelKendoUiStorageItem() { }
        public ExcelKendoUiStorageItem(string code, string mode, string meta, string data, object tag)
        {
            this.code = code;
            this.mode = mode;
            this.meta = meta;
            this.data = data;
            this.tag = tag;
        }
    }
    /// <summary>
    /// Add performs no duplicate check, so two items may share a code and mode, and Find then
    /// returns the earlier one.
    /// </summary>
    public class ExcelKendoUiStorageList
    {
        public List<ExcelKendoUiStorageItem> items = new List<ExcelKendoUiStorageItem>();
        public ExcelKendoUiStorageList() { }
        public void Add(ExcelKendoUiStorageItem xitem)
        {
            items.Add(xitem);
        }
        public void Remove(ExcelKendoUiStorageItem xitem)
        {
            items.Remove(xitem);
        }
        /// <summary>
        /// Compares code and mode case-insensitively and returns the first match, or null when
        /// nothing matches.
        /// </summary>
        public ExcelKendoUiStorageItem Find(string code, string mode)
        {
            foreach (ExcelKendoUiStorageItem macroItem in items)
            {
                if (macroItem.code.Equals(code, StringComparison.OrdinalIgnoreCase) && macroItem.mode.Equals(mode, StringComparison.OrdinalIgnoreCase))
                {
                    return macroItem;
                }
            }
            return null;
        }
    }
    public class ExcelKendoUiCache
    {
        public string securityMode = ""; //world,tenant,user
        public string code;  //groupCode, tenantCode, or userSessionId
        public bool enabled;
        public int refreshDays;
        public int refreshHours;
        public int refreshMinutes;
        public int refreshSeconds;
        public ExcelKendoUiCache() { }
    }
    /// <summary>
    /// Links a formula cell (sheet, row, col) to one cell it references (the cellRef fields).
    /// parmIndex is the 1-based position of that reference among the formula's parameters, and
    /// storageCode is the quoted code read from the formula.
    /// </summary>
    public class ExcelKendoUiFormulaRefItem
    {
        public string storageCode = "";
        public string sheet = "";
        public int row;
        public int col;
        public string cellRefSheet;
        public int cellRefRow;
        public int cellRefCol;
        public int parmIndex;

        public ExcelKendoUiFormulaRefItem() { }
        public ExcelKendoUiFormulaRefItem(string storageCode, string sheet, int row, int col, string cellRefSheet, int cellRefRow, int cellRefCol, int parmIndex)
        {
            this.storageCode = storageCode;
            this.sheet = sheet;
            this.row = row;
            this.col = col;
            this.cellRefSheet = cellRefSheet;
            this.cellRefRow = cellRefRow;
            this.cellRefCol = cellRefCol;
            this.parmIndex = parmIndex;
        }
    }
    public class ExcelKendoUiFormulaRefList
    {
        public List<ExcelKendoUiFormulaRefItem> items = new List<ExcelKendoUiFormulaRefItem>();
        public ExcelKendoUiFormulaRefList()
        {
        }
        /// <summary>
        /// Parses one md* formula and appends one record per parameter that resolves to a cell. The
        /// first quoted block's value is the storage code; that block becomes &lt;done&gt; and
        /// spaces are removed, and mdTable also replaces a second quoted block. Parameters are the
        /// text after the last &lt;done&gt;, with every ) removed, split on commas. Example: after
        /// the marker, Sheet1!C1,Sheet1!C2) yields records with parmIndex 1 and 2. Any exception
        /// ends the call silently, keeping records already added.
        /// </summary>
        public void Add(string formula, string sheet, int row, int col, ExcelKendoUiNamedRangeList namedRages, bool preventCellRefDuplicates = true)
        {
            //mdValue("|storage_key1",Sheet1!C1)
            //mdTable("|storage_key1",Sheet1!C1,Sheet1!C2)
            try
            {
                string findText;
                string findValue;
                string storageCode = "";
                string parms = "";
                if (!galrarix.Library.Strings.FindBlock("\"", "\"", ref formula, out findText, out findValue)) { return; }
                if (formula.StartsWith("mdTable", StringComparison.OrdinalIgnoreCase))
                {
                    //ex: mdTable("z|storage_key123",Sheet1!$A$270,Sheet1!C272)
                    storageCode = findValue;
                    formula = galrarix.Library.Strings.ReplaceFirst(formula, findText, "<done>").Replace(" ", "");
                    if (!galrarix.Library.Strings.FindBlock("\"", "\"", ref formula, out findText, out findValue)) { return; }
                    formula = galrarix.Library.Strings.ReplaceFirst(formula, findText, "<done>");
                    parms = galrarix.Library.Strings.MidZ(formula, formula.LastIndexOf("<done>,") + ("<done>,".Length), formula.Length).Replace(")", "");
                }
                else if (formula.StartsWith("mdValue", StringComparison.OrdinalIgnoreCase) || formula.StartsWith("mdList", StringComparison.OrdinalIgnoreCase) || formula.StartsWith("mdSheet", StringComparison.OrdinalIgnoreCase))
                {
                    storageCode = findValue;
                    formula = galrarix.Library.Strings.ReplaceFirst(formula, findText, "<done>").Replace(" ", "");
                    parms = galrarix.Library.Strings.MidZ(formula, formula.LastIndexOf("<done>,") + ("<done>,".Length), formula.Length).Replace(")", "");
                }
                // Also covers formulas starting with none of the listed names, since storageCode
                // then stays empty.
                if (storageCode.Length == 0 || parms.Length == 0) { return; }
                string[] cellRefList = parms.Split(new char[] { ',' });
                for (int i = 0; i < cellRefList.Length; i++)
                {
                    bool found = false;
                    string cellrefsheet = "";
                    int cellrefrow = 0;
                    int cellrefcol = 0;
                    string cellRefStr = cellRefList[i];
                    // A parameter without $ may be a named range; when one is found its cellRange
                    // replaces the text, otherwise the text is parsed as written.
                    if (!cellRefStr.Contains("$"))
                    {
                        ExcelKendoUiNamedRangeItem xrange = namedRages.Find(cellRefList[i]);
                        if (xrange != null) { cellRefStr = xrange.cellRange; } //the parm is a named range, find the cell refernce
                    }
                    // Parameters that fail to parse are skipped but still consume their index, so
                    // parmIndex keeps the original position.
                    if (galrarix.Library.Data.ExcelCellRefToSheetRowCol(cellRefStr, out cellrefsheet, out cellrefrow, out cellrefcol))
                    {
                        found = false;
                        // Compares the parsed row and column with each record's referenced row and
                        // column, and the parsed sheet with the record's formula sheet. It checks
                        // every record added so far, not only those from this formula.
                        if (preventCellRefDuplicates)
                        {
                            foreach (ExcelKendoUiFormulaRefItem lookupitem in items)
                            {
                                if (lookupitem.cellRefRow == cellrefrow && lookupitem.cellRefCol == cellrefcol && lookupitem.sheet == cellrefsheet)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (!found)
                        {
                            // i + 1 makes parmIndex 1-based.
                            ExcelKendoUiFormulaRefItem item = new ExcelKendoUiFormulaRefItem(storageCode, sheet, row, col, cellrefsheet, cellrefrow, cellrefcol, i + 1);
                            items.Add(item);
                        }
                    }
                }
            }
            catch { }
        }
        public void Add(ExcelKendoUiFormulaRefItem xitem)
        {
            items.Add(xitem);
        }
        /// <summary>
        /// Returns the first record whose storage code matches case-insensitively, or null. A
        /// formula with several references has several records, and only the first is returned.
        /// </summary>
        public ExcelKendoUiFormulaRefItem Find(string storageCode)
        {
            foreach (ExcelKendoUiFormulaRefItem formulaItem in items)
            {
                if (formulaItem.storageCode.Equals(storageCode, StringComparison.OrdinalIgnoreCase))
                {
                    return formulaItem;
                }
            }
            return null;
        }
    }
    public class ExcelKendoUiCommonMessageItem
    {
        public string message;
        public string varName;
        public ExcelKendoUiCommonMessageItem() { }
        public ExcelKendoUiCommonMessageItem(string message, string varName)
        {
            this.message = message;
            this.varName = varName;
        }
    }
    /// <summary>
    /// Dedupes message texts into JavaScript constants: FindVarName gives each distinct text one
    /// name, and JavascriptListGet emits them all.
    /// </summary>
    public class ExcelKendoUiCommonMessageList
    {
        public int index;
        public List<ExcelKendoUiCommonMessageItem> items = new List<ExcelKendoUiCommonMessageItem>();
        public ExcelKendoUiCommonMessageList()
        {
        }
        /// <summary>
        /// An exact, case-sensitive match returns the existing name. Otherwise index is advanced
        /// and a new name is made, so the first new message becomes _msg1 and the next _msg2.
        /// </summary>
        public string FindVarName(string message)
        {

            foreach (ExcelKendoUiCommonMessageItem item in items)
            {
                if (item.message.Equals(message)) { return item.varName; }
            }

            index++;
            string varName = "_msg" + index;

            ExcelKendoUiCommonMessageItem citem = new ExcelKendoUiCommonMessageItem(message, varName);
            Add(citem);

            return varName;
        }
        /// <summary>
        /// Emits one const line per item with the JSON-escaped text inside double quotes, after a
        /// header comment. An empty list returns an empty string rather than a bare header.
        /// </summary>
        public string JavascriptListGet()
        {
            StringBuilder str = new StringBuilder(5000);
            foreach (ExcelKendoUiCommonMessageItem item in items)
            {
                str.Append("const " + item.varName + "=\"" + galrarix.Library.Strings.JSONEncode(item.message) + "\";\n");
            }

            if (str.Length == 0) { return ""; }

            str.Append("\n");
            return string.Concat("\n", "/*Common Messages*/", "\n", str.ToString());
        }
        /// <summary>
        /// Appends without checking duplicates or advancing index, so a name added here is not
        /// reserved against FindVarName's numbering.
        /// </summary>
        public void Add(ExcelKendoUiCommonMessageItem xitem)
        {
            items.Add(xitem);
        }
    }

    public class ExcelKendoUiCommonColorItem
    {
        public string color;
        public string varName;
        public ExcelKendoUiCommonColorItem() { }
        public ExcelKendoUiCommonColorItem(string color, string varName)
        {
            this.color = color;
            this.varName = varName;
        }
    }
    /// <summary>
    /// Same scheme as the message list, with the _cr prefix: identical color text maps to one name,
    /// compared case-sensitively.
    /// </summary>
    public class ExcelKendoUiCommonColorList
    {
        public int index;
        public List<ExcelKendoUiCommonColorItem> items = new List<ExcelKendoUiCommonColorItem>();
        public ExcelKendoUiCommonColorList()
        {
        }
        public string FindVarName(string color)
        {

            foreach (ExcelKendoUiCommonColorItem item in items)
            {
                if (item.color.Equals(color)) { return item.varName; }
            }

            index++;
            string varName = "_cr" + index;

            ExcelKendoUiCommonColorItem citem = new ExcelKendoUiCommonColorItem(color, varName);
            Add(citem);

            return varName;
        }
        public string JavascriptListGet()
        {
            StringBuilder str = new StringBuilder(5000);
            foreach (ExcelKendoUiCommonColorItem item in items)
            {
                str.Append("const " + item.varName + "=\"" + galrarix.Library.Strings.JSONEncode(item.color) + "\";\n");
            }

            if (str.Length == 0) { return ""; }

            str.Append("\n");
            return string.Concat("\n", "/*Common Colors*/", "\n", str.ToString());
        }
        public void Add(ExcelKendoUiCommonColorItem xitem)
        {
            items.Add(xitem);
        }
    }

    public class ExcelKendoUiCommonFormatItem
    {
        public string format;
        public string varName;
        public ExcelKendoUiCommonFormatItem() { }
        public ExcelKendoUiCommonFormatItem(string format, string varName)
        {
            this.format = format;
            this.varName = varName;
        }
    }
    public class ExcelKendoUiCommonFormatList
    {
        public int index;
        public List<ExcelKendoUiCommonFormatItem> items = new List<ExcelKendoUiCommonFormatItem>();
        public ExcelKendoUiCommonFormatList()
        {
        }
        /// <summary>
        /// Dedupes on the raw format, so two raw formats that groom to the same text still get
        /// separate names such as _fc1 and _fc2.
        /// </summary>
        public string FindVarName(string format)
        {

            foreach (ExcelKendoUiCommonFormatItem item in items)
            {
                if (item.format.Equals(format)) { return item.varName; }
            }

            index++;
            string varName = "_fc" + index;

            ExcelKendoUiCommonFormatItem citem = new ExcelKendoUiCommonFormatItem(format, varName);
            Add(citem);

            return varName;
        }
        /// <summary>
        /// Converts a spreadsheet number format code to the text emitted to the client. Null, empty
        /// and General become empty; four US month-first date patterns become day-first ones;
        /// bracketed locale blocks are removed or reduced to their currency symbol. Other formats
        /// pass through unchanged. Example: m/d/yy h:mm becomes dd/mm/yyyy hh:mm.
        /// </summary>
        public string GroomFormat(string format)
        {
            //https://support.microsoft.com/en-us/office/number-format-codes-5026bbd6-04bc-48cd-bf33-80f18b4eae68
            if (string.IsNullOrEmpty(format)) { return ""; }

            //convert US m/d/ to dd/mm/yy
            if (format.StartsWith("m", StringComparison.OrdinalIgnoreCase))
            {
                // Only these exact patterns, compared case-insensitively, are mapped; other
                // formats starting with m, such as mmm-yy, fall through.
                if (format.Equals("mm-dd-yy", StringComparison.OrdinalIgnoreCase)) { return "dd/mm/yyyy"; }
                if (format.Equals("m/d/yy h:mm", StringComparison.OrdinalIgnoreCase)) { return "dd/mm/yyyy hh:mm"; }
                if (format.Equals("m/d/yy h:mm:ss", StringComparison.OrdinalIgnoreCase)) { return "dd/mm/yyyy hh:mm:ss"; }
                if (format.Equals("mm dd yy", StringComparison.OrdinalIgnoreCase)) { return "dd mm yyyy"; }
            }
            
            if (format.Equals("General", StringComparison.OrdinalIgnoreCase)) { return ""; }  //return empty for if its general
            
            // The steps run in a fixed order: location blocks first, then dollar and yen, then any
            // remaining [$ block, so the generic step sees only what the specific ones left.
            if (format.Contains("[$") && format.Contains("]"))
            {
                string gbIdText;
                string gbId;
                // [$-F...] blocks are dropped entirely, and Replace removes every copy of the
                // found block text.
                if (format.Contains("[$-F") && format.Contains("]") && galrarix.Library.Strings.FindBlock("[$-F", "]", ref format, out gbIdText, out gbId))
                {
                    //https://learn.microsoft.com/en-us/windows/win32/intl/table-of-geographical-locations
                    format = format.Replace(gbIdText, "");  //ignore this 
                }
                string cnIdTextC;
                string cnIdC;
                // [$-C...] blocks are dropped too, together with a trailing ;@ marker.
                if (format.Contains("[$-C") && format.Contains("]") && galrarix.Library.Strings.FindBlock("[$-C", "]", ref format, out cnIdTextC, out cnIdC))
                {
                    //https://learn.microsoft.com/en-us/windows/win32/intl/table-of-geographical-locations
                    format = format.Replace(cnIdTextC, "");  //ignore this 
                    if (format.EndsWith(";@")) { format = galrarix.Library.Strings.ReplaceLast(format, ";@", ""); }  //ignore this 
                }
                string fmtDollar;
                string fmtDollarId;
                // A [$$-...] block becomes a bare $.
                if (format.Contains("[$$-") && format.Contains("]") && galrarix.Library.Strings.FindBlock("[$$-", "]", ref format, out fmtDollarId, out fmtDollar))
                {
                    //https://learn.microsoft.com/en-us/windows/win32/intl/table-of-geographical-locations
                    format = format.Replace(fmtDollarId, "$");
                }
                string fmtYen;
                string fmtYenId;
                // A [$¥-...] block becomes a bare ¥, handled before the generic step.
                if (format.Contains("[$¥-") && format.Contains("]") && galrarix.Library.Strings.FindBlock("[$¥-", "]", ref format, out fmtYenId, out fmtYen))
                {
                    format = format.Replace(fmtYenId, "¥");
                }
                string fmtEuro;
                string fmtEuroId;
                // The first remaining [$...] block is replaced by its inner text before the first
                // hyphen, or by the whole inner text when there is no hyphen. Example: [$€-2]
                // becomes €.
                if (format.Contains("[$") && format.Contains("]") && galrarix.Library.Strings.FindBlock("[$", "]", ref format, out fmtEuroId, out fmtEuro))
                {
                    //https://learn.microsoft.com/en-us/windows/win32/intl/table-of-geographical-locations
                    if (fmtEuroId.Contains("-")) { 
                        format = format.Replace(fmtEuroId, galrarix.Library.Strings.MidZ(fmtEuro,0,fmtEuro.IndexOf("-")));
                    }else
                    {
                        format = format.Replace(fmtEuroId, fmtEuro );
                    }
                    //eg [$€-2] - > €
                }
            }

            return format;
        }
        /// <summary>
        /// Formats are groomed only here, at output time, so FindVarName always stores the raw
        /// text.
        /// </summary>
        public string JavascriptListGet()
        {
            StringBuilder str = new StringBuilder(5000);
            foreach (ExcelKendoUiCommonFormatItem item in items)
            {
                str.Append("const " + item.varName + "=\"" + galrarix.Library.Strings.JSONEncode(GroomFormat(item.format)) + "\";\n");
            }

            if (str.Length == 0) { return ""; }

            str.Append("\n");
            return string.Concat("\n", "/*Common Formats*/", "\n", str.ToString());
        }
        public void Add(ExcelKendoUiCommonFormatItem xitem)
        {
            items.Add(xitem);
        }
    }

    #endregion

    #region "class array definitions"

    public class ExcelKendoUiImageItem
    {
        public string code; //key
        public string name;
        public string macro;
        public string dataUrl;
        public string sheet;
        public ExcelKendoUiImageItem() { }
        public ExcelKendoUiImageItem(string code, string name, string macro, string dataUrl, string sheet)
        {
            this.code = code;
            this.name = name;
            this.macro = macro;
            this.dataUrl = dataUrl;
            this.sheet = sheet;
        }
    }
    public class ExcelKendoUiImageList
    {
        public int maxRow;
        public int maxCol;
        public int actionCount;
        public List<ExcelKendoUiImageItem> items = new List<ExcelKendoUiImageItem>();
        public ExcelKendoUiImageList()
        {
        }

        /// <summary>
        /// On an exact, case-sensitive code match, returns the existing item with its fields and
        /// the row and column maxima unchanged. Otherwise creates, adds and returns a new item.
        /// </summary>
        public ExcelKendoUiImageItem AddIfNotPresent(string code, string name, string macro, string dataUrl, string sheet, int row2, int col2)
        {
            foreach (ExcelKendoUiImageItem item in items)
            {
                if (item.code.Equals(code)) { return item; }
            }

            ExcelKendoUiImageItem xitem = new ExcelKendoUiImageItem( code, name, macro, dataUrl, sheet);
            Add(xitem, row2, col2);
            return xitem;
        }
        /// <summary>
        /// Produces object-literal body text without enclosing braces: first one code-to-dataUrl
        /// pair per item, then an items array with each item's code, name, macro and sheet. Keys in
        /// the first part are the raw code text, while values are JSON-escaped. An empty list
        /// returns an empty string.
        /// </summary>
        public string ToJson()
        {
            //sample output format
            //      "2077aea3-59e9-44a0-9d82-cf34a0ee6610":"base64...",
            //      "bd5f248e-f223-4ea7-896e-1d47b8eba5fa":"base64...",
            //      "2077aea3-59e9-44a0-9d82-cf34a0ee6422":"base64...",
            //      items: [
            //        {code:'2077aea3-59e9-44a0-9d82-cf34a0ee6610',sheet:'Sheet1'},
            //        {code:'bd5f248e-f223-4ea7-896e-1d47b8eba5fa',sheet:'Sheet1'},
            //        {code:'2077aea3-59e9-44a0-9d82-cf34a0ee6422',sheet:'Sheet2'}
            //      ]

            if (items.Count == 0) { return ""; }

            StringBuilder str = new StringBuilder(20000);
            foreach (ExcelKendoUiImageItem item in items)
            {
                if (str.Length > 0)
                {
                    str.Append(",\n");
                }
                str.Append("\"" + item.code + "\":\"" + galrarix.Library.Strings.JSONEncode(item.dataUrl) + "\"");
            }
            str.Append(",\nitems:[\n");
            foreach (ExcelKendoUiImageItem item in items)
            {
                // A comma goes before every entry except the one IndexOf places first.
                if (items.IndexOf(item) > 0) { str.Append(",\n"); }
                str.Append("  {");
                str.Append("code:\"" + galrarix.Library.Strings.JSONEncode(item.code) + "\"");
                str.Append(",name:\"" + galrarix.Library.Strings.JSONEncode(item.name) + "\"");
                str.Append(",macro:\"" + galrarix.Library.Strings.JSONEncode(item.macro) + "\"");
                str.Append(",sheet:\"" + galrarix.Library.Strings.JSONEncode(item.sheet) + "\"");
                str.Append("}");
            }
            str.Append("]\n");

            if (str.Length == 0) { return ""; }

            str.Append("\n");
            return str.ToString();
        }
        /// <summary>
        /// Writes four key-and-value fragments per item, using each field's own value as the key,
        /// with a comma and newline between items. An empty list returns an empty string.
        /// </summary>
        public string MetaToJson()
        {
            if (items.Count == 0) { return ""; }

            StringBuilder str = new StringBuilder(50000);
            foreach (ExcelKendoUiImageItem item in items)
            {
                if (str.Length > 0)
                {
                    str.Append(",\n");
                }
                str.Append(item.code + ":\"" + galrarix.Library.Strings.JSONEncode(item.code) + "\"");
                str.Append(item.name + ":\"" + galrarix.Library.Strings.JSONEncode(item.name) + "\"");
                str.Append(item.macro + ":\"" + galrarix.Library.Strings.JSONEncode(item.macro) + "\"");
                str.Append(item.sheet + ":\"" + galrarix.Library.Strings.JSONEncode(item.sheet) + "\"");
            }

            if (str.Length == 0) { return ""; }

            str.Append("\n");
            return str.ToString();
        }
        /// <summary>
        /// Raises maxRow and maxCol to row2 and col2 when those are larger; they never decrease,
        /// even after Remove.
        /// </summary>
        public void Add(ExcelKendoUiImageItem xitem, int row2, int col2)
        {
            if (row2 > maxRow) { maxRow = row2; }
            if (col2 > maxCol) { maxCol = col2; }
            items.Add(xitem);
        }
        public void Remove(ExcelKendoUiImageItem xitem)
        {
            items.Remove(xitem);
        }
    }

    public class ExcelKendoUiChartItemSeries
    {
        public string category = "";
        public string cellRange = "";
        public string namedRange = "";
        public ExcelKendoUiChartItemSeries() { }
        /// <summary>
        /// Copies cellRange into namedRange, so FormulaGet uses the cell range until namedRange is
        /// set separately.
        /// </summary>
        public ExcelKendoUiChartItemSeries(string category, string cellRange)
        {
            this.category = category;
            this.cellRange = cellRange;
            this.namedRange = cellRange;
        }
    }


    public class ExcelKendoUiChartItem
    {
        public string code;
        public string name;
        public string sheet;
        public int row;
        public int col;
        public List<ExcelKendoUiChartItemSeries> series = new List<ExcelKendoUiChartItemSeries>();
        public ExcelKendoUiChartItem() { }
        public ExcelKendoUiChartItem(string code, string name, string sheet, int row, int col)
        {
            this.code = code;
            this.name = name;
            this.sheet = sheet;
            this.row = row;
            this.col = col;
        }
        /// <summary>
        /// Builds the formula from the quoted chart code, then namedRangeCode, then each series'
        /// namedRange in list order, stopping after 40 series. Example: code c1, categories R0 and
        /// two series R1 and R2 give mdChart( "c1",R0,R1,R2 ). The code is inserted without
        /// escaping.
        /// </summary>
        public string FormulaGet(string namedRangeCode)
        {
            //mdChart("code",categories_range, series1_value_range, series2_name_range, series2_value_range)
            string str = "mdChart( \"" + code + "\"," + namedRangeCode;
            int i = 0;
            foreach (ExcelKendoUiChartItemSeries item in series)
            {
                i++;
                if (i > 40) { break; }
                str = str + "," + item.namedRange;
            }
            str = str + " )";
            return str;
        }
    }

    #endregion

}
