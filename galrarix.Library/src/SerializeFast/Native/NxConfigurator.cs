/*
 * Builds a NxTypeSurrogateSelectorNative from an NxConfigurationSection found in the running
 * executable's config, in a named config file or in a given Configuration object. The three lookup
 * overloads check their arguments and fetch the named section. They return null when the section
 * is absent or of another type, and otherwise hand it to Configure(NxConfigurationSection). That
 * overload creates the surrogates listed in the section and registers them on the selector. It
 * then registers the known types through an NxFormatterServices built on that selector and returns
 * the selector.
 */
using System;
using System.Configuration;

using galrarix.Library.SerializeFast.Configuration;
using galrarix.Library.SerializeFast.Surrogates;

namespace galrarix.Library.SerializeFast.Native
{
  public class NxConfigurator
  {
    //
    //  Read configuration info from App.Config
    //
    public static NxTypeSurrogateSelectorNative Configure(ConfigurationUserLevel userLevel, string sectionName)
    {
      //
      //  Check args
      //
      if (sectionName == null)
        throw new ArgumentNullException("sectionName");

      //
      //  Get access to XML section
      //
      NxConfigurationSection section = ConfigurationManager.OpenExeConfiguration(userLevel).GetSection(sectionName) as NxConfigurationSection;
      if (section == null)
        return null;
      return Configure(section);
    }

    //
    //  Read configuration info from the specified XML file
    //
    public static NxTypeSurrogateSelectorNative Configure(string fileName, string sectionName)
    {
      //
      //  Check args
      //
      if (fileName == null)
        throw new ArgumentNullException("fileName");
      if (sectionName == null)
        throw new ArgumentNullException("sectionName");

      //
      //  Get access to XML section
      //
      ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
      fileMap.ExeConfigFilename = fileName;
      NxConfigurationSection section = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None).GetSection(sectionName) as NxConfigurationSection;
      if (section == null)
        return null;
      return Configure(section);
    }

    public static NxTypeSurrogateSelectorNative Configure(System.Configuration.Configuration config, string sectionName)
    {
      //
      //  Check args
      //
      if (config == null)
        throw new ArgumentNullException("config");
      if (sectionName == null)
        throw new ArgumentNullException("sectionName");

      //
      //  Get access to XML section
      //
      NxConfigurationSection section = config.GetSection(sectionName) as NxConfigurationSection;
      if (section == null)
        return null;
      return Configure(section);
    }

    /// <summary>
    /// Surrogates are registered before the NxFormatterServices is created, so the services object
    /// is built over a selector that already holds them; only the selector is returned.
    /// </summary>
    public static NxTypeSurrogateSelectorNative Configure(NxConfigurationSection configSection)
    {
      if (configSection == null)
        throw new ArgumentNullException("configSection");

      TypeNameConverter converter = new TypeNameConverter();
      NxTypeSurrogateSelectorNative nativeSelector = new NxTypeSurrogateSelectorNative(configSection.UseBuiltinSurrogates);

      NxFormatterServices goldenServices;
      
      for (int i = 0; i < configSection.KnownSurrogates.Count; i++)
      {
        NxKnownSurrogateElement element = configSection.KnownSurrogates[i];
        // Each surrogate type is resolved from its configured name and created with
        // Activator.CreateInstance(type, true), which also accepts a non-public parameterless
        // constructor.
        INxSerializationSurrogate surrogate = (INxSerializationSurrogate)Activator.CreateInstance((Type)converter.ConvertFrom(element.TypeName), true);
				// A TypeHandle of 0 means no fixed handle, and the selector assigns the next free
				// one; any other value is cast to short and used as given.
				if (element.TypeHandle != 0)
				{
					nativeSelector.Register(surrogate, (short)element.TypeHandle);
				}
				else
				{
					nativeSelector.Register(surrogate);
				}
      }

      goldenServices   = new NxFormatterServices(nativeSelector);
      for (int i = 0; i < configSection.KnownTypes.Count; i++)
      {
        NxKnownTypeElement element = configSection.KnownTypes[i];
        Type knownType = (Type)converter.ConvertFrom(element.TypeName) ;
				// Known types follow the same rule: 0 lets the services pick the handle, anything
				// else is cast to short.
				if (element.TypeHandle != 0)
				{
					goldenServices.RegisterKnownType(knownType, (short)element.TypeHandle);
				}
				else {
					goldenServices.RegisterKnownType(knownType);
				}
      };

      return nativeSelector;
    }

  }
}
