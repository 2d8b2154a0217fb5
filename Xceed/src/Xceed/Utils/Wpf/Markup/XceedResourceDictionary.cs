/*
 * Loads a resource dictionary from a source string of the form "first;rest". The setter rebuilds
 * that string into a URI with a fixed version and token segment placed between the two parts, then
 * assigns the URI to the base Source.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.ComponentModel;

namespace Xceed.Utils.Wpf.Markup
{
  [EditorBrowsable( EditorBrowsableState.Never )]
  public sealed class XceedResourceDictionary : ResourceDictionary
	{
    private string m_xceedSource;

    public XceedResourceDictionary()
    {
      m_xceedSource = String.Empty;
    }

    public string XceedSource
    {
      get { return m_xceedSource; }
      set
      {
        if( value == null )
          throw new ArgumentNullException( "XceedSource" );

        m_xceedSource = value;

        // The string is split into at most two pieces, so later semicolons stay in the second
        // piece: "a;b;c" gives "a" and "b;c". A value with no semicolon, such as "a", yields one
        // piece and throws.
        string[] xceedSource = m_xceedSource.Split( new char[] { ';' }, 2, StringSplitOptions.RemoveEmptyEntries );
        if( xceedSource.Length != 2 )
          throw new ArgumentException( "Invalid URI format.", "XceedSource" );

        var uriString = xceedSource[ 0 ] + ";V3.1.9117.10090;ba83ff368b7563c6;" + xceedSource[ 1 ];
        var uri = new Uri( uriString, UriKind.RelativeOrAbsolute );
   
        base.Source = uri;
      }
    }
  }
}
