/*
 * Builds a browser dashboard widget (a gauge, progress bar, sparkline or QR code) from URL query
 * parameters, and offers entry points that pass request data to the shared data-source handler.
 * Dashboard picks an embedded HTML template from the type parameter and reads and cleans every
 * parameter with ColourText and SizeText. It resolves colours through Library.ColoursGet and then
 * fills the template's placeholders by string replacement. Each placeholder is replaced only once,
 * so whichever step replaces it first decides its value and later replacements act as fallbacks.
 * The "gauge", "gauge9" and "gauge10" types return a PNG image instead of HTML. CopyStream buffers
 * posted bodies into memory before DataSourcePost hands them on, while the GET entry points pass
 * null.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.ServiceModel.Web;
using System.ServiceModel.Syndication;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace galrarix.Service.Contract
{
	#region HostRest

	/// <summary>
	/// WCF Host for REST services
	/// Allows all type of files to act as a web page host.
	/// </summary>
	public partial class HostRest : IDisposable
	{

		#region Dashboard

		/// <summary>
		/// Request an dashboard that can be viewed in an web browser.
		/// Query string variable for HTML are:
		/// /rest/host/Dashboard/?type=
		///		gauge|gauge7|gauge6|gauge8|gauge9|sparkline|sparklinePie|sparklineBar|
		///		qr|[other for default]
		///	
		///	&css=base
		///	&title=
		///	&titleColor=
		///	&titleSize= [number]
		///	&title2=
		///	&title2Color=
		///	&title2Size=[number]
		///	&value=
		///	&value2=[for sparklines]
		///	&min=
		///	&max=
		///	&ticks=
		///	&tickColor=#888888
		///	&tickFormat=
		///	&size=[int for gauge / qr]
		///	&color=[cocil for QR]
		///	&backColor=[cocil for QR]
		///	&borderWidth=[int for QR]
		///	&correction=[for QR]
		///	&yellowZone=
		///	&redZone=
		///	&greyZoneColor=#ccc
		///	&yellowZoneColor=#FFC600
		///	&redZoneColor=#cc0000
		///	&pointerColor=#000000
		///	&pointerType=arrow|barIndicator|default|halfcircle for kendo
		///	&backColor=#FFFFFF
		/// &bcolor=#FFFFFF [body background color]
		///	&width=200
		///	&height=200
		///	&seriesColor=#FFFFFF for progress & sparkline
		///	&seriesNegColor=#FFFFFF for progress & sparkline
		///	&fontSize=[int]
		///	&fontColor=#FFFFFF	
		/// </summary>

		public Stream Dashboard()
		{

			// Starts empty so the catch block can run before any template has been loaded.
			string _html = "";
			// Scratch outputs of Library.ColoursGet, reused for every colour; the first is used as
			// the colour and the second, where read, as the matching text colour.
			string _script;
			string _script2;

			// Set before any work so that an error page from MessageError is also served as HTML;
			// the image branches later change this to image/png.
			WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

			try
			{

				// The type is trimmed and lowercased, so "sparklinePie" arrives as "sparklinepie"
				// and every comparison below uses lowercase names.
				string _pt = Library.UrlParamValueGet("type", "").Trim().ToLower();

				// Built from the session list and passed to every ColoursGet call below.
				RestQueryDetails _rd = new RestQueryDetails(this._sessionList);

				// Any type starting with "spark" shares one template, and unknown types fall back
				// to the open gauge template; "gauge", "gauge9" and "gauge10" also load that
				// fallback, but they return a PNG before it is used.
				if (_pt.Equals("gauge2"))
					_html = Library.ResourceGetText("Dash-GoogleGauges.htm");
				else if (_pt.Equals("gauge3"))
					_html = Library.ResourceGetText("Dash-KendoGauge.htm");
				else if (_pt.Equals("gauge4") || _pt.Equals("gauge5"))
					_html = Library.ResourceGetText("Dash-KendoGaugeLinear.htm");
				else if (_pt.Equals("gauge6") || _pt.Equals("gauge7"))
					_html = Library.ResourceGetText("Dash-JqueryGaugeA.htm");
				else if (_pt.StartsWith("spark"))
					_html = Library.ResourceGetText("Dash-KendoSparkline.htm");
				else if (_pt.Equals("gauge8"))
					_html = Library.ResourceGetText("Dash-KendoProgress.htm");
				else if (_pt.Equals("qr"))
					_html = Library.ResourceGetText("Dash-KendoQRCode.htm");
				else
					_html = Library.ResourceGetText("Dash-OpenGauge.htm");

				// Fills the root URL that the template uses to locate its scripts and styles.
				_html = _html.Replace("{_baseURL}", Library.UrlRootGet());

				// css

				string _css = Library.UrlParamValueGet("css", "", true);
				// Custom CSS is wrapped in a style element only when it has neither "<script" (in
				// any letter case) nor "</"; otherwise it is dropped whole instead of being
				// trimmed.
				if (_css.Length > 0)
				{
					if (_css.ToLower().Contains("<script") || _css.Contains("</"))
						_css = "";
					else
						_css = "<style type=\"text/css\">" + _css + "</style>\r\n";
				}

				// The result of CustomCssIncludeCheck replaces the custom CSS marker, and the flag
				// tells it whether request CSS is present.
				_html = _html.Replace("/*_customCSS*/", Library.CustomCssIncludeCheck(Library.CustomCssCategory.Dash, null, "", _css.Length > 0, _css));
				// The style parameter is applied to the template in place, since the HTML is
				// passed by reference.
				Library.CustomCssFont(Library.UrlParamValueGet("style", "").Trim().ToLower(), ref _html, false, true, false);

				// parameters

				string _value = Library.UrlParamValueGet("value", "0", true).Trim();
				// An empty value2 later means no second series: it sets {_value2Present} to false
				// and is then sent as "0".
				string _value2 = Library.UrlParamValueGet("value2", "", true).Trim();
				string _min = Library.UrlParamValueGet("min", "0", true).Trim();
				string _max = Library.UrlParamValueGet("max", "100", true).Trim();
				string _ticks = Library.UrlParamValueGet("ticks", "", true).Trim();
				string _tickFormat = Library.UrlParamValueGet("tickFormat", "", false).Trim();
				string _title = Library.UrlParamValueGet("title", "", false).Trim();
				// Colour text keeps only the characters ColourText allows, so "red;}" arrives as
				// "red".
				string _titleColor = ColourText(Library.UrlParamValueGet("titleColor", "", true).Trim());
				// Title sizes default to 0 when the parameter is missing.
				float _titleSize = galrarix.Library.Data.ValFloat(Library.UrlParamValueGet("titleSize", "0", true));
				string _title2 = Library.UrlParamValueGet("title2", "", false).Trim();
				string _title2Color = ColourText(Library.UrlParamValueGet("title2Color", "", true).Trim());
				float _title2Size = galrarix.Library.Data.ValFloat(Library.UrlParamValueGet("title2Size", "0", true));
				// SizeText keeps only digits, '.', '%', 'p' and 'x', so "200px;" stays "200px" and
				// "12em" becomes "12".
				string _height = SizeText(Library.UrlParamValueGet("height", "", true).Trim());
				string _width = SizeText(Library.UrlParamValueGet("width", "", true).Trim());
				// The lowercase key is read first, and the value of the camel-case key serves as
				// its default.
				string _yellowZone = Library.UrlParamValueGet("yellowzone", Library.UrlParamValueGet("yellowZone", "", true), true).Trim();
				string _greyZoneColor = ColourText(Library.UrlParamValueGet("greyZoneColor", "", true).Trim());
				string _yellowZoneColor = ColourText(Library.UrlParamValueGet("yellowZoneColor", "", true).Trim());
				string _redZone = Library.UrlParamValueGet("redzone", Library.UrlParamValueGet("redZone", "", true), true).Trim();
				string _redZoneColor = ColourText(Library.UrlParamValueGet("redZoneColor", "", true).Trim());
				string _pointerColor = ColourText(Library.UrlParamValueGet("pointerColor", "", true).Trim());
				string _backColor = ColourText(Library.UrlParamValueGet("backColor", "", true).Trim());
				string _color = ColourText(Library.UrlParamValueGet("color", "", true).Trim());
				// A "px" suffix is removed before parsing, so "150px" gives 150.
				int _size = galrarix.Library.Data.ValInt(Library.UrlParamValueGet("size", "", true).Replace("px", "").Trim());
				string _pointerType = Library.UrlParamValueGet("pointerType", "", true).Trim();
				string _orientation = Library.UrlParamValueGet("orientation", "", true).Trim();

				bool _reverse = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("reverse", "false", true).Trim());
				// Lowercased because it is written into script as a literal true or false.
				string _reverseS = _reverse.ToString().ToLower();
				string _fontSize = SizeText(Library.UrlParamValueGet("fontSize", "", true).Trim().Replace("px", ""));
				string _fontColor = ColourText(Library.UrlParamValueGet("fontColor", "", true).Trim());

				// Zone texts lose any 'p' or 'P' before parsing, so "70p" parses as 70.
				double _maxD = galrarix.Library.Data.ValDouble(_max),
						_minD = galrarix.Library.Data.ValDouble(_min),
						_valueD = galrarix.Library.Data.ValDouble(_value),
						_yellowZoneD = galrarix.Library.Data.ValDouble(_yellowZone.Replace("p", "").Replace("P", "")),
						_redZoneD = galrarix.Library.Data.ValDouble(_redZone.Replace("p", "").Replace("P", ""));

				// An empty zone turns the band off only for the image gauge; for every other type
				// the text stays empty and gets a default later.
				if (_yellowZone.Length == 0)
				{
					if (_pt.Equals("gauge"))
						_yellowZoneD = -77; // sets it off
				}
				else if (_yellowZone.Contains("%") || _yellowZone.ToLower().Contains("p"))
				{
					// A percentage zone is scaled against max and then replaces the zone text.
					// Example: yellowZone "70p" with max 200 gives 200 × 0.70 = 140, and
					// _yellowZone becomes "140".
					_yellowZoneD = _maxD * (_yellowZoneD / 100.0);
					_yellowZone = _yellowZoneD.ToString();
				}

				// Same rules as the yellow zone: an empty value turns the band off for the image
				// gauge, and a percentage is scaled against max.
				if (_redZone.Length == 0)
				{
					if (_pt.Equals("gauge"))
						_redZoneD = -77; // sets it off
				}
				else if (_redZone.Contains("%") || _redZone.ToLower().Contains("p"))
				{
					_redZoneD = _maxD * (_redZoneD / 100.0);
					_redZone = _redZoneD.ToString();
				}

				// helper colours

				if (_redZoneColor.Length > 0)
				{
					Library.ColoursGet(_rd, _redZoneColor, out _script, out _script2);
					if (_script.Length > 0) _redZoneColor = _script;
				}

				if (_yellowZoneColor.Length > 0)
				{
					Library.ColoursGet(_rd, _yellowZoneColor, out _script, out _script2);
					if (_script.Length > 0) _yellowZoneColor = _script;
				}

				if (_greyZoneColor.Length > 0)
				{
					Library.ColoursGet(_rd, _greyZoneColor, out _script, out _script2);
					if (_script.Length > 0) _greyZoneColor = _script;
				}

				if (_pointerColor.Length > 0)
				{
					Library.ColoursGet(_rd, _pointerColor, out _script, out _script2);
					if (_script.Length > 0) _pointerColor = _script;
				}

				if (_backColor.Length > 0)
				{
					Library.ColoursGet(_rd, _backColor, out _script, out _script2);
					if (_script.Length > 0) _backColor = _script;
				}

				if (_titleColor.Length > 0)
				{
					Library.ColoursGet(_rd, _titleColor, out _script, out _script2);
					if (_script.Length > 0) _titleColor = _script;
				}

				if (_title2Color.Length > 0)
				{
					Library.ColoursGet(_rd, _title2Color, out _script, out _script2);
					if (_script.Length > 0) _title2Color = _script;
				}

				// we have our variables - now apply to the correct dashboard

				if (_pt.Equals("gauge"))
				{

					// The image gauge skips the template completely: DialGauge draws a PNG into
					// memory from the parsed numbers.
					galrarix.Library.ImageGauges _ig = new galrarix.Library.ImageGauges();

					int _ticksD = galrarix.Library.Data.ValInt(_ticks);

					// The tick count defaults to 5 only when the parameter is blank, so an
					// explicit "0" stays 0.
					if (_ticks.Length == 0)
						_ticksD = 5;

					int _width2 = galrarix.Library.Data.ValInt(_width);
					int _height2 = galrarix.Library.Data.ValInt(_height);

					MemoryStream _m = _ig.DialGauge(_valueD, _minD, _maxD, _ticksD, _tickFormat, _width2, _height2, _title2, _title2Color, _title2Size,
						_title, _titleColor, _titleSize, _pointerColor, _backColor, _size, _greyZoneColor, _yellowZoneD, _yellowZoneColor, _redZoneD, _redZoneColor);

					WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
					// The stream is rewound because WCF reads the response from the current
					// position.
					_m.Position = 0;

					return _m;

				}
				else if (_pt.Equals("gauge9") || _pt.Equals("gauge10"))
				{

					// Types "gauge9" and "gauge10" are drawn as a donut PNG, and the extra bottom
					// labels are read only here.
					galrarix.Library.ImageGauges _ig = new galrarix.Library.ImageGauges();

					// Only "gauge10" sets the flag passed as the first argument of DonutPercent.
					bool _useRAG = _pt.Equals("gauge10");

					int _width2 = galrarix.Library.Data.ValInt(_width);
					int _height2 = galrarix.Library.Data.ValInt(_height);

					string _labelBottomLeft = Library.UrlParamValueGet("labelBottomLeft", "", true).Trim();
					string _labelBottomRight = Library.UrlParamValueGet("labelBottomRight", "", true).Trim();

					MemoryStream _m = _ig.DonutPercent(_useRAG, _valueD, _minD, _maxD, _width2, _height2, _title2, _title2Color, _title2Size,
						_title, _titleColor, _titleSize, _size, _pointerColor, _greyZoneColor, _backColor, _labelBottomLeft, _labelBottomRight);

					WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
					_m.Position = 0;

					return _m;

				}
				else
				{
					// For every template type a missing zone gets a fraction of the range: 0.7 for
					// yellow and 0.9 for red.
					if (_yellowZone.Length == 0) _yellowZone = "0.7";
					if (_redZone.Length == 0) _redZone = "0.9";
					// Kendo gauges and sparklines need absolute zone values instead. Example: min
					// 0 and max 200 give a span of 200, yellow 140, red 180 and ticks 20. An
					// explicit yellowzone or redzone parameter, as given, overrides these computed
					// values.
					if (_pt.Equals("gauge3") || _pt.Equals("gauge4") || _pt.Equals("gauge5") || _pt.StartsWith("spark"))
					{
						double _f1 = _maxD - _minD;
						double _f2 = _minD + (_f1 * 0.7);
						double _f3 = _minD + (_f1 * 0.9);
						_yellowZone = Library.UrlParamValueGet("yellowzone", galrarix.Library.Strings.FormatObject(_f2), true).Trim();
						_redZone = Library.UrlParamValueGet("redzone", galrarix.Library.Strings.FormatObject(_f3), true).Trim();
						if (_ticks.Length == 0) _ticks = galrarix.Library.Strings.FormatObject(_f1 / 10);
					}
				}

				// The switch sets default sizes and fills the placeholders that belong to each
				// template family.
				switch (_pt)
				{
					case "":
					case "gauge":

						// An empty type is renamed to "gauge" so that {_type} in the template gets
						// a name; width and height default to 200.
						_pt = "gauge";

						if (_width.Length == 0) _width = "200";
						if (_height.Length == 0) _height = "200";

						break;

					case "gauge2":
						// For this template a unitless width or height gets "px" added, so "250"
						// becomes "250px".
						if (_width.Length == 0) _width = "300px"; if (!_width.Contains("px")) _width += "px";
						if (_height.Length == 0) _height = "300px"; if (!_height.Contains("px")) _height += "px";
						break;

					case "qr":

						if (_width.Length == 0) _width = "200px"; if (!_width.Contains("px")) _width += "px";
						if (_height.Length == 0) _height = "200px"; if (!_height.Contains("px")) _height += "px";

						// For a QR code the value is written as a quoted script string, not as a
						// number.
						_html = _html.Replace("{_value}", "\"" + EncJS(_value) + "\"");

						if (_color.Length > 0)
						{
							Library.ColoursGet(_rd, _color, out _script, out _script2);
							if (_script.Length > 0)
								_html = _html.Replace("/*_gaugeColor*/", _script);
						}

						// Fallback: this finds the marker only if no colour was resolved above, so
						// black is the default.
						_html = _html.Replace("/*_gaugeColor*/", "#000000");

						if (_backColor.Length > 0)
						{
							Library.ColoursGet(_rd, _backColor, out _script, out _script2);
							if (_script.Length > 0)
								_html = _html.Replace("/*_gaugeBackColor*/", _script);
						}

						// The same fallback pattern gives a transparent background by default.
						_html = _html.Replace("/*_gaugeBackColor*/", "transparent");

						// A size of 5 or less, including a missing or unparsable size, becomes
						// 120.
						if (_size <= 5) _size = 120;
						_html = _html.Replace("/*_gaugeSize*/", _size.ToString());

						// Only the first letter of the correction parameter, in upper case, is
						// kept, and anything other than the QR error-correction levels L, M, Q or
						// H becomes M.
						string _cx = galrarix.Library.Strings.MidZ(Library.UrlParamValueGet("correction", "", true).Trim().ToUpper(), 0, 1);

						if (_cx.Length == 0) _cx = "M";
						if ("LMQH".Contains(_cx) == false) _cx = "M";

						_html = _html.Replace("/*_gaugeCorrection*/", _cx.ToString());

						int _border = galrarix.Library.Data.ValInt(Library.UrlParamValueGet("borderWidth", "2", true).Trim().Replace("px", ""));
						// A negative border width becomes 0; the default is 2.
						if (_border <= 0) _border = 0;

						_html = _html.Replace("/*_gaugeBorderWidth*/", _border.ToString());
						break;

					case "gauge3":
					case "gauge4":
					case "gauge5":
					case "gauge6":
					case "gauge7":

						if (_width.Length == 0) _width = "100%";
						if (_height.Length == 0) _height = "100%";

						// The pointer type defaults to arrow, but gauge5, gauge6 and gauge7 always
						// force their own type, whatever was asked.
						if (_pointerType.Length == 0) _pointerType = "arrow";
						if (_pt.Equals("gauge5")) _pointerType = "barIndicator";
						if (_pt.Equals("gauge6")) _pointerType = "default";
						if (_pt.Equals("gauge7")) _pointerType = "halfcircle";

						// The font size is written as a script property with a trailing comma, or
						// the marker is removed.
						if (_fontSize.Length > 0)
							_html = _html.Replace("/*_fontSize*/", "fontSize:" + _fontSize + ",");
						else
							_html = _html.Replace("/*_fontSize*/", "");

						if (_fontColor.Length > 0)
						{
							Library.ColoursGet(_rd, _fontColor, out _script, out _script2);
							// The resolved colour is written even when ColoursGet returns empty
							// text.
							_html = _html.Replace("/*_fontColor*/", "color:'" + _script + "',");
						}
						else
							_html = _html.Replace("/*_fontColor*/", "");

						if (_pointerColor.Length > 0)
						{
							Library.ColoursGet(_rd, _pointerColor, out _script, out _script2);
							if (_script.Length > 0)
							{
								string _new = "color:'" + _script + "',";
								// The gauge6 and gauge7 templates hold a fixed pointer colour
								// literal and not a marker, so that literal text is what gets
								// replaced.
								if (_pt.EndsWith("6") || _pt.EndsWith("7"))
									_html = _html.Replace("color: \"#F44336\",", _new);
								else
									_html = _html.Replace("/*_pointerColor*/", _new);
							}
						}

						// top padding
						if (!_height.Contains("%"))
						{
							// Pixel heights pull the gauge up by a share of the height. Example:
							// height "300px" gives -36px for most types, -3px for gauge3 and 0px
							// for gauge5.
							int _temp1 = galrarix.Library.Data.ValInt(_height.Replace("px", ""));
							if (_temp1 > 0)
							{
								if (_pt.Equals("gauge5"))
									_temp1 = 0;
								else if (_pt.Equals("gauge3"))
									_temp1 = (int)(_temp1 * 0.01);
								else
									_temp1 = (int)(_temp1 * 0.12);

								_html = _html.Replace("/*_removeTopPadding*/", "margin-top: " + (-_temp1).ToString() + "px;");
							}
						}

						// A bare number gets "px", while sizes in percent or px stay as they are.
						if (!_width.Contains("px") && !_width.Contains("%")) _width += "px";
						if (!_height.Contains("px") && !_height.Contains("%")) _height += "px";

						// Any orientation starting with "v" counts as vertical.
						if (_orientation.ToLower().StartsWith("v"))
							_html = _html.Replace("/*_orientation*/", "true");
						else
							_html = _html.Replace("/*_orientation*/", "false");

						_html = _html.Replace("{_pointerType}", EncJS(_pointerType));

						break;

					case "gauge8":
					case "gauge9":

						// For the progress bar, vertical layout defaults to a 40px-wide bar at
						// full height, with the width capped at 40px. Horizontal layout defaults
						// to full width, with the height capped at 20px.
						string _heightMax = "200px", _widthMax = "100%";
						if (_orientation.ToLower().StartsWith("v"))
						{
							_heightMax = "100%";

							// Vertical bars get a larger top margin than the template's default.
							_html = _html.Replace("margin-top:3px;", "margin-top:8px;");

							if (_width.Length == 0) _width = "40px";
							if (_height.Length == 0)
							{
								_height = "100%";
								_widthMax = "40px";
							}
						}
						else
						{
							if (_width.Length == 0) _width = "100%";
							if (_height.Length == 0)
							{
								_height = "100%";
								_heightMax = "20px";
							}
						}

						if (!_width.Contains("px") && !_width.Contains("%")) _width += "px";
						if (!_height.Contains("px") && !_height.Contains("%")) _height += "px";

						_html = _html.Replace("{_heightMax}", _heightMax);
						_html = _html.Replace("{_widthMax}", _widthMax);

						if (_orientation.ToLower().StartsWith("v"))
							_html = _html.Replace("/*_orientation*/", "verticle");
						else
							_html = _html.Replace("/*_orientation*/", "horizontal");

						// A value such as "45%" loses its percent sign and switches the bar from
						// value mode to percent mode.
						if (_value.Contains("%"))
						{
							_value = _value.Replace("%", "").Trim();
							_html = _html.Replace("type: \"value\"", "type: \"percent\"");
						}

						if (_pointerColor.Length > 0)
						{
							Library.ColoursGet(_rd, _pointerColor, out _script, out _script2);
							if (_script.Length > 0)
								_html = _html.Replace("/*_pointerColor*/", _script);
						}

						// Fallback pointer colour, used only if no colour was resolved above.
						_html = _html.Replace("/*_pointerColor*/", "#005dc2");

						if (_backColor.Length > 0)
						{
							Library.ColoursGet(_rd, _backColor, out _script, out _script2);
							if (_script.Length > 0)
							{
								_html = _html.Replace("/*_gaugeColor*/", _script);
								// The second ColoursGet output becomes the value text colour,
								// matching the chosen bar colour.
								_html = _html.Replace("/*_valueFontColor*/", _script2);
							}
						}

						// Fallbacks for the bar and text colours, used when no back colour was
						// resolved.
						_html = _html.Replace("/*_gaugeColor*/", "#ECECEC");
						_html = _html.Replace("/*_valueFontColor*/", "#000000");

						if (_orientation.ToLower().StartsWith("v")) _html = _html.Replace("/*_orientation*/", "true");
						else _html = _html.Replace("/*_orientation*/", "false");

						break;
					// Types that need no template changes here only get default pixel sizes.
					case "meter":
						if (_width.Length == 0) _width = "200";
						if (_height.Length == 0) _height = "180";
						break;

					case "digital":
					case "bar":
						if (_width.Length == 0) _width = "190";
						if (_height.Length == 0) _height = "100";
						break;

					case "temp":
						if (_width.Length == 0) _width = "110";
						if (_height.Length == 0) _height = "300";
						break;

					case "status":
						if (_width.Length == 0) _width = "200";
						if (_height.Length == 0) _height = "45";
						break;

					default:
						// Sparklines keep empty sizes here because the spark branch below fills
						// them with 100%.
						if (!_pt.StartsWith("spark"))
						{
							if (_width.Length == 0) _width = "200";
							if (_height.Length == 0) _height = "200";
						}
						break;

				}

				// remove some hard values

				decimal _decMax = galrarix.Library.Data.ValDecimal(_max);
				// Zone fractions scaled by max. Example: max "100" with the default "0.7" and
				// "0.9" gives 70 and 90.
				decimal _yellowVal = _decMax * galrarix.Library.Data.ValDecimal(_yellowZone);
				decimal _redVal = _decMax * galrarix.Library.Data.ValDecimal(_redZone);

				// Filled before the spark branch, so its later {_reverse} replacement finds
				// nothing left to replace.
				_html = _html.Replace("{_reverse}", EncJS(_reverseS));

				// Kendo gauges take the zone texts directly: yellow from the yellow zone up to the
				// red zone, and red from the red zone up to max.
				if (_pt.Equals("gauge3") || _pt.Equals("gauge4") || _pt.Equals("gauge5"))
				{
					_html = _html.Replace("{_yellowValueFrom}", EncJS(_yellowZone));
					_html = _html.Replace("{_yellowValueTo}", EncJS(_redZone));
					_html = _html.Replace("{_redValueFrom}", EncJS(_redZone));
					_html = _html.Replace("{_redValueTo}", EncJS(_max));
				}
				else if (_pt.StartsWith("spark"))
				{
					// A type containing "pie" draws a pie; every other spark type, including plain
					// "sparkline", draws bars.
					if (_pt.Contains("pie"))
						_html = _html.Replace("{_sparkType}", "pie");
					else
						_html = _html.Replace("{_sparkType}", "bar");

					if (_width.Length == 0) _width = "100%";
					if (_height.Length == 0) _height = "100%";

					// A fixed height is passed to the chart as a number. Example: "150px" adds
					// ",height:150".
					if (!_height.Contains("%")) _html = _html.Replace(" /*_heightObject*/", ",height:" + _height.Replace("px", ""));

					_html = _html.Replace("{_reverse}", _reverseS);

					// The series colour defaults to #29A3CC and the negative colour to #CC2211,
					// unless given.
					string _color2 = ColourText(Library.UrlParamValueGet("seriesColor", "#29A3CC", true).Trim());
					if (_color2.Length > 0)
					{
						Library.ColoursGet(_rd, _color2, out _script, out _script2);
						if (_script.Length > 0)
						{
							string _new = "color:'" + _script + "',";
							_html = _html.Replace("/*_seriesColor*/", _new);
						}
					}

					_color2 = ColourText(Library.UrlParamValueGet("seriesNegColor", "#CC2211", true).Trim());
					if (_color2.Length > 0)
					{
						Library.ColoursGet(_rd, _color2, out _script, out _script2);
						if (_script.Length > 0)
						{
							string _new = "negativeColor:'" + _script + "',";
							_html = _html.Replace("/*_seriesColorNeg*/", _new);
						}
					}

					// With value2 the series gets the two lists joined. Example: value "1,2" and
					// value2 "3" give "1,2,3".
					if (_value2.Trim().Length > 0)
						_html = _html.Replace("{_value}", EncJS(_value + "," + _value2));
					else
						_html = _html.Replace("{_value}", EncJS(_value));

					if (_width.Length == 0) _width = "100%";
					if (_height.Length == 0) _height = "100%";

					if (!_width.Contains("px") && !_width.Contains("%")) _width += "px";
					if (!_height.Contains("px") && !_height.Contains("%")) _height += "px";

					// These replacements run first, so the series back range is set to min–max
					// before the back colour check below.
					_html = _html.Replace("{_seriesBackFrom}", EncJS(_min));
					_html = _html.Replace("{_seriesBackTo}", EncJS(_max));

					string _backColor2 = ColourText(Library.UrlParamValueGet("seriesBackcolor", "", true).Trim());
					if (_backColor2.Length > 0)
					{
						_html = _html.Replace("{_seriesBackFrom}", EncJS(_min));
						_html = _html.Replace("{_seriesBackTo}", EncJS(_max));
						Library.ColoursGet(_rd, _backColor2, out _script, out _script2);
						_html = _html.Replace("{_seriesBackColor}", _script);
					}
					else
					{
						// _max is text, so + 1 appends a digit: max "100" gives "1001".
						_html = _html.Replace("{_seriesBackFrom}", EncJS((_max + 1).ToString()));
						_html = _html.Replace("{_seriesBackTo}", EncJS((_max + 1).ToString()));
						_html = _html.Replace("{_seriesBackColor}", "");
					}

					// Only the lowercase yellowzone key is checked here. Without it, the yellow
					// band gets the appended text for both ends, and for red "10" is appended
					// instead ("100" gives "10010").
					if (Library.UrlParamValueGet("yellowzone", "").Length == 0)
					{
						_html = _html.Replace("{_yellowValueFrom}", EncJS((_max + 1).ToString()));
						_html = _html.Replace("{_yellowValueTo}", EncJS((_max + 1).ToString()));
					}
					else
					{
						_html = _html.Replace("{_yellowValueFrom}", EncJS(_yellowZone));
						_html = _html.Replace("{_yellowValueTo}", EncJS(_redZone));
					}

					if (Library.UrlParamValueGet("redzone", "").Length == 0)
					{
						_html = _html.Replace("{_redValueFrom}", EncJS((_max + 10).ToString()));
						_html = _html.Replace("{_redValueTo}", EncJS((_max + 10).ToString()));
					}
					else
					{
						_html = _html.Replace("{_redValueFrom}", EncJS(_redZone));
						_html = _html.Replace("{_redValueTo}", EncJS(_max));
					}
				}
				else
				{
					// All other templates get the zone bounds computed from the fractions,
					// converted with ValInt.
					_html = _html.Replace("{_yellowValueFrom}", (galrarix.Library.Data.ValInt(_yellowVal)).ToString());
					_html = _html.Replace("{_yellowValueTo}", (galrarix.Library.Data.ValInt(_redVal)).ToString());
					_html = _html.Replace("{_redValueFrom}", (galrarix.Library.Data.ValInt(_redVal)).ToString());
					_html = _html.Replace("{_redValueTo}", (galrarix.Library.Data.ValInt(_decMax)).ToString());
				}

				// Shared placeholders are filled last. Any placeholder already replaced by a type
				// branch above (such as {_value} for QR codes or sparklines) is no longer present,
				// so these lines do not override it.
				_html = _html.Replace("{_type}", EncJS(_pt));
				_html = _html.Replace("{_title}", EncJS(_title));
				_html = _html.Replace("{_title2}", EncJS(_title2));
				// The page title falls back to "Dashboard" when no title is given.
				_html = _html.Replace("{_pageTitle}", EncJS((_title.Length == 0) ? "Dashboard" : _title));
				_html = _html.Replace("{_height}", _height);
				_html = _html.Replace("{_width}", _width);
				_html = _html.Replace("{_value}", EncJS(_value));
				_html = _html.Replace("{_value2Present}", (_value2.Trim().Length > 0) ? "true" : "false");
				if (_value2.Trim().Length == 0) _value2 = "0";
				_html = _html.Replace("{_value2}", EncJS(_value2));
				_html = _html.Replace("{_min}", EncJS(_min));
				_html = _html.Replace("{_max}", EncJS(_max));
				_html = _html.Replace("{_ticks}", EncJS(_ticks));

				// Zone colours get defaults, and even these pass through ColoursGet before being
				// written.
				if (_greyZoneColor.Length == 0) _greyZoneColor = "#dddddd";
				Library.ColoursGet(_rd, _greyZoneColor, out _script, out _script2);
				_html = _html.Replace("{_greyZoneColor}", _script);

				if (_yellowZoneColor.Length == 0) _yellowZoneColor = "#ffc700";
				Library.ColoursGet(_rd, _yellowZoneColor, out _script, out _script2);
				_html = _html.Replace("{_yellowZoneColor}", _script);

				if (_redZoneColor.Length == 0) _redZoneColor = "#c20000";
				Library.ColoursGet(_rd, _redZoneColor, out _script, out _script2);
				_html = _html.Replace("{_redZoneColor}", _script);

				// body background

				string _bcolor = ColourText(Library.UrlParamValueGet("bcolor", "", true).Trim());
				// Without a body colour, the body style markers are removed and the text colours
				// default to black and #444444.
				if (_bcolor.Length == 0)
				{
					_html = _html.Replace("/*_bodyBackgroundColor*/", "");
					_html = _html.Replace("/*_bodyForeColor*/", "");
					_html = _html.Replace("{_foreColor}", "#000000");
					_html = _html.Replace("{_foreColor2}", "#444444");
				}
				else
				{
					Library.ColoursGet(_rd, _bcolor, out _script, out _script2);
					// The second ColoursGet output is the text colour that goes with the
					// background, defaulting to black. When it is black, the secondary text colour
					// is softened to #444444.
					if (_script2.Length == 0) _script2 = "#000000";
					_html = _html.Replace("/*_bodyBackgroundColor*/", "background-color:" + _script + ";");
					_html = _html.Replace("/*_bodyForeColor*/", "color:" + _script2 + ";");
					_html = _html.Replace("{_foreColor}", _script2);
					if (_script2.Equals("#000000")) _script2 = "#444444";
					_html = _html.Replace("{_foreColor2}", _script2);
				}

				// Resource references in the finished page are adjusted in place before it is
				// converted.
				Library.ResourceRedirect(ref _html);

				return WebPageConvertToStream(_html);

			}
			catch (Exception err)
			{
				// Any exception becomes an error page whose message starts with "Dashboard".
				return MessageError("Dashboard " + err.Message, "");
			}

		}

		/// <summary>
		/// Keeps the characters used by colour names, hex and rgb()/hsl() values.
		/// </summary>
		private static string ColourText(string value)
		{
			// Keeps only letters, digits, spaces and the characters # ( ) , . % - _, so named,
			// hex, rgb() and hsl() colours pass and other characters are dropped, for example
			// "#fff;" becomes "#fff".
			StringBuilder _sb = new StringBuilder(value.Length);
			foreach (char _c in value)
				if (char.IsLetterOrDigit(_c) || _c == ' ' || "#(),.%-_".IndexOf(_c) >= 0) _sb.Append(_c);
			return _sb.ToString();
		}

		/// <summary>
		/// Keeps the characters used by sizes such as 200, 200px or 100%.
		/// </summary>
		private static string SizeText(string value)
		{
			// Checks each character separately, so "p" or "x" anywhere survives; "1p0x" stays
			// "1p0x".
			StringBuilder _sb = new StringBuilder(value.Length);
			foreach (char _c in value)
				if ("0123456789.%px".IndexOf(_c) >= 0) _sb.Append(_c);
			return _sb.ToString();
		}

		#endregion

		#region DataSource methods

		/// <summary>
		/// CopyStream / DataSource POST helper
		/// </summary>
		/// <param name="inputStream"></param>
		/// <returns></returns>
		public static System.IO.Stream CopyStream(System.IO.Stream inputStream)
		{
			// Copies the whole input into memory in 1 KB chunks until Read returns 0. The input
			// stream is neither rewound nor closed, and the full body is held in memory.
			const int bufferSize = 1024;
			// let's buffer by a kb at time. reading in 1 byte portions would grind the system.
			byte[] buffer = new byte[bufferSize];
			System.IO.MemoryStream outputStream = new System.IO.MemoryStream();
			int bytesRead = inputStream.Read(buffer, 0, bufferSize);
			while (bytesRead > 0)
			{
				// write the bytes to the output stream.
				outputStream.Write(buffer, 0, bytesRead);
				// go read the next chunk.
				bytesRead = inputStream.Read(buffer, 0, bufferSize);
			}
			// reset the stream to position 0 so it can be read from the start
			outputStream.Position = 0;
			return outputStream;
		}

		#endregion

		#region PowerBi

		/// <summary>
		/// Sends a fixed query string, encoded as UTF-8, through the same POST path as a client
		/// request, so it follows the normal data-source handling.
		/// </summary>
		public System.IO.Stream PowerBi()
		{
			MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes("?query=_SLSYS.PowerBiGrp&dfmt=jsonarray&dcat=UseNames"));
			return this.DataSourcePost(stream);
		}

		#endregion

		#region DataSourcePost

		/// <summary>
		/// DataSource POST with data
		/// </summary>
		public Stream DataSourcePost2(System.IO.Stream postData)
		{
			// A second endpoint name with the same behaviour as DataSourcePost.
			return this.DataSourcePost(postData);
		}

		/// <summary>
		/// DataSource POST with data
		/// </summary>
		public Stream DataSourcePost(System.IO.Stream postData)
		{
			// The posted body is first copied into a rewound memory stream, so _DataSource always
			// receives a readable, seekable stream starting at position 0.
			return _DataSource(CopyStream(postData));
		}

		#endregion

		#region DataSource

		/// <summary>
		/// DataSource
		/// </summary>
		public Stream DataSource2()
		{
			// GET entry points pass null to show that there is no posted body.
			return _DataSource(null);
		}

		/// <summary>
		/// DataSource
		/// </summary>
		public Stream DataSource()
		{
			// Same as DataSource2: no posted body, so everything comes from the request itself.
			return _DataSource(null);
		}

		#endregion


	}

	#endregion
}
