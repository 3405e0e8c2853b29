/*
 * Central list of the resource sources the app registers. Each definition pairs a source ID with a
 * JSON file name and a type. GetResourceList returns all seven in a fixed order, and
 * ResourceManagerInterface.AddResources registers them in that order. Every getter builds a new
 * definition on each call, so a caller may change the result without affecting later calls.
 */
using Albevex.Resource.Rating;
using Albevex.Resource.Tier1;
using Albevex.Resource.Tier2;

public class ResourceObjectHelper
{
  /// <summary>
  /// To add a source, write a getter and list it here. A source left out of this array is not
  /// registered by AddResources.
  /// </summary>
  public static ResourceSourceDefinition[] GetResourceList()
  {
    return new ResourceSourceDefinition[]
    {
      GetResourceDefinitionMain(),
      GetResourceDefinition24h(),
      GetResourceDefinitionProductTier1(),
      GetResourceDefinitionProductTier2(),
      GetResourceDefinitionRating(),
      GetResourceDefinitionModuleConfigurator(),
      GetResourceDefinitionBatteryConfigurator()
    };
  }

  public static ResourceSourceDefinition GetResourceDefinitionMain()
  {
    ResourceSourceDefinition source = new ResourceSourceDefinition();

    // This source ID differs from ROMain.ID, which is the class name. Report items therefore show
    // ROMain while registration uses this string.
    source.ID = "ChapterMain";
    source.Path = "chapter_main.json";
    source.Type = typeof(ROMain);

    return source;
  }

  public static ResourceSourceDefinition GetResourceDefinition24h()
  {
    ResourceSourceDefinition source = new ResourceSourceDefinition();

    source.ID = "Chapter24h";
    source.Path = "chapter_24h.json";
    source.Type = typeof(RO24h);

    return source;
  }

  public static ResourceSourceDefinition GetResourceDefinitionProductTier1()
  {
    ResourceSourceDefinition source = new ResourceSourceDefinition();

    source.ID = "ChapterProductTier1";
    source.Path = "chapter_tier1.json";
    source.Type = typeof(ROProductTier1);

    return source;
  }

  public static ResourceSourceDefinition GetResourceDefinitionProductTier2()
  {
    ResourceSourceDefinition source = new ResourceSourceDefinition();

    source.ID = "ChapterProductTier2";
    source.Path = "chapter_tier2.json";
    source.Type = typeof(ROProductTier2);

    return source;
  }

  public static ResourceSourceDefinition GetResourceDefinitionRating()
  {
    ResourceSourceDefinition source = new ResourceSourceDefinition();

    source.ID = "Rating";
    source.Path = "rating.json";
    source.Type = typeof(RORating);

    return source;
  }

  public static ResourceSourceDefinition GetResourceDefinitionModuleConfigurator()
  {
    ResourceSourceDefinition source = new ResourceSourceDefinition();

    source.ID = "ChapterModuleConfigurator";
    source.Path = "chapter_moduleconfigurator.json";
    source.Type = typeof(ROModuleConfigurator);

    return source;
  }

  public static ResourceSourceDefinition GetResourceDefinitionBatteryConfigurator()
  {
    ResourceSourceDefinition source = new ResourceSourceDefinition();

    source.ID = "ChapterBatteryConfigurator";
    source.Path = "chapter_batteryconfigurator.json";
    source.Type = typeof(ROBatteryConfigurator);

    return source;
  }
}
